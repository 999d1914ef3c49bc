/*
 * Holds whether a piece of furniture is unlocked, and plays the locked or unlocked sound and
 * message through SoundManager and GameMessageManager.
 */
using UnityEngine;

namespace ZaldaLia
{
    /// <summary>
    /// 家具で施錠できるようにするスクリプト
    /// </summary>
    public class FurnitureLocked : MonoBehaviour
    {
        [Header("解錠済みか?")]
        public bool m_Unlocked;

        [Header("施錠音")]
        [SerializeField] SE m_LockedSE = SE.アナログ施錠;

        [Header("開錠音")]
        [SerializeField] SE m_UnlockeSE = SE.アナログ解錠;

        /// <summary>
        /// Plays regardless of m_Unlocked, so callers decide when the lock counts as locked.
        /// </summary>
        public void LockedEvent()
        {
            //施錠されているなら音とメッセージを再生させる
            SoundManager.instance.PlaySE(m_LockedSE);
            GameMessageManager.instance.Display(GameMessage.施錠, true);
        }

        /// <summary>
        /// With silent set to true, only the state changes; for example, FlagEvent_Unlock passes
        /// true at Start.
        /// </summary>
        public void Unlock(bool silent)
        {
            //サイレント指定がなければ解錠音とメッセージを再生させる
            if (!silent)
            {
                SoundManager.instance.PlaySE(m_UnlockeSE);
                GameMessageManager.instance.Display(GameMessage.解錠, true);
            }

            //解錠済みにする
            m_Unlocked = true;
        }

        public void Lock()
        {
            m_Unlocked = false;
        }
    }
}
