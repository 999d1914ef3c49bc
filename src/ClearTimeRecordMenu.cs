/*
 * Runs the title screen's clear-time record menu, where the player pages through difficulties and
 * sees the stored clear times for the selected one. It is a serializable plain class, not a
 * MonoBehaviour, so its Awake and Update are ordinary methods an owner must call, and Awake must
 * run before Open or Update so the instance and unlock flag are set. Open fills the texts, shows
 * the menu and moves the title controller into the record state. Update turns clicks or left and
 * right input into index steps and text refreshes, and Cancel hides the menu and restarts the main
 * menu.
 */
using System;
using System.Collections;
using TMPro;
using UnityEngine;
using UnityEngine.EventSystems;

namespace ZaldaLia
{
    /// <summary>
    /// クリアタイムを表示するメニュークラス
    /// </summary>
    [Serializable]
    public class ClearTimeRecordMenu
    {
        #region 変数

        /// <summary>
        /// 自身のインスタンスを格納
        /// </summary>
        public static ClearTimeRecordMenu instance;

        /// <summary>
        /// メニュー
        /// </summary>
        [Header("メニュー")]
        [SerializeField] private GameObject m_Menu;

        /// <summary>
        /// 難易度表示用テキスト
        /// </summary>
        [Header("難易度表示用テキスト")]
        [SerializeField] private TextMeshProUGUI m_DifficultyText;

        /// <summary>
        /// クリアタイム表示用テキスト配列
        /// </summary>
        [Header("クリアタイム表示用テキスト配列")]
        [SerializeField] private TextMeshProUGUI[] m_TextArray;

        /// <summary>
        /// 難易度用インデックス
        /// </summary>
        private int m_Index;

        /// <summary>
        /// 最高難易度のロック解除フラグ
        /// </summary>
        private bool m_ReleaseNightmare;

        /// <summary>
        /// 選択対象配列(キーボード用)
        /// </summary>
        [Header("選択対象配列(キーボード用)")]
        [SerializeField] private GameObject[] m_SelectTargetForKeyboard;

        #endregion

        #region 標準メソッド

        /// <summary>
        /// 初期化メソッド
        /// </summary>
        public void Awake()
        {
            instance = this;

            // The unlock flag is read only here, so the fourth difficulty page appears only if
            // hard mode was cleared before Awake ran.
            m_ReleaseNightmare = BitCalculator.FlagCheck(Achievement.ハードモードクリア);
        }

        /// <summary>
        /// 開くメソッド
        /// </summary>
        public IEnumerator Open()
        {
            // The controller stays in the transition state while texts are filled and the menu
            // shown, and enters the record state only afterwards.
            TitleMenuController_ForTrial.instance.ChangeMode(TitleMenuController_ForTrial.State.遷移中);

            DifficultyTextUpdate();
            TextArrayUpdate();

            OperationGuideManager.instance.Display(OperationGuide.タイトルクリアタイム画面);

            m_Menu.SetActive(true);

            TitleMenuController_ForTrial.instance.ChangeMode(TitleMenuController_ForTrial.State.クリアタイムレコード画面);

            // All work happens before this single yield, so the menu is ready on the frame the
            // coroutine starts.
            yield return null;
        }

        /// <summary>
        /// 更新メソッド
        /// </summary>
        public void Update()
        {
            if (InputManager.instance.m_CurInputMode == InputManager.InputMode.マウスとキーボード)
            {
                if (InputManager.instance.m_InputAction.UI.DECISION_MOUSE.WasPressedThisFrame())
                {
                    PointerEventData pointerEventData = new PointerEventData(EventSystem.current);
                    pointerEventData.position = InputManager.instance.m_MousePos;

                    var list = new System.Collections.Generic.List<RaycastResult>();
                    EventSystem.current.RaycastAll(pointerEventData, list);

                    for (int i = 0; i < list.Count; i++)
                    {
                        // Element 0 of the target array steps back and element 1 steps forward;
                        // the break keeps one click to a single step even when both are hit.
                        if (list[i].gameObject == m_SelectTargetForKeyboard[0])
                        {
                            Decrease();
                            DifficultyTextUpdate();
                            TextArrayUpdate();
                            break;
                        }
                        if (list[i].gameObject == m_SelectTargetForKeyboard[1])
                        {
                            Increase();
                            DifficultyTextUpdate();
                            TextArrayUpdate();
                            break;
                        }
                    }
                }
            }
            else
            {
                // Any input mode other than mouse and keyboard uses the left and right actions,
                // and only this path plays the select sound.
                if (InputManager.instance.m_InputAction.UI.LEFT.WasPressedThisFrame())
                {
                    Decrease();
                    DifficultyTextUpdate();
                    TextArrayUpdate();

                    SoundManager.instance.PlaySE(SE.選択);
                }
                else if (InputManager.instance.m_InputAction.UI.RIGHT.WasPressedThisFrame())
                {
                    Increase();
                    DifficultyTextUpdate();
                    TextArrayUpdate();

                    SoundManager.instance.PlaySE(SE.選択);
                }
            }

            // Cancel is read in every input mode after navigation, so a step and a close can both
            // happen in one frame.
            if (InputManager.instance.m_InputAction.UI.CANCEL.WasPressedThisFrame())
            {
                Close();
            }
        }

        #endregion

        #region 自作メソッド

        /// <summary>
        /// 難易度用インデックスを加算
        /// </summary>
        private void Increase()
        {
            // Wraps forward through 0 to 2, or 0 to 3 once the top difficulty is unlocked: for
            // example, 2 becomes 0 when locked but 3 when unlocked.
            if (!m_ReleaseNightmare)
            {
                if (m_Index != 2) m_Index++;
                else m_Index = 0;
            }
            else
            {
                if (m_Index != 3) m_Index++;
                else m_Index = 0;
            }
        }

        /// <summary>
        /// 難易度用インデックスを減算
        /// </summary>
        private void Decrease()
        {
            // Wraps backward: 0 becomes 2 while locked and 3 when unlocked; other values just drop
            // by one.
            if (!m_ReleaseNightmare)
            {
                if (m_Index != 0) m_Index--;
                else m_Index = 2;
            }
            else
            {
                if (m_Index != 0) m_Index--;
                else m_Index = 3;
            }
        }

        /// <summary>
        /// 難易度文字列を更新するメソッド
        /// </summary>
        private void DifficultyTextUpdate()
        {
            // The easy name doubles as the fallback, so an index outside 0 to 3 shows the easy
            // label.
            UiName difficultyName = UiName.イージー;

            switch (m_Index)
            {
                case 0:
                    difficultyName = UiName.イージー;
                    break;
                case 1:
                    difficultyName = UiName.ノーマル;
                    break;
                case 2:
                    difficultyName = UiName.ハード;
                    break;
                case 3:
                    difficultyName = UiName.最高難易度;
                    break;
            }

            m_DifficultyText.text = LanguageManager.instance.GetReuseUiNameStr(difficultyName);
        }

        /// <summary>
        /// テキスト配列を更新するメソッド
        /// </summary>
        private void TextArrayUpdate()
        {
            // m_Index picks the difficulty group and i the entry in it, so each group's clear-time
            // array must be at least as long as the text array.
            for (int i = 0; i < m_TextArray.Length; i++)
            {
                m_TextArray[i].text = GManager.instance.m_CommonData.m_ClearTimeGroupArray[m_Index].m_ClearTimeArray[i].GetClearTimeStr();
            }
        }

        /// <summary>
        /// 閉じるメソッド
        /// </summary>
        public void Close()
        {
            m_Menu.SetActive(false);
            SoundManager.instance.PlaySE(SE.キャンセル);
            // The main menu's Open coroutine is started on the title controller because this class
            // has no MonoBehaviour of its own to run it.
            TitleMenuController_ForTrial.instance.StartCoroutine(TitleMenu_MainMenu_ForTrial.instance.Open());
        }

        #endregion
    }
}
