/*
 * Swaps between a normal and a scope camera for the rifle. Each camera is enabled together with
 * its own audio listener, so only the active view's pair runs. It also toggles the scope's field
 * of view for zoom. Switch(false) resets the scope FOV to 60, so each scoped session starts
 * unzoomed.
 */
using System;
using UnityEngine;

namespace ZaldaLia
{
    public class RifleScopeCamera : MonoBehaviour
    {
        #region 変数定義

        /// <summary>
        /// The last instance to run Awake becomes the shared one used by RifleController.
        /// </summary>
        public static RifleScopeCamera instance;

        [Header("通常")]
        [SerializeField]
        private Group m_Normal;

        [Header("ライフルスコープ")]
        [SerializeField]
        private Group m_RifleScope;

        /// <summary>
        /// モード
        /// </summary>
        public enum Mode
        {
            通常,
            ライフルスコープ
        }

        #endregion

        #region プロパティ定義

        #endregion

        #region Unity組込み関数

        private void Awake()
        {
            instance = this;
        }

        #endregion

        #region ユーザー定義関数

        /// <summary>
        /// 切り替え
        /// </summary>
        /// <param name="rifleMode"></param>
        public void Switch(bool rifleMode)
        {
            // 通常
            if (!rifleMode)
            {
                // 通常カメラ表示
                m_Normal.Switch(true);
                // The scope listener is disabled along with the scope camera, leaving only the
                // normal group's listener enabled.
                m_RifleScope.Switch(false);

                // 通常カメラのFOVに戻す
                m_RifleScope.ForcedReleaseCameraFOV();
            }
            // ライフルスコープ
            else
            {
                // ライフルスコープカメラ表示
                m_Normal.Switch(false);
                m_RifleScope.Switch(true);
            }
        }

        /// <summary>
        /// ライフルスコープハンドラ
        /// </summary>
        public void RifleScopeHandler()
        {
            // 60 is the unzoomed FOV and 10 the zoomed one. ForcedReleaseCameraFOV uses the same
            // 60.
            m_RifleScope.CameraHandler(60, 10);
        }

        #endregion

        /// <summary>
        /// Serializable so that each camera and listener pair can be assigned in the inspector.
        /// </summary>
        [Serializable]
        public class Group
        {
            [Header("カメラ")]
            [SerializeField]
            private Camera m_Camera;

            [Header("オーディオリスナー")]
            [SerializeField]
            private AudioListener m_Listener;

            /// <summary>
            /// 切り替え
            /// </summary>
            /// <param name="active"></param>
            public void Switch(bool active)
            {
                // Camera and listener share one flag, so each call leaves the group's camera and
                // listener in the same state.
                m_Camera.enabled = active;
                m_Listener.enabled = active;
            }

            /// <summary>
            /// カメラ制御
            /// </summary>
            public void CameraHandler(float defaultValue, float zoomUpValue)
            {
                // デフォルトだったらズーム処理
                if (m_Camera.fieldOfView == defaultValue)
                {
                    // The comparison is an exact float equality, so only an FOV of exactly 60
                    // zooms to 10. Any other value, for example 10 or 45, goes back to 60.
                    m_Camera.fieldOfView = zoomUpValue;
                }
                // デフォルトじゃなかったら
                else
                {
                    m_Camera.fieldOfView = defaultValue;
                }
            }

            /// <summary>
            /// FOV解除
            /// </summary>
            public void ForcedReleaseCameraFOV()
            {
                // This is the same default passed by RifleScopeHandler, so the next zoom press
                // goes from 60 to 10.
                m_Camera.fieldOfView = 60;
            }
        }
    }
}
