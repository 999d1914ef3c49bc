/*
 * Switches the audio mixer effect as the player moves onto different ground. Each frame it
 * compares PlayerManager.m_Ground with the last value seen and, on a change, hands the SoundFX of
 * the first entry listing that ground to SoundManager.
 */
using UnityEngine;

namespace ZaldaLia
{
    /// <summary>
    /// 音響効果を変えるクラス
    /// </summary>
    public class SoundFxChanger : MonoBehaviour
    {
        [Header("データ配列")]
        [SerializeField] Data[] m_DataArray;

        // 引き継ぎ用変数
        GameObject m_PrevGround;

        // 地面ごとのデータクラス
        [System.Serializable]
        class Data
        {
            [Header("地面配列")]
            [SerializeField] GameObject[] m_FloorArray;

            [Header("音響効果")]
            public SoundFX m_SoundFX;

            // 地面配列から同じものがあるか確認
            public bool Check(GameObject ground)
            {
                for (int i = 0; i < m_FloorArray.Length; i++)
                {
                    if (m_FloorArray[i] == ground)
                    {
                        return true;
                    }
                }
                return false;
            }
        }

        // Startメソッド
        private void Start()
        {
            // With no entries or only one entry, the component turns itself off, so Update never
            // runs.
            if(m_DataArray == null || m_DataArray.Length <= 1)
            {
                this.enabled = false;
            }
        }

        // Updateメソッド
        private void Update()
        {
            // m_PrevGround starts null, so the first non-null ground triggers a lookup; a ground
            // listed in no entry leaves the mixer unchanged and is still remembered, so it is not
            // searched again.
            if (m_PrevGround != PlayerManager.m_Ground)
            {
                for (int i = 0; i < m_DataArray.Length; i++)
                {
                    if (m_DataArray[i].Check(PlayerManager.m_Ground))
                    {
                        SoundManager.instance.AudioMixerHandler(m_DataArray[i].m_SoundFX);
                        break;
                    }
                }
                m_PrevGround = PlayerManager.m_Ground;
            }
        }
    }
}
