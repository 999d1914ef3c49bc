/*
 * Runs the yes/no confirmation for writing a save slot inside SaveMenuController, opened by
 * SaveMenu_Select after a slot is picked. Option 0 bumps the save counter, records the position
 * index and builds the slot text. It then saves the game data to the chosen slot and the common
 * data, updates the slot label and closes. Any other option cancels. Close hands control back to
 * SaveMenu_Select through Restart.
 */
using System.Text;
using UnityEngine;

namespace ZaldaLia
{

    [System.Serializable]
    public class SaveMenu_Confirm
    {
        public static SaveMenu_Confirm instance;

        [HeaderAttribute("確認画面")]
        public GameObject m_Menu;

        [HeaderAttribute("選択対象の親オブジェクト")]
        [SerializeField] Transform m_SelectTargetParent;
        GameObject[] m_SelectTargets;

        [HeaderAttribute("ハイライト")]
        [SerializeField] HighlightController m_Highlight;


        #region M.C.Method

        public void Awake()
        {
            instance = this;
        }

        public void OnEnable()
        {
            // Kept hidden on enable; only Open shows it through SubMenuController.
            if(m_Menu.activeSelf)
            {
                m_Menu.SetActive(false);
            }

            m_SelectTargets = UiHelper_GetArrayFromParent.GetGameObjectArray(m_SelectTargetParent);

            m_Gamepad = new UiGamePadController(2, 1);
            // The highlight is placed while the page is still hidden; Open places it again.
            m_Highlight.Move(m_SelectTargets[0].transform.position);
        }

        public void Update()
        {
            UiMouseAndKeyboardController.UiEvent(m_SelectTargetParent, Event);
            if(TargetChangeObserver.CheckForMK(m_SelectTargets, out var isHover, out var index, out var isExit))
            {
                if(isHover)
                {
                    m_Highlight.Move(m_SelectTargets[index].transform.position);
                    SoundManager.instance.PlaySE(SE.選択);
                }

                if(isExit)
                {
                    m_Highlight.Erase();
                }
            }

            // The mode flag is ignored and the gamepad index goes straight to the change check.
            // This page has no separate cancel check; backing out is any nonzero option through
            // Event.
            m_Gamepad.UiEvent(Event, out index, out var decision);
            if (decision) return;

            
            if(TargetChangeObserver.CheckForGamepad(index, out var isChange))
            {
                if(isChange)
                {
                    m_Highlight.Move(m_SelectTargets[index].transform.position);
                    SoundManager.instance.PlaySE(SE.選択);
                }
            }
        }

        public void OnDisable()
        {
            if (m_Menu.activeSelf)
            {
                m_Menu.SetActive(false);
            }

            m_SelectTargets = null;
            m_Highlight.Erase();
        }
        #endregion

        #region Method

        public void Open()
        {
            // The state changes first, so SaveMenuController routes Update here instead of to the
            // slot list from the next frame on.
            SaveMenuController.instance.ChangeState(SaveMenuController.State.確認);
            SaveMenuController.instance.StartCoroutine(SubMenuController.Open(m_Menu));

            m_Highlight.Move(m_SelectTargets[0].transform.position);
            m_Gamepad = new UiGamePadController(2, 1);
            // The cursor restarts on option 0, the save choice, every time the page opens.
            TargetChangeObserver.Initialize(0);
        }

        private void Close()
        {
            SaveMenuController.instance.StartCoroutine(SubMenuController.Close(m_Menu));
            // Returning to the slot-select state and calling Restart puts the highlight back on
            // the slot that was chosen.
            SaveMenuController.instance.ChangeState(SaveMenuController.State.セーブスロット選択);
            SaveMenu_Select.instance.Restart();
        }

        #endregion

        #region Event

        private UiGamePadController m_Gamepad = new UiGamePadController(2, 1);
        private void Event(int index)
        {
            if(index == 0)
            {
                SoundManager.instance.PlaySE(SE.セーブ);
                // The guard keeps the count at int.MaxValue instead of wrapping to a negative
                // number.
                if (GManager.instance.m_GameData.m_SaveCount < int.MaxValue)
                {
                    GManager.instance.m_GameData.m_SaveCount += 1;
                }
                GManager.instance.m_GameData.m_CurPosNum = SaveMenuController.m_InitPosIndex;
                // Built before saving so the stored game data carries the text shown on the slot.
                GManager.instance.m_GameData.m_Text = CreateSaveSlotText();
                // Game data goes to the slot index chosen in SaveMenu_Select; common data always
                // goes to index 0.
                DataManager.Save(DataManager.Data.ゲームデータ, SaveMenu_Select.instance.m_Index);
                DataManager.Save(DataManager.Data.コモンデータ, 0);
                SetText();
                ContinueEvent.Save();
                Close();
            }
            else
            {
                SoundManager.instance.PlaySE(SE.キャンセル);
                Close();
            }
        }

        private void SetText()
        {
            // Updates the visible label from the text just saved, without rereading every slot.
            SaveMenu_Select.instance.GetTargetSlot().GetComponent<TMPro.TextMeshProUGUI>().text = GManager.instance.m_GameData.m_Text;
        }



        /// <summary>
        /// Example: slot 2, a cleared game, save count 3 and 1 continue give SaveSlot2 / ◆ /
        /// year/month/day / Difficulty[...] / PlayTime[...] / SaveCount[3] / Continue[1]. The month
        /// and day are not zero-padded, and the date is the local one.
        /// </summary>
        private string CreateSaveSlotText()
        {
            var result = new StringBuilder();

            result.Append(string.Format("SaveSlot{0} / ", SaveMenu_Select.instance.m_Index));

            if (GManager.instance.m_GameData.m_ClearData)
            {
                result.Append("◆ / ");
            }

            var today = System.DateTime.Today;
            result.Append(string.Format("{0}/{1}/{2} / ", today.Year, today.Month, today.Day));
            result.Append("Difficulty[" + GetDifficultyStr(GManager.instance.m_GameData.m_Difficulty) + "] / ");
            result.Append("PlayTime[" + PlayTimeManager.GetPlayTime(GManager.instance.m_GameData.m_PlayTime_Sec, GManager.instance.m_GameData.m_PlayTime_Min, GManager.instance.m_GameData.m_PlayTime_Hour) + "] / ");
            result.Append(string.Format("SaveCount[{0}] / ", GManager.instance.m_GameData.m_SaveCount));
            result.Append(string.Format("Continue[{0}]", GManager.instance.m_GameData.m_ContinueCount));

            return result.ToString();
        }

        private string GetDifficultyStr(Difficulty difficulty)
        {
            switch (difficulty)
            {
                case Difficulty.イージー:
                    return LanguageManager.instance.GetReuseUiNameStr(UiName.イージー);
                case Difficulty.ノーマル:
                    return LanguageManager.instance.GetReuseUiNameStr(UiName.ノーマル);
                case Difficulty.ハード:
                    return LanguageManager.instance.GetReuseUiNameStr(UiName.ハード);
                case Difficulty.最高難易度:
                    return LanguageManager.instance.GetReuseUiNameStr(UiName.最高難易度);
                default:
                    // An unlisted difficulty gives an empty name, shown as Difficulty[].
                    return "";
            }
        }
        #endregion
    }
}
