/*
 * Shows the title screen's record page. Open fills the play-time, enemy-defeat and clear-count
 * texts from their static helpers, and tints each achievement icon by whether its flag is set.
 * Targets can be browsed with mouse/keyboard or gamepad to show their explanations. Both input
 * helpers receive empty callbacks, though, so a confirm does nothing. Cancel closes the page and
 * returns to the main menu.
 */
using UnityEngine;
using UnityEngine.UI;
using TMPro;

namespace ZaldaLia
{
    [System.Serializable]
    public class TitleMenu_RecordMenu
    {
        public static TitleMenu_RecordMenu instance;

        [Header("タイトルメニューのレコード画面")]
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

        [Header("総プレイ時間表示用テキスト")]
        [SerializeField] private TextMeshProUGUI m_TotalPlayTimeText;

        [Header("敵撃破数表示用テキスト")]
        [SerializeField] private TextMeshProUGUI m_EnemyDefeatCountText;

        [Header("クリア回数表示用テキスト")]
        [SerializeField] private TextMeshProUGUI m_ClearCountText;

        private readonly UiGamePadController m_Gamepad = new UiGamePadController(4, 9);

        public void Awake()
        {
            instance = this;
        }

        public void Update()
        {
            // An empty callback, so a confirm on an achievement icon has no effect on this page.
            UiMouseAndKeyboardController.UiEvent(m_SelectTargetsParent, (int index) => { });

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

            if (m_Gamepad.UiEvent((int index) => { }, out newIndex, out bool notAssigned))
            {
                m_Index = newIndex;
            }

            // notAssigned plays the same role as decision on the other pages. When it is true, the
            // sync and the cancel check are skipped for the frame.
            if (notAssigned) return;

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
                TitleMenuController_ForTrial.instance.StartCoroutine(TitleMenu_MainMenu_ForTrial.instance.Open());
                SoundManager.instance.PlaySE(SE.キャンセル);
            }
        }

        public System.Collections.IEnumerator Open()
        {
            TitleMenuController_ForTrial.instance.ChangeMode(TitleMenuController_ForTrial.State.遷移中);

            yield return null;

            // Icons and counters are rebuilt on every Open, so they show the data as it stands
            // when the page appears.
            AchieveIconDisplay();
            OperationGuideManager.instance.Display(OperationGuide.タイトル画面_実績);
            m_TotalPlayTimeText.text = PlayTimeManager.GetTotalPlayTimeStr();
            m_EnemyDefeatCountText.text = EnemyDefeatCounter.GetEnemyDefeateCountStr();
            m_ClearCountText.text = ClearCounter.GetClearCountStr();

            TargetChangeObserver.Initialize(m_Index);
            m_Highlight.Move(m_SelectTargets[m_Index].transform.position);
            UiExplainer.instance.Display(m_SelectTargets[m_Index]);
            m_Menu.SetActive(true);

            TitleMenuController_ForTrial.instance.ChangeMode(TitleMenuController_ForTrial.State.レコード画面);
        }

        private void AchieveIconDisplay()
        {
            // Target i is paired with the i-th value from Enum.GetValues, which lists values in
            // ascending numeric order. The icons in m_SelectTargets must follow that order, and
            // there must be at least as many enum values as targets.
            System.Array achievements = System.Enum.GetValues(typeof(Achievement));

            for (int i = 0; i < m_SelectTargets.Length; i++)
            {
                Image image = m_SelectTargets[i].GetComponent<Image>();

                // A locked achievement is drawn opaque black. An unlocked one gets a white tint,
                // which leaves the sprite's own colours.
                if (!BitCalculator.FlagCheck((Achievement)achievements.GetValue(i)))
                {
                    image.color = new Color(0f, 0f, 0f, 1f);
                }
                else
                {
                    image.color = new Color(1f, 1f, 1f, 1f);
                }
            }
        }

        private void Close()
        {
            m_Menu.SetActive(false);
            m_Highlight.Erase();
            UiExplainer.instance.Erase();
        }
    }
}
