/*
 * Forces the chosen furniture closed first and then calls Lock on the lock component, with no flag
 * check of its own.
 */
using UnityEngine;

namespace ZaldaLia
{
    /// <summary>
    /// フラグ発動に伴って指定した家具を施錠する
    /// </summary>
    public class FlagEvent_Lock : FlagEventBase
    {
        [Header("対象家具")]
        public FurnitureController m_Furniture;

        [Header("施錠対象")]
        public FurnitureLocked m_Locked;

        public override void Execute()
        {
            m_Furniture.ForceClose();
            m_Locked.Lock();
        }
    }
}
