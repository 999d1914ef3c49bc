using UnityEngine;

namespace ZaldaLia
{
    /// <summary>
    /// ゲームイベントの再生を制御する
    /// </summary>
    public class FlagEvent_GameEventTrigger : FlagEventBase
    {
        #region Head - GameEventController

        [Header("ゲームイベントコントローラー")]
        [SerializeField] private GameEventController m_Controller;

        #endregion

        /// <summary>
        /// ゲームイベントコントローラーを実行する
        /// </summary>
        public override void Execute()
        {
            // The coroutine runs on this behaviour, not on the controller, so deactivating this
            // object stops it.
            StartCoroutine(m_Controller.Execute());
        }
    }
}
