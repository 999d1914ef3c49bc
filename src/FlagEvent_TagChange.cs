/*
 * Sets this object's tag to m_Tag on Start and on Execute, when every required flag is set and no
 * rejected flag is set. It tests its own flag arrays instead of CheckFlag. Any code that uses the
 * class fails to compile.
 */
using UnityEngine;

namespace ZaldaLia
{
    /// <summary>
    /// タグを変更する
    /// </summary>
    [System.Obsolete("YABAI", true)]
    public class FlagEvent_TagChange : FlagEventBase
    {
        #region Head - タグ名

        [Header("変更先タグ名")]
        [SerializeField] private string m_Tag;

        #endregion

        #region Head - 要求フラグ配列

        [Header("要求フラグ配列")]
        [SerializeField] private Flag[] m_RequiredFlags;

        #endregion

        #region Head - 拒絶フラグ配列

        [Header("拒絶フラグ配列")]
        [SerializeField] private Flag[] m_RejectedFlags;

        #endregion

        private void Start()
        {
            SetTag();
        }

        public override void Execute()
        {
            SetTag();
        }

        private void SetTag()
        {
            // The method returns at the first failed check, so the tag is left unchanged; empty
            // arrays add no condition.
            foreach (var flag in m_RequiredFlags)
            {
                if (!BitCalculator.FlagCheck(flag))
                {
                    return;
                }
            }

            foreach (var flag in m_RejectedFlags)
            {
                if (BitCalculator.FlagCheck(flag))
                {
                    return;
                }
            }

            Debug.Log(m_Tag);

            // The tag must be defined in the project's tag list; Unity raises an error when
            // assigning an undefined tag.
            gameObject.tag = m_Tag;
        }
    }
}
