/*
 * A scene-wide store of per-enemy meshes and materials, plus the spore materials SporeSwitcher
 * reads. Change swaps a SkinnedMeshRenderer to the mesh and material set indexed by the EnemyName
 * value. It then clears the _Threshold value and the DISSOLVE and MASK keywords on the first
 * material, and zeroes every blend shape.
 */
using UnityEngine;

namespace ZaldaLia
{
    /// <summary>
    /// 敵スキンを変更する
    /// </summary>
    public class EnemySkinChanger : MonoBehaviour
    {
        /// <summary>
        /// スキンデータ
        /// </summary>
        [System.Serializable]
        public struct SkinData
        {
            [Header("メッシュ")]

            public Mesh m_Mesh;

            [Header("マテリアル配列")]

            public Material[] m_Materials;
        }

        public static EnemySkinChanger instance; // シングルトン化

        [Header("スキンデータ配列")]

        public SkinData[] m_SkinDatas;

        [Header("胞子マテリアル配列(0:毒,1:ウイルス)")]

        public Material[] m_SporeMatArray;

        /// <summary>
        /// シングルトンの準備と初期化処理
        /// </summary>
        private void Awake()
        {
            instance = this;
        }

        /// <summary>
        /// 敵情報に添付されているスキンを参照したメッシュ、マテリアル配列に差し替える
        /// </summary>
        /// <param name="skin">敵が持つスキンを一式</param>
        /// <param name="enemyName">敵の名称</param>
        public void Change(SkinnedMeshRenderer skin, EnemyName enemyName)
        {
            // The enum value is used as the array index. So m_SkinDatas must be ordered to match
            // EnemyName and hold an entry for each name passed in.
            int enemyIndex = (int)enemyName;

            // メッシュ設定
            skin.sharedMesh = m_SkinDatas[enemyIndex].m_Mesh;

            // マテリアル配列設定
            skin.materials = m_SkinDatas[enemyIndex].m_Materials;

            // Threshold設定
            if(skin.material.HasFloat("_Threshold"))
            {
                // HasFloat skips materials whose shader has no _Threshold property.
                skin.material.SetFloat("_Threshold", 0.0f);
            }

            // キーワード無効化
            skin.material.DisableKeyword("DISSOLVE");
            skin.material.DisableKeyword("MASK");

            // ブレンドシェープ初期化
            for(int i = 0; i < skin.sharedMesh.blendShapeCount; i++)
            {
                // Runs after the mesh swap, so the count comes from the new mesh. It clears
                // weights such as the 100 that PartsDestruction sets.
                skin.SetBlendShapeWeight(i, 0);
            }
        }
    }
}
