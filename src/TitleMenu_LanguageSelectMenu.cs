/*
 * Runs the title screen's language page, using the same per-frame mouse/keyboard and gamepad
 * selection flow as the other title pages. Confirming a target stores that target's index as the
 * Language setting. It then saves the settings data, reapplies the language, and refreshes the
 * explanation and operation-guide text without leaving the page. Cancel returns to the settings
 * page, whose Open is a plain method rather than a coroutine.
 */
using UnityEngine;

namespace ZaldaLia
{
    [System.Serializable]
    public class TitleMenu_LanguageSelectMenu
    {
        public static TitleMenu_LanguageSelectMenu instance;

        [Header("タイトルメニューの言語選択画面")]
        [SerializeField] private GameObject m_Menu;

        [Header("選択対象の親オブジェクト")]
        [SerializeField] private Transform m_SelectTargetsParent;

        [Header("選択対象配列")]
        [SerializeField] private GameObject[] m_SelectTargets;
        /// <summary>
        /// Gamepad selection index. It is kept across closes and is not written by mouse hover.
        /// </summary>
        private int m_Index = 0;

        [Header("ハイライト")]
        [SerializeField] private HighlightController m_Highlight;

        private UiGamePadController m_Gamepad = new UiGamePadController(6, 2);

        public void Awake()
        {
            instance = this;
        }

        public void Update()
        {
            UiMouseAndKeyboardController.UiEvent(m_SelectTargetsParent, Event);

            // Hover changes move the highlight and the explanation. Leaving all targets erases
            // them.
            if (TargetChangeObserver.CheckForMK(m_SelectTargets, out bool targetChanged, out int newIndex, out bool outOfSelectTargets))
            {
                if (targetChanged)
                {
                    m_Highlight.Move(m_SelectTargets[newIndex].transform.position);
                    UiExplainer.instance.Display(m_SelectTargets[newIndex]);
                    SoundManager.instance.PlaySE(SE.選択);
                }
                if (outOfSelectTargets)
                {
                    m_Highlight.Erase();
                    UiExplainer.instance.Erase();
                }
            }

            if (m_Gamepad.UiEvent(Event, out newIndex, out bool decision))
            {
                m_Index = newIndex;
            }

            // After a gamepad confirm, the rest of the frame is skipped. That covers both the
            // highlight sync and the cancel check.
            if (decision) return;

            if (TargetChangeObserver.CheckForGamepad(m_Index, out targetChanged))
            {
                if (targetChanged)
                {
                    m_Highlight.Move(m_SelectTargets[m_Index].transform.position);
                    UiExplainer.instance.Display(m_SelectTargets[m_Index]);
                    SoundManager.instance.PlaySE(SE.選択);
                }
            }

            if (InputManager.instance.m_InputAction.UI.CANCEL.WasPressedThisFrame())
            {
                Close();
                // Called directly, because TitleMenu_SettingMenu.Open starts its own coroutine on
                // the controller.
                TitleMenu_SettingMenu.instance.Open();
            }
        }

        public System.Collections.IEnumerator Open()
        {
            TitleMenuController_ForTrial.instance.ChangeMode(TitleMenuController_ForTrial.State.遷移中);

            yield return null;

            // The highlight is placed before the menu object is activated, so the page appears
            // already pointing at m_Index.
            m_Highlight.Move(m_SelectTargets[m_Index].transform.position);
            OperationGuideManager.instance.Display(OperationGuide.タイトル画面_言語選択);
            TargetChangeObserver.Initialize(m_Index);
            m_Menu.SetActive(true);

            TitleMenuController_ForTrial.instance.ChangeMode(TitleMenuController_ForTrial.State.言語選択画面);
        }

        private void Close()
        {
            m_Menu.SetActive(false);
            m_Highlight.Erase();
            UiExplainer.instance.Erase();
        }

        private void Event(int index)
        {
            // The confirmed index is cast straight to Language, so the order of m_SelectTargets
            // must follow the enum values. For example, target 2 stores (Language)2.
            GManager.instance.m_SettingData.m_Language = (Language)index;
            DataManager.Save(DataManager.Data.設定データ, 0);
            // The setting is saved before it is applied. The explainer and guide refreshes run
            // after Apply.
            LanguageManager.instance.Apply(false);
            UiExplainer.instance.LanguageChange();
            OperationGuideManager.instance.LanguageChange();
            SoundManager.instance.PlaySE(SE.決定);
        }
    }
}
