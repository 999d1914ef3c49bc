/*
 * Opens a FurnitureLocked lock from flag events. FlagEvent_Unlock checks the inherited CheckFlag
 * both at Start and when executed, while FlagEvent_Unlock2 sets m_Unlocked directly with no check
 * or sound.
 */
using UnityEngine;

namespace ZaldaLia
{
    /// <summary>
    /// 開錠
    /// </summary>
    public class FlagEvent_Unlock : FlagEventBase
    {
        [Header("施錠")]
        [SerializeField] FurnitureLocked m_Locked;

        [Header("開錠音とメッセージなしか?")]
        [SerializeField] bool m_Silent;

        /// <summary>
        /// When the flag condition already holds on scene start, this restores the unlocked state
        /// without playing a sound or message.
        /// </summary>
        void Start()
        {
            //ゲーム開始時にif文実行(通常フラグなどの関係上Awakeは実行されない)
            if (CheckFlag())
            {
                //施錠情報を解錠状態としてセット(フラグイベントを実行したわけではないので無音)
                m_Locked.Unlock(true);
            }
        }

        public override void Execute()
        {
            //実行フラグチェック
            if (CheckFlag())
            {
                //施錠情報を解錠状態としてセット
                m_Locked.Unlock(m_Silent);
            }
        }
    }

    /// <summary>
    /// 開錠2
    /// </summary>
    public class FlagEvent_Unlock2 : FlagEventBase
    {
        [Header("施錠")]
        [SerializeField] FurnitureLocked m_Locked;

        public override void Execute()
        {
            // This bypasses Unlock, so no sound, message or m_Silent handling applies.
            m_Locked.m_Unlocked = true;
        }
    }
}
