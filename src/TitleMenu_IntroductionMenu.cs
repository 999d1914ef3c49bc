/*
 * Runs the title screen's introduction page. Each frame, Update passes mouse/keyboard and gamepad
 * input through shared helpers and keeps the highlight, the explanation panel and the select sound
 * in step with the chosen target. A confirm on either of the two targets opens an external web
 * page with Application.OpenURL. Open is a coroutine started on TitleMenuController_ForTrial: it
 * sets the controller to 遷移中, waits a frame, builds the page and then switches the controller to
 * 紹介画面. Cancel closes the page and starts the main menu's Open.
 */
using UnityEngine;

namespace ZaldaLia
{
    [System.Serializable]
    public class TitleMenu_IntroductionMenu
    {
        /// <summary>
        /// Set by Awake. Other pages reach this page only through this field, so Awake must run
        /// before any of them calls Open.
        /// </summary>
        public static TitleMenu_IntroductionMenu instance;

        [Header("タイトルメニューの紹介画面")]
        [SerializeField] private GameObject m_Menu;

        [Header("選択対象の親オブジェクト")]
        [SerializeField] private Transform m_SelectTargetsParent;

        [Header("選択対象配列")]
        [SerializeField] private GameObject[] m_SelectTargets;
        /// <summary>
        /// Gamepad selection index. It survives Close, so reopening the page highlights the last
        /// gamepad choice. Mouse hover never writes it.
        /// </summary>
        private int m_Index = 0;

        [Header("ハイライト")]
        [SerializeField] private HighlightController m_Highlight;

        private readonly UiGamePadController m_Gamepad = new UiGamePadController(2, 1);

        public void Awake()
        {
            instance = this;
        }

        public void Update()
        {
            // Hands Event to the mouse/keyboard helper as the callback it calls with a target
            // index.
            UiMouseAndKeyboardController.UiEvent(m_SelectTargetsParent, Event);

            // A hover change moves the highlight and the explanation to the hovered target.
            // Leaving every target clears both. newIndex is reused below for the gamepad result.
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
            // On a gamepad confirm, Event has already run this frame. The gamepad highlight sync
            // and the cancel check are then skipped until the next frame.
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
                // On this page Close plays the cancel sound itself, so no separate sound call
                // follows.
                Close();
                // Open must be started on the controller because this class derives from nothing
                // and cannot run coroutines itself.
                TitleMenuController_ForTrial.instance.StartCoroutine(TitleMenu_MainMenu_ForTrial.instance.Open());
            }
        }

        public System.Collections.IEnumerator Open()
        {
            TitleMenuController_ForTrial.instance.ChangeMode(TitleMenuController_ForTrial.State.遷移中);

            yield return null;

            OperationGuideManager.instance.Display(OperationGuide.タイトル画面_紹介);
            // TargetChangeObserver is static and shared by every title page, so each Open re-seeds
            // it with this page's index before the page becomes active.
            TargetChangeObserver.Initialize(m_Index);
            m_Highlight.Move(m_SelectTargets[m_Index].transform.position);
            m_Menu.SetActive(true);

            TitleMenuController_ForTrial.instance.ChangeMode(TitleMenuController_ForTrial.State.紹介画面);
        }

        private void Close()
        {
            m_Menu.SetActive(false);
            m_Highlight.Erase();
            UiExplainer.instance.Erase();
            SoundManager.instance.PlaySE(SE.キャンセル);
        }

        private void Event(int index)
        {
            // Indices 0 and 1 each open an external page and play the confirm sound. Any other
            // index falls through and does nothing. The page stays open either way.
            switch (index)
            {
                case 0:
                    Application.OpenURL("https://studio-site.example/");
                    SoundManager.instance.PlaySE(SE.決定);
                    break;
                case 1:
                    Application.OpenURL("https://studio-blog.example/");
                    SoundManager.instance.PlaySE(SE.決定);
                    break;
            }
        }
    }
}
