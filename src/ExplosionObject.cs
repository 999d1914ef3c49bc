/*
 * Explodable scene object whose exploded state is saved as one bit in the current scene's game
 * data. Init, called by ExplosionObjectContainer with the object's array index, hides it if that
 * bit is already set. Execute hides its mesh and collider, records the bit, plays every Data
 * effect and deals 500 damage to enemies reported near it.
 */
using UnityEngine;
namespace ZaldaLia
{
    public class ExplosionObject : UnityEngine.MonoBehaviour
    {
        [System.Serializable]
        public class Data
        {
            public UnityEngine.ParticleSystem m_Particle;
            public UnityEngine.AudioSource m_AudioSource;

            public void Event()
            {
                m_Particle.Play();

                if (m_AudioSource != null)
                {
                    m_AudioSource.Play();
                }
            }//Event_e
        }//Data_e

        public const int m_SqrDistance = 25;
        private const int m_Atk = 500;

        [UnityEngine.HeaderAttribute("データ配列")]
        public Data[] m_DataArray;

        private int m_Index; // 保存ビットの番号

        public void Init(int arrayIndex)
        {
            m_Index = arrayIndex;
            int sceneIndex = (int)GManager.instance.m_GameData.m_CurScene;
            // The word index and the bit both come from BitCalculator for the same array index, so
            // the object's position in the container array decides which saved bit it owns.
            int dataIndex = BitCalculator.GetIndex(arrayIndex);
            int bit = BitCalculator.GetBit(arrayIndex);

            if (BitCalculator.Check(GManager.instance.m_GameData.m_ExplosionObjsFlagArray[sceneIndex].m_DataArray[dataIndex], bit))
            {
                this.gameObject.SetActive(false);
            }
        }

        /// <summary>
        /// 自身にRayが当たったかチェック
        /// </summary>
        public bool Check(RaycastHit hit)
        {
            return hit.transform == this.transform;
        }

        /// <summary>
        /// 自身とのDistanceをチェックして、近いかの判定
        /// </summary>
        public bool Check(Vector3 pos)
        {
            // An object hidden at load or already exploded is never near.
            if (!this.gameObject.activeSelf || !GetComponent<Collider>().enabled)
            {
                return false;
            }

            // A squared distance of 100 means within 10 units.
            return Vector3.SqrMagnitude(this.transform.position - pos) <= 100;
        }

        public void Execute()
        {
            GetComponent<MeshRenderer>().enabled = false;
            // With the collider off, Check(Vector3) returns false afterwards, so later proximity
            // explosions skip this object.
            GetComponent<Collider>().enabled = false;

            // 爆発済みを記録し、次のロードで非表示にする
            BitCalculator.Change(ref GManager.instance.m_GameData.m_ExplosionObjsFlagArray[(int)GManager.instance.m_GameData.m_CurScene].m_DataArray[BitCalculator.GetIndex(m_Index)], BitCalculator.GetBit(m_Index));

            for (int a = 0; a < m_DataArray.Length; a++)
            {
                m_DataArray[a].Event();
            }

            // EnemyDamageReceiverContainer collects the enemies around this position, and each
            // receives ThrowDamage(500) once.
            if (EnemyDamageReceiverContainer.instance.GetEnemyDamageReceiverForExplosion(this.transform.position, out var objs))
            {
                for (int a = 0; a < objs.Count; a++)
                {
                    objs[a].ThrowDamage(m_Atk);
                }
            }
        }
    }
}
