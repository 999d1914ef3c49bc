/*
 * Tracks which menu target is selected in one static index shared by every caller, and reports
 * through out flags whether mouse hover or gamepad selection moved it. Initialize sets the
 * starting index, turning negative values into 0.
 */
using UnityEngine;

namespace ZaldaLia
{
    /// <summary>
    /// ターゲットの切り替わりを監視する便利クラス
    /// </summary>
    public static class TargetChangeObserver
    {
        private static int m_Index;

        /// <summary>
        /// 初期化を行うメソッド
        /// </summary>
        public static void Initialize(int index)
        {
            if (index >= 0)
            {
                m_Index = index;
            }
            else
            {
                m_Index = 0;
            }
        }

        /// <summary>
        /// マウスポインターによるターゲット切り替えを監視するメソッド
        /// </summary>
        public static bool CheckForMK(GameObject[] targets, out bool posUpdate, out int index, out bool erase)
        {
            posUpdate = false;
            index = 0;
            erase = false;

            //入力モード
            if (InputManager.instance.m_CurInputMode != InputManager.InputMode.マウスとキーボード)
            {
                // Returning false means the check does not apply to the current input mode or
                // target set, and all out values keep their defaults.
                return false;
            }

            //ターゲット関係
            if (targets == null)
            {
                return false;
            }

            // Hovering the stored target again yields no update. On a miss, Get sets index to -1,
            // and leaving all targets stores -1 and sets erase, so re-entering even the same
            // target later sets posUpdate.
            if (GetObjByMousePointer.Get(targets, out index))
            {
                if (m_Index != index)
                {
                    m_Index = index;
                    posUpdate = true;
                }
            }
            else //選択対象がいない場合
            {
                m_Index = -1;
                erase = true;
            }

            return true;
        }

        /// <summary>
        /// ゲームパッドによるターゲット切り替えを監視するメソッド
        /// </summary>
        public static bool CheckForGamepad(int targetIndex, out bool posUpdate)
        {
            posUpdate = false;

            //入力モード
            if (InputManager.instance.m_CurInputMode != InputManager.InputMode.ゲームパッド)
            {
                return false;
            }

            // The caller passes the gamepad's chosen index; posUpdate is set only when it differs
            // from the stored one.
            if (m_Index != targetIndex)
            {
                m_Index = targetIndex;
                posUpdate = true;
            }

            return true;
        }
    }
}
