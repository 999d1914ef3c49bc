/*
 * Sets a target flag and then runs a list of flag events, but only when every required flag is set
 * and no reject flag is set. Execute returns at the first failed check, so in that case neither
 * the flag nor any event is touched. An empty array adds no condition.
 */
using UnityEngine;

namespace ZaldaLia
{
    /// <summary>
    /// フラグを変更するクラス
    /// </summary>
    public class FlagChange : MonoBehaviour
    {
        #region Head - 要求フラグ配列

        [Header("要求フラグ配列")]
        public Flag[] m_RequiredFlagArray;

        #endregion

        #region Head - 拒絶フラグ配列

        [Header("拒絶フラグ配列")]
        public Flag[] m_RejectFlagArray;

        #endregion

        #region Head - 変更対象フラグ

        [Header("変更対象フラグ")]
        public Flag m_TargetFlag;

        #endregion

        #region Head - イベント

        [Header("イベント配列")]
        public FlagEventBase[] m_Events;

        #endregion

        /// <summary>
        /// 実行
        /// </summary>
        public void Execute()
        {
            foreach (var required in m_RequiredFlagArray)
            {
                if (!BitCalculator.FlagCheck(required))
                {
                    return;
                }
            }

            foreach (var reject in m_RejectFlagArray)
            {
                if (BitCalculator.FlagCheck(reject))
                {
                    return;
                }
            }

            // The flag changes before the events run, in array order.
            BitCalculator.FlagChange(m_TargetFlag);

            foreach (var sceneEvent in m_Events)
            {
                sceneEvent.Execute();
            }
        }
    }
}
