/*
 * Asks for confirmation of a combine after StatusMenu_CombineSelect has accepted a partner; index
 * 0 means yes and any other index means no. Open resets the choice to 0 with a fresh two-column
 * grid. One frame later it places the highlight and sets the state to 合成確認. On yes, Event calls
 * ItemCombine.Combine and redraws every item slot. Either answer, and cancel in Update as well,
 * closes the menu, restarts StatusMenu_Main.Initialize and calls
 * StatusMenu_CombineSelect.OnDisable.
 */
using System;
using System.Collections;
using UnityEngine;

namespace ZaldaLia
{
    [Serializable]
    public class StatusMenu_CombineConfirm
    {
        public static StatusMenu_CombineConfirm instance = null;

        [Header("合成確認画面")]
        [SerializeField] GameObject m_Menu = null;

        [Header("選択対象の親オブジェクト")]
        [SerializeField] Transform m_SelectTargetsParent = null;

        /// <summary>
        /// Built from the children of m_SelectTargetsParent in OnEnable; Open indexes it after its
        /// one-frame wait.
        /// </summary>
        GameObject[] m_SelectTargets = null;

        int m_Index = 0;

        [Header("ハイライト")]
        [SerializeField] HighlightController m_Highlight = null;

        UiGamePadController m_Gamepad = new UiGamePadController(columnNum: 2, rowNum: 1);

        public void Awake()
        {
            instance = this;

            if (m_Menu.activeSelf)
                m_Menu.SetActive(false);
        }

        public void OnEnable()
        {
            if (m_Menu.activeSelf)
                m_Menu.SetActive(false);

            m_SelectTargets = UiHelper_GetArrayFromParent.GetGameObjectArray(m_SelectTargetsParent);
        }

        public void Update()
        {
            UiMouseAndKeyboardController.UiEvent(m_SelectTargetsParent, Event);

            if (TargetChangeObserver.CheckForMK(m_SelectTargets, out bool change, out int nextIndex, out bool erase))
            {
                if (change)
                {
                    m_Highlight.Move(m_SelectTargets[nextIndex].transform.position);
                    SoundManager.instance.PlaySE(SE.選択);
                }

                if (erase)
                    m_Highlight.Erase();
            }

            // The column is stored directly as the index because no entries are hidden in this
            // menu.
            if (m_Gamepad.UiEvent(Event, out nextIndex, out bool decision))
            {
                m_Index = nextIndex;
            }

            // When this flag is true, the rest of the frame's handling, including cancel, is
            // skipped.
            if (decision)
                return;

            if (TargetChangeObserver.CheckForGamepad(m_Index, out change))
            {
                if (change)
                {
                    m_Highlight.Move(m_SelectTargets[m_Index].transform.position);
                    SoundManager.instance.PlaySE(SE.選択);
                }
            }

            if (InputManager.instance.m_InputAction.UI.CANCEL.WasPressedThisFrame())
            {
                StatusMenuController.instance.StartCoroutine(SubMenuController.Close(m_Menu));
                StatusMenuController.instance.StartCoroutine(StatusMenu_Main.instance.Initialize());

                // Cancel plays the same キャンセル sound as choosing no.
                SoundManager.instance.PlaySE(SE.キャンセル);
                StatusMenu_CombineSelect.instance.OnDisable();
            }
        }

        public void OnDisable()
        {
            if (m_Menu.activeSelf)
                m_Menu.SetActive(false);

            m_SelectTargets = null;
        }

        public IEnumerator Open()
        {
            StatusMenuController.instance.ChangeState(StatusMenuController.State.遷移中);
            StatusMenuController.instance.StartCoroutine(SubMenuController.Open(m_Menu));

            m_Index = 0;
            // A new grid resets the gamepad position, so each opening starts on yes.
            m_Gamepad = new UiGamePadController(columnNum: 2, rowNum: 1);

            yield return null;

            TargetChangeObserver.Initialize(m_Index);
            m_Highlight.Move(m_SelectTargets[m_Index].transform.position);

            OperationGuideManager.instance.Display(OperationGuide.ステータス画面_合成確認);
            TargetChangeObserver.Initialize(m_Index);

            StatusMenuController.instance.ChangeState(StatusMenuController.State.合成確認);
        }

        private void Event(int index)
        {
            //はい
            if (index == 0)
            {
                // Combine is called without arguments; the slot pair is not passed from here.
                ItemCombine.Combine();

                for (int i = 0; i < StatusMenuController.instance.m_ItemSlots.Length; i++)
                {
                    // Slots at or past m_AvailableItemSlotNum are drawn as unavailable with no
                    // item. Example: with 8 available, slots 0 to 7 show their items and any slot
                    // from 8 up is cleared.
                    if (i < GManager.instance.m_GameData.m_AvailableItemSlotNum)
                        StatusMenuController.instance.m_ItemSlots[i].Update(true, GManager.instance.m_GameData.m_ItemsInPossession[i]);
                    else
                        StatusMenuController.instance.m_ItemSlots[i].Update(false, null);
                }

                SoundManager.instance.PlaySE(SE.決定);
            }
            else //いいえ
            {
                SoundManager.instance.PlaySE(SE.キャンセル);
            }

            StatusMenuController.instance.StartCoroutine(SubMenuController.Close(m_Menu));
            StatusMenuController.instance.StartCoroutine(StatusMenu_Main.instance.Initialize());

            // Erases the highlight that StatusMenu_CombineSelect left on the main item grid.
            StatusMenu_CombineSelect.instance.OnDisable();
        }
    }
}
