using UnityEngine;

namespace ZaldaLia
{
    /// <summary>
    /// ギミック基底クラス
    /// </summary>
    public class Gimmick : MonoBehaviour
    {
        /// <summary>
        /// 初期化
        /// </summary>
        public virtual void Init() { }

        /// <summary>
        /// 実行
        /// </summary>
        /// <returns>イベント終了フラグ</returns>
        public virtual bool Execute()
        {
            // The base class reports the event as never finished. Subclasses return true to end
            // it.
            return false;
        }
    }
}
