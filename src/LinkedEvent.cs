/*
 * Sets m_Flag and runs the FlagEventBase on the same GameObject once all flags in m_Flags are set.
 * The Obsolete attribute with true makes any use of this class a compile error.
 */
using UnityEngine;

namespace ZaldaLia
{
    /// <summary>
    /// 連鎖式フラグイベントクラス
    /// </summary>
    [System.Obsolete("廃止", true)] //フラグイベントを使うように
    public class LinkedEvent : MonoBehaviour
    {
        [Header("イベント発生条件")]
        [SerializeField] Flag[] m_Flags;

        [Header("フラグ")]
        [SerializeField] Flag m_Flag;

        /// <summary>
        /// イベント実行
        /// </summary>
        public void Execute()
        {
            // An empty m_Flags passes this loop, so the event then runs unconditionally.
            foreach (var item in m_Flags)
            {
                //発生条件のフラグが全部起動していなかったら何もしない
                if (!BitCalculator.FlagCheck(item))
                {
                    return;
                }
            }

            //発生条件のフラグが全部起動していたら指定のフラグを起動し、フラグイベントを実行する
            BitCalculator.FlagChange(m_Flag);
            // GetComponent returns the first FlagEventBase found on this GameObject.
            GetComponent<FlagEventBase>().Execute();
        }
    }
}
