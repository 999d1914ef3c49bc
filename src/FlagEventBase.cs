using UnityEngine;

namespace ZaldaLia
{
    /// <summary>
    /// フラグイベントの基底クラス
    /// </summary>
    public class FlagEventBase : MonoBehaviour
    {
        #region Head - フラグ

        [Header("フラグ")]
        public Flag m_Flag;

        #endregion

        #region Head - 拒絶フラグ

        [Header("拒絶フラグ")]
        public Flag m_RejectFlag;

        #endregion

        /// <summary>
        /// フラグの条件を満たしているか?
        /// </summary>
        /// <returns>フラグの条件を満たしているか?</returns>
        public bool CheckFlag()
        {
            // なし disables that half of the test. The condition holds when m_Flag is set, or
            // なし, and m_RejectFlag is not set, or なし. With both なし it always holds.
            if (m_Flag != Flag.なし)
            {
                if (!BitCalculator.FlagCheck(m_Flag))
                {
                    return false;
                }

                if (m_RejectFlag != Flag.なし)
                {
                    if (!BitCalculator.FlagCheck(m_RejectFlag))
                    {
                        return true;
                    }

                    return false;
                }

                return true;
            }

            if (m_RejectFlag != Flag.なし)
            {
                if (!BitCalculator.FlagCheck(m_RejectFlag))
                {
                    return true;
                }

                return false;
            }

            return true;
        }

        /// <summary>
        /// イベントを実行する
        /// </summary>
        public virtual void Execute() { }

        /// <summary>
        /// Does nothing by default. Only subclasses that override it react.
        /// </summary>
        public virtual void SwitchExecute() { }
    }
}
