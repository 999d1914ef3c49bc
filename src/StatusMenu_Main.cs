/*
 * Top level of the item screen: a 5×3 grid of item slots, where choosing a slot opens the action
 * menu. OnEnable collects the slot objects, resets the cursor to slot 0 and starts Initialize.
 * Initialize waits a frame, moves the highlight, clears the explanation text and the item model,
 * and sets the state メイン画面. Sub-menus reuse its public parent, targets, m_Index and m_Gamepad, and
 * they call Initialize to come back, so the cursor returns to the last slot.
 */
using System;
using System.Collections;
using TMPro;
using UnityEngine;

namespace ZaldaLia
{
    [Serializable]
    public class StatusMenu_Main
    {
        public static StatusMenu_Main instance = null;

        [Header("選択対象(アイテムスロット)の親オブジェクト")]
        public Transform m_SelectTargetsParent = null;

        /// <summary>
        /// Filled in OnEnable and cleared in OnDisable.
        /// </summary>
        [HideInInspector]
        public GameObject[] m_SelectTargets = null;

        /// <summary>
        /// Read by StatusMenu_ActionSelect, StatusMenu_CombineSelect and StatusMenu_Replace as the
        /// source slot.
        /// </summary>
        public int m_Index = 0;

        [Header("アイテム説明文表示用テキスト")]
        [SerializeField] TextMeshProUGUI m_Text = null;

        [Header("ハイライト")]
        [SerializeField] HighlightController m_Highlight = null;

        /// <summary>
        /// This same instance is handed to StatusMenu_Replace.Initialize, so movement there changes
        /// this object too.
        /// </summary>
        public UiGamePadController m_Gamepad = new UiGamePadController(columnNum: 5, rowNum: 3);

        public void Awake()
        {
            instance = this;
        }

        public void OnEnable()
        {
            m_SelectTargets = UiHelper_GetArrayFromParent.GetGameObjectArray(m_SelectTargetsParent);

            m_Index = 0;
            m_Gamepad = new UiGamePadController(columnNum: 5, rowNum: 3);

            StatusMenuController.instance.StartCoroutine(Initialize());
        }

        public void Update()
        {
            UiMouseAndKeyboardController.UiEvent(m_SelectTargetsParent, Event);

            if (TargetChangeObserver.CheckForMK(m_SelectTargets, out bool change, out int nextIndex, out bool erase))
            {
                if (change)
                {
                    // Unlike the sub-menus, hovering here also updates m_Index.
                    m_Index = nextIndex;

                    m_Highlight.Move(m_SelectTargets[nextIndex].transform.position);
                    SoundManager.instance.PlaySE(SE.選択);
                }

                if (erase)
                    m_Highlight.Erase();
            }

            if (m_Gamepad.UiEvent(Event, out nextIndex, out bool decision))
            {
                m_Index = nextIndex;
            }

            if (decision)
                return;

            // The highlight is moved to m_Index every frame this line is reached, not only when
            // the observer reports a change.
            m_Highlight.Move(m_SelectTargets[m_Index].transform.position);

            if (TargetChangeObserver.CheckForGamepad(m_Index, out change))
            {
                if (change)
                {
                    SoundManager.instance.PlaySE(SE.選択);
                }
            }

            // Either the status-menu button or cancel closes the whole status menu.
            if (InputManager.instance.m_InputAction.Game.OpenStatusMenu.WasPressedThisFrame() || InputManager.instance.m_InputAction.UI.CANCEL.WasPressedThisFrame())
            {
                StatusMenuController.instance.Close();
            }
        }

        public void OnDisable()
        {
            m_SelectTargets = null;
            // The text is cleared both directly and through ItemExplainer.Erase.
            m_Text.text = null;
            ItemExplainer.instance.Erase(m_Text);
        }

        public IEnumerator Initialize()
        {
            StatusMenuController.instance.ChangeState(StatusMenuController.State.遷移中);

            //ハイライトを消したい（自前で消すと時差が生じる）
            yield return null;

            // m_Index is not reset here, so returning from a sub-menu keeps the cursor on the slot
            // last used.
            TargetChangeObserver.Initialize(m_Index);

            m_Highlight.Move(m_SelectTargets[m_Index].transform.position);
            
            OperationGuideManager.instance.Display(OperationGuide.ステータス画面_メイン);

            ItemExplainer.instance.Erase(m_Text);
            ItemViewer.instance.ModelReset();

            m_Text.text = null;

            StatusMenuController.instance.ChangeState(StatusMenuController.State.メイン画面);
        }

        private void Event(int index)
        {
            // Empty slots (未登録) are ignored, and no sound is played.
            if (GManager.instance.m_GameData.m_ItemsInPossession[index].m_ItemName != ItemName.未登録)
            {
                m_Index = index;

                //アイテム表示
                ItemViewer.instance.SetModel(m_Index);

                //アイテム説明
                ItemExplainer.instance.Display(m_Text, GManager.instance.m_GameData.m_ItemsInPossession[index].m_ItemName, false);

                //アクション選択
                StatusMenuController.instance.StartCoroutine(StatusMenu_ActionSelect.instance.Open());

                SoundManager.instance.PlaySE(SE.決定);
            }
        }
    }
}
