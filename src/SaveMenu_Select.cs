/*
 * Runs the save-slot list. OnEnable resets the cursor to slot 0, fills each slot label from the
 * stored save strings and places the highlight. Picking a slot records it in m_Index and opens
 * SaveMenu_Confirm. The confirm page reads m_Index and GetTargetSlot to save and relabel the slot,
 * then calls Restart on return. Cancel closes the whole save screen.
 */
using UnityEngine;

namespace ZaldaLia
{

    [System.Serializable]
    public class SaveMenu_Select
    {
        public static SaveMenu_Select instance;

        [HeaderAttribute("選択対象の親オブジェクト")]
        [SerializeField] Transform m_SelectTargetParent;
        GameObject[] m_SelectTargets;

        /// <summary>
        /// The chosen slot, also written by the gamepad cursor; SaveMenu_Confirm uses it as the
        /// slot index to save into.
        /// </summary>
        [HideInInspector]public int m_Index;

        [HeaderAttribute("ハイライト")]
        [SerializeField] HighlightController m_Highlight;


        #region M.C.Method

        public void Awake()
        {
            instance = this;
        }

        public void OnEnable()
        {
            m_Index = 0;


            m_Gamepad = new UiGamePadController(10, 1);

            m_SelectTargets = UiHelper_GetArrayFromParent.GetGameObjectArray(m_SelectTargetParent);
            SaveSlotTextsDisplay();

            m_Highlight.Move(m_SelectTargets[m_Index].transform.position);
            TargetChangeObserver.Initialize(m_Index);
        }

        public void Update()
        {
            UiMouseAndKeyboardController.UiEvent(m_SelectTargetParent, Event);
            if (TargetChangeObserver.CheckForMK(m_SelectTargets, out var isHover, out var index, out var isExit))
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

            var isGamepadMode = m_Gamepad.UiEvent(Event, out index, out var decision);
            if(isGamepadMode) m_Index = index;
            if (decision) return;

            if(TargetChangeObserver.CheckForGamepad(m_Index, out var isChange))
            {
                if(isChange)
                {
                    m_Highlight.Move(m_SelectTargets[m_Index].transform.position);
                    SoundManager.instance.PlaySE(SE.選択);
                }
            }

            if(InputManager.instance.m_InputAction.UI.CANCEL.WasPressedThisFrame())
            {
                SoundManager.instance.PlaySE(SE.キャンセル);
                // Closing disables SaveMenuController, whose OnDisable tears down both panels and
                // restores game mode.
                SaveMenuController.instance.Close();
            }
        }

        public void OnDisable()
        {
            m_SelectTargets = null;
            m_Highlight.Erase();
        }
        #endregion

        #region Method

        private void SaveSlotTextsDisplay()
        {
            // Sized by the parent's child count. With 10 children and 3 strings, labels 0 to 2 are
            // replaced and labels 3 to 9 keep their current text.
            var tmps = new TMPro.TextMeshProUGUI[m_SelectTargetParent.childCount];

            var strArray = DataManager.GetSaveDataStrArray();

            for (var i = 0; i < tmps.Length; i++)
            {
                // Each child needs a TextMeshProUGUI, since its text is assigned below without a
                // null check.
                tmps[i] = m_SelectTargetParent.GetChild(i).GetComponent<TMPro.TextMeshProUGUI>();

                if (i < strArray.Length)
                {
                    tmps[i].text = strArray[i];
                }
            }
        }

        /// <summary>
        /// Called by SaveMenu_Confirm.Close to put the highlight and change tracking back on the
        /// chosen slot.
        /// </summary>
        public void Restart()
        {
            m_Highlight.Move(m_SelectTargets[m_Index].transform.position);
            TargetChangeObserver.Initialize(m_Index);
        }
        #endregion

        #region Event

        private UiGamePadController m_Gamepad = new UiGamePadController(10, 1);
        private void Event(int index)
        {
            SoundManager.instance.PlaySE(SE.決定);
            // This index becomes the slot that SaveMenu_Confirm will save into.
            m_Index = index;
            SaveMenu_Confirm.instance.Open();
        }
        #endregion

        public GameObject GetTargetSlot()
        {
            return m_SelectTargets[m_Index];
        }

        public int GetTargetSlotIndex()
        {
            return m_Index;
        }
    }
}
