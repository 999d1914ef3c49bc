/*
 * Adapts a shared SettingMenu to the title screen. Awake registers the instance and runs the
 * menu's Awake and OnEnable. Update hands over a callback that reopens the main menu. Open sets
 * 遷移中 and starts the menu's Open coroutine on the controller. The mode switches to 設定画面 only when
 * that coroutine calls back.
 */
using UnityEngine;

namespace ZaldaLia
{
    [System.Serializable]
    public class TitleMenu_SettingMenu
    {
        public static TitleMenu_SettingMenu instance;

        [Header("設定")]
        [SerializeField] private SettingMenu m_Setting;

        public void Awake()
        {
            instance = this;
            m_Setting.Awake();
            m_Setting.OnEnable();
        }

        public void Update()
        {
            m_Setting.Update(() =>
            {
                TitleMenuController_ForTrial.instance.StartCoroutine(TitleMenu_MainMenu_ForTrial.instance.Open());
            });
        }

        public void Open()
        {
            void callback()
            {
                TitleMenuController_ForTrial.instance.ChangeMode(TitleMenuController_ForTrial.State.設定画面);
            }

            TitleMenuController_ForTrial.instance.ChangeMode(TitleMenuController_ForTrial.State.遷移中);
            TitleMenuController_ForTrial.instance.StartCoroutine(m_Setting.Open(callback));
        }
    }
}
