/*
 * Picks the combine partner for the item at StatusMenu_Main.m_Index. It reuses the main grid's
 * parent and slot objects but keeps its own highlight and its own 5×3 gamepad grid. Initialize
 * places the cursor on slot 0; one frame later it moves the highlight and sets the state 合成相手選択.
 * Event opens StatusMenu_CombineConfirm for an accepted slot, and cancel goes back through
 * StatusMenu_Main.Initialize.
 */
using System;
using System.Collections;
using TMPro;
using UnityEngine;

namespace ZaldaLia
{
    [Serializable]
    public class StatusMenu_CombineSelect
    {
        public static StatusMenu_CombineSelect instance = null;

        int m_Index = 0;

        [Header("ハイライト")]
        [SerializeField] HighlightController m_Highlight = null;

        /// <summary>
        /// Five columns by three rows, the same shape as StatusMenu_Main's grid, so gamepad
        /// positions index its m_SelectTargets directly.
        /// </summary>
        UiGamePadController m_Gamepad = new UiGamePadController(columnNum: 5, rowNum: 3);

        public void Awake()
        {
            instance = this;
        }

        public void OnEnable()
        {
            m_Highlight.Erase();
        }

        public void Update()
        {
            // Mouse and keyboard events are taken from the main grid's parent, so the same slot
            // objects serve both menus.
            UiMouseAndKeyboardController.UiEvent(StatusMenu_Main.instance.m_SelectTargetsParent, Event);

            if (TargetChangeObserver.CheckForMK(StatusMenu_Main.instance.m_SelectTargets, out bool change, out int nextIndex, out bool erase))
            {
                if (change)
                {
                    m_Highlight.Move(StatusMenu_Main.instance.m_SelectTargets[nextIndex].transform.position);
                    SoundManager.instance.PlaySE(SE.選択);
                }

                if (erase)
                    m_Highlight.Erase();
            }

            if (m_Gamepad.UiEvent(Event, out nextIndex, out bool decision))
            {
                // The position is stored unchanged because the grid layout follows the slot order.
                m_Index = nextIndex;
            }

            if (decision)
                return;

            if (TargetChangeObserver.CheckForGamepad(m_Index, out change))
            {
                if (change)
                {
                    m_Highlight.Move(StatusMenu_Main.instance.m_SelectTargets[m_Index].transform.position);
                    SoundManager.instance.PlaySE(SE.選択);
                }
            }

            if (InputManager.instance.m_InputAction.UI.CANCEL.WasPressedThisFrame())
            {
                StatusMenuController.instance.StartCoroutine(StatusMenu_Main.instance.Initialize());
                // Cancel erases this menu's highlight here, while StatusMenu_Main places its own
                // highlight after one frame.
                m_Highlight.Erase();
            }
        }

        public void OnDisable()
        {
            m_Highlight.Erase();
        }

        public IEnumerator Initialize()
        {
            StatusMenuController.instance.ChangeState(StatusMenuController.State.遷移中);

            m_Index = 0;
            // The cursor starts on slot 0, not on the source slot.
            m_Gamepad = new UiGamePadController(columnNum: 5, rowNum: 3);

            //ハイライトを消したい（自前で消すと時差が生じる）
            yield return null;

            TargetChangeObserver.Initialize(m_Index);

            m_Highlight.Move(StatusMenu_Main.instance.m_SelectTargets[m_Index].transform.position);
            
            OperationGuideManager.instance.Display(OperationGuide.ステータス画面_合成選択);
            TargetChangeObserver.Initialize(m_Index);

            StatusMenuController.instance.ChangeState(StatusMenuController.State.合成相手選択);
        }

        private void Event(int index)
        {
            // Empty slots (未登録) and the source slot itself give an error sound. Check decides whether
            // the two slots can be combined; index assumes a slot within m_ItemsInPossession.
            if (GManager.instance.m_GameData.m_ItemsInPossession[index].m_ItemName != ItemName.未登録)
            {
                // m_Index is set before the checks, so the chosen slot is kept even when the pair
                // is rejected.
                m_Index = index;

                if (m_Index != StatusMenu_Main.instance.m_Index && ItemCombine.Check(StatusMenu_Main.instance.m_Index, m_Index))
                {
                    StatusMenuController.instance.StartCoroutine(StatusMenu_CombineConfirm.instance.Open());
                    SoundManager.instance.PlaySE(SE.決定);
                }
                else
                {
                    SoundManager.instance.PlaySE(SE.システムエラー);
                }
            }
            else
            {
                SoundManager.instance.PlaySE(SE.システムエラー);
            }
        }
    }
}
