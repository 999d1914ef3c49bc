/*
 * Runs ItemSlotReplace.Replace between the item at StatusMenu_Main.m_Index and another slot chosen
 * on the main grid. Initialize receives the source slot and the main grid's UiGamePadController,
 * so the cursor starts on the source slot. After one frame it places the highlight and sets the
 * state 置換. Event accepts any index below m_AvailableItemSlotNum, redraws both slots and returns
 * through StatusMenu_Main.Initialize; higher indices give an error sound.
 */
using System.Collections;
using UnityEngine;

namespace ZaldaLia
{
    [System.Serializable]
    public class StatusMenu_Replace
    {
        public static StatusMenu_Replace instance = null;

        int m_Index = 0;

        [Header("ハイライト")]
        [SerializeField] HighlightController m_Highlight = null;

        /// <summary>
        /// Only a starting value; Initialize replaces it with the grid passed in by
        /// StatusMenu_ActionSelect.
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
            // Input comes from the main grid's parent and slot objects; this menu keeps only its
            // own highlight.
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
                // The grid comes from StatusMenu_Main, so this position follows the main slot
                // order.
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
                m_Highlight.Erase();
                StatusMenuController.instance.StartCoroutine(StatusMenu_Main.instance.Initialize());
            }
        }

        public void OnDisable()
        {
            m_Highlight.Erase();
        }

        public IEnumerator Initialize(int index, UiGamePadController gamepad)
        {
            StatusMenuController.instance.ChangeState(StatusMenuController.State.遷移中);

            m_Index = index;
            m_Gamepad = gamepad;

            //ハイライトを消したい（自前で消すと時差が生じる）
            yield return null;

            TargetChangeObserver.Initialize(m_Index);

            m_Highlight.Move(StatusMenu_Main.instance.m_SelectTargets[m_Index].transform.position);
            
            OperationGuideManager.instance.Display(OperationGuide.ステータス画面_置換);
            TargetChangeObserver.Initialize(m_Index);

            StatusMenuController.instance.ChangeState(StatusMenuController.State.置換);
        }

        private void Event(int index)
        {
            // Any slot below m_AvailableItemSlotNum is accepted, including empty slots and the
            // source slot itself. Example: with 8 available, indices 0 to 7 pass and anything from
            // 8 up gets the error sound.
            if (index < GManager.instance.m_GameData.m_AvailableItemSlotNum)
            {
                m_Index = index;
                ItemSlotReplace.Replace(StatusMenu_Main.instance.m_Index, m_Index);

                // Both slots are redrawn from m_ItemsInPossession after Replace, the source slot
                // first.
                StatusMenuController.instance.m_ItemSlots[StatusMenu_Main.instance.m_Index].Update(true, GManager.instance.m_GameData.m_ItemsInPossession[StatusMenu_Main.instance.m_Index]);
                StatusMenuController.instance.m_ItemSlots[m_Index].Update(true, GManager.instance.m_GameData.m_ItemsInPossession[m_Index]);

                // The highlight is erased before StatusMenu_Main takes over and draws its own one
                // frame later.
                m_Highlight.Erase();
                StatusMenuController.instance.StartCoroutine(StatusMenu_Main.instance.Initialize());

                SoundManager.instance.PlaySE(SE.決定);
            }
            else
            {
                SoundManager.instance.PlaySE(SE.システムエラー);
            }
        }
    }
}
