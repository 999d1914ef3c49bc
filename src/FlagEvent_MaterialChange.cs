/*
 * Replaces the renderer's whole material array with m_Materials. This happens on Start and on
 * Execute, in both cases only when CheckFlag passes.
 */
using UnityEngine;

namespace ZaldaLia
{
    public class FlagEvent_MaterialChange : FlagEventBase
    {
        #region Head - MeshRenderer

        [Header("変更対象のメッシュレンダラー")]
        [SerializeField] private MeshRenderer m_MeshRenderer;

        #endregion

        #region Head - Material

        [Header("変更先マテリアル")]
        [SerializeField] private Material[] m_Materials;

        #endregion

        private void Start()
        {
            if (CheckFlag())
            {
                m_MeshRenderer.materials = m_Materials;
            }
        }

        public override void Execute()
        {
            if (CheckFlag())
            {
                m_MeshRenderer.materials = m_Materials;
            }
        }
    }
}
