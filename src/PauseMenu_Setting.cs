/*
 * Wraps SettingMenu for the pause menu. It forwards each lifecycle call, sets the pause-controller
 * states around opening, and supplies the action that reopens the main page.
 */
using UnityEngine;

namespace ZaldaLia
{
    [System.Serializable]
    public class PauseMenu_Setting
    {
        public static PauseMenu_Setting instance;

        [HeaderAttribute("設定制御")]
        [SerializeField] SettingMenu m_Setting;


        #region M.C.Method

        public void Awake()
        {
            m_Setting.Awake();
            instance = this;
        }

        public void OnEnable()
        {
            m_Setting.OnEnable();
        }

        public void Update()
        {
            // The action passed in every frame reopens the main pause page through a coroutine on
            // PauseMenuController.
            m_Setting.Update
                (() => { PauseMenuController.instance.StartCoroutine(PauseMenu_Main.instance.Open()); }
                );
        }

        public void OnDisable()
        {
            m_Setting.OnDisable();
        }

        #endregion
        #region Method

        public void Open()
        {
            void callback()
            {
                PauseMenuController.instance.ChangeState(PauseMenuController.State.設定);
            }

            // The state stays transitioning until SettingMenu's Open coroutine invokes callback,
            // which switches it to the settings state.
            PauseMenuController.instance.ChangeState(PauseMenuController.State.遷移中);
            PauseMenuController.instance.StartCoroutine(m_Setting.Open(callback));
        }
        #endregion

    }
}
