/*
 * Turns a NavMeshObstacle on or off according to m_Mode: the first mode enables it and the second
 * disables it. Start does this only when CheckFlag passes, and otherwise leaves the obstacle's
 * scene state alone.
 */
using UnityEngine;
using UnityEngine.AI;

namespace ZaldaLia
{
    /// <summary>
    /// フラグを満たした場合、NavMeshObstacleのオン/オフを切り替える
    /// </summary>
    public class FlagEvent_NavmeshObstacle : FlagEventBase
    {
        #region Head - 障害物

        [Header("障害物")]
        [SerializeField] private NavMeshObstacle m_Obstacle;

        #endregion

        #region Head - モード

        /// <summary>
        /// 障害物のオン/オフの設定モード
        /// </summary>
        private enum Mode
        {
            フラグを満たした場合に障害物を有効にする,
            フラグを満たした場合に障害物を無効にする,
        }

        [Header("フラグを満たした場合に有効にするか無効にするか?(Reverseの場合は無効化)")]
        [SerializeField] private Mode m_Mode;

        #endregion

        private void Start()
        {
            if (CheckFlag())
            {
                if (m_Mode == Mode.フラグを満たした場合に障害物を有効にする)
                {
                    m_Obstacle.enabled = true;
                }
                else
                {
                    m_Obstacle.enabled = false;
                }
            }
        }

        /// <summary>
        /// フラグ反転時にイベントを再生する
        /// </summary>
        public override void Execute()
        {
            // Execute applies the mode with no flag check, and nothing here reverts the change.
            if (m_Mode == Mode.フラグを満たした場合に障害物を有効にする)
            {
                m_Obstacle.enabled = true;
            }
            else
            {
                m_Obstacle.enabled = false;
            }
        }
    }
}
