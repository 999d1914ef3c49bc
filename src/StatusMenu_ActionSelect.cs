/*
 * Shows the action sub-menu for the item selected in StatusMenu_Main and carries out the chosen
 * action. Open narrows the eight entries through StatusMenuSelectTargetSetting.GetActiveList,
 * hides the others and builds a one-row gamepad grid with one column per visible entry. Because of
 * that grid, gamepad positions must be translated back to child indices through m_ActiveList,
 * while other input modes deliver child indices directly. Update feeds both input paths into
 * Event, moves the highlight and handles cancel. Event performs the chosen action, hands control
 * to the next menu and then closes this one.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using TMPro;
using UnityEngine;

namespace ZaldaLia
{
    [Serializable]
    public class StatusMenu_ActionSelect
    {
        /// <summary>
        /// Set in Awake; StatusMenu_Main.Event reaches Open through this field.
        /// </summary>
        public static StatusMenu_ActionSelect instance = null;

        [Header("アクション選択画面")]
        [SerializeField] GameObject m_Menu = null;

        [Header("選択対象(アクション項目)の親オブジェクト")]
        [SerializeField] Transform m_SelectTargetsParent = null;

        /// <summary>
        /// Filled from the children of m_SelectTargetsParent in OnEnable and cleared in OnDisable.
        /// It is indexed by child position, which is the same numbering as Item.
        /// </summary>
        GameObject[] m_SelectTargets = null;

        /// <summary>
        /// Holds a child index (an Item value), not a gamepad column; Update converts the column
        /// through m_ActiveList before storing it.
        /// </summary>
        int m_Index = 0;

        [Header("ハイライト")]
        [SerializeField] HighlightController m_Highlight = null;

        /// <summary>
        /// The eight-column grid is only a starting value; Open replaces it with one column per
        /// entry in m_ActiveList.
        /// </summary>
        private UiGamePadController m_GamePad = new UiGamePadController(columnNum: 8, rowNum: 1);
        private List<int> m_ActiveList = new List<int>();

        /// <summary>
        /// Event compares the index with these values as ints. They must therefore keep the child
        /// order under m_SelectTargetsParent and match SelectTarget in
        /// StatusMenuSelectTargetSetting.
        /// </summary>
        enum Item
        {
            使用 = 0,
            装備 = 1,
            装備解除 = 2,
            調べる = 3,
            合成 = 4,
            置換 = 5,
            ショートカット登録 = 6,
            キャンセル = 7
        }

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

            if (m_GamePad.UiEvent(Event, out nextIndex, out bool disableGamepad))
            {
                // The gamepad reports a column among the visible entries only. Example: for a 武器
                // that is not equipped, m_ActiveList is {1, 3, 5, 6, 7}, so column 2 becomes
                // m_Index 5 (置換).
                m_Index = m_ActiveList[nextIndex];
            }

            // When this out flag is true, the gamepad highlight update and the cancel check are
            // both skipped for this frame.
            if (disableGamepad)
                return;

            if (TargetChangeObserver.CheckForGamepad(m_Index, out change))
            {
                if (change)
                {
                    m_Highlight.Move(m_SelectTargets[m_Index].transform.position);
                    SoundManager.instance.PlaySE(SE.選択);
                }
            }

            // Cancel closes this sub-menu and restarts StatusMenu_Main.Initialize, which keeps its
            // m_Index. No sound is played here, unlike the キャンセル entry in Event.
            if (InputManager.instance.m_InputAction.UI.CANCEL.WasPressedThisFrame())
            {
                StatusMenuController.instance.StartCoroutine(SubMenuController.Close(m_Menu));
                StatusMenuController.instance.StartCoroutine(StatusMenu_Main.instance.Initialize());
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
            // The state stays 遷移中 until the end of Open, one frame later, when it becomes アクション選択.
            StatusMenuController.instance.ChangeState(StatusMenuController.State.遷移中);
            StatusMenuController.instance.StartCoroutine(SubMenuController.Open(m_Menu));

            // The item is taken from StatusMenu_Main.m_Index, so that index has to point at the
            // chosen slot before Open runs.
            m_ActiveList = StatusMenuSelectTargetSetting.GetActiveList(GManager.instance.m_GameData.m_ItemsInPossession[StatusMenu_Main.instance.m_Index]);
            StatusMenuSelectTargetSetting.Activate(m_SelectTargetsParent, m_ActiveList);

            // The first visible entry is preselected. Example: 弾薬 gives the list {3, 4, 5, 7}, so
            // the cursor starts on 3 (調べる) and the grid has four columns.
            m_Index = m_ActiveList[0];
            m_GamePad = new UiGamePadController(columnNum: m_ActiveList.Count, rowNum: 1);

            // The highlight and the observer are set up only after one frame has passed.
            yield return null;

            TargetChangeObserver.Initialize(m_Index);
            m_Highlight.Move(m_SelectTargets[m_Index].transform.position);

            OperationGuideManager.instance.Display(OperationGuide.ステータス画面_アクション選択);
            TargetChangeObserver.Initialize(m_Index);

            StatusMenuController.instance.ChangeState(StatusMenuController.State.アクション選択);
        }

        private void Close()
        {
            StatusMenuController.instance.StartCoroutine(SubMenuController.Close(m_Menu));
        }

        private void Event(int index)
        {
            if (InputManager.instance.m_CurInputMode == InputManager.InputMode.ゲームパッド)
            {
                // Maps the gamepad column back to a child index so the Item comparisons below
                // work.
                index = m_ActiveList[index];
            }

            // targIndex indexes both m_ItemSlots and m_ItemsInPossession, so the two share slot
            // numbering.
            int targIndex = StatusMenu_Main.instance.m_Index;
            ItemSlot slot = StatusMenuController.instance.m_ItemSlots[targIndex];

            if (index == (int)Item.使用) //使用
            {
                SoundManager.instance.PlaySE(SE.決定);
                StatusMenuController.instance.StartCoroutine(StatusMenu_UseConfirm.instance.Open());
                Close();

                return;
            }

            if (index == (int)Item.装備) //装備
            {
                SoundManager.instance.PlaySE(SE.決定);

                ItemType type = ItemInformation.GetItemType(GManager.instance.m_GameData.m_ItemsInPossession[targIndex].m_ItemName);
                
                // Only 武器, 防具 and ガスマスク change equipment; any other type goes straight to the
                // refresh below.
                if (type == ItemType.武器)
                {
                    GManager.instance.m_GameData.m_CurWeapon = GManager.instance.m_GameData.m_ItemsInPossession[targIndex];
                    // m_CurWeapon is assigned before InitialEquip is called.
                    PlayerWeaponManager.instance.InitialEquip();
                }
                else if (type == ItemType.防具)
                {
                    GManager.instance.m_GameData.m_CurProtector1 = GManager.instance.m_GameData.m_ItemsInPossession[targIndex];
                }
                else if (type == ItemType.ガスマスク)
                {
                    GManager.instance.m_GameData.m_CurProtector2 = GManager.instance.m_GameData.m_ItemsInPossession[targIndex];
                }

                // Every icon is refreshed before this slot is redrawn, and
                // StatusMenu_Main.Initialize then returns control to the item grid.
                StatusMenuController.instance.AllItemIconsDisplayUpdate();
                slot.Update(true, GManager.instance.m_GameData.m_ItemsInPossession[targIndex]);
                StatusMenuController.instance.StartCoroutine(StatusMenu_Main.instance.Initialize());

                Close();
                return;
            }

            if (index == (int)Item.装備解除) //解除
            {
                SoundManager.instance.PlaySE(SE.決定);

                ItemType type = ItemInformation.GetItemType(GManager.instance.m_GameData.m_ItemsInPossession[targIndex].m_ItemName);

                if (type == ItemType.武器)
                {
                    // For a weapon, the hold is released before Unequip, and m_CurWeapon is not
                    // written here. Protectors are cleared by setting their field to null.
                    PlayerWeaponManager.instance.ForcedReleaseHold();
                    PlayerWeaponManager.instance.Unequip();
                }
                else if (type == ItemType.防具)
                {
                    GManager.instance.m_GameData.m_CurProtector1 = null;
                }
                else if (type == ItemType.ガスマスク)
                {
                    GManager.instance.m_GameData.m_CurProtector2 = null;
                }

                // Unlike equipping, only this slot is redrawn; AllItemIconsDisplayUpdate is not
                // called.
                slot.Update(true, GManager.instance.m_GameData.m_ItemsInPossession[targIndex]);
                StatusMenuController.instance.StartCoroutine(StatusMenu_Main.instance.Initialize());

                Close();
                return;
            }

            if (index == (int)Item.調べる) //調べる
            {
                SoundManager.instance.PlaySE(SE.決定);
                // The item viewer takes over through a state change alone; no coroutine is
                // started.
                StatusMenuController.instance.ChangeState(StatusMenuController.State.アイテムビューアー);

                Close();

                OperationGuideManager.instance.Display(OperationGuide.ステータス画面_アイテムビューアー);
                return;
            }

            if (index == (int)Item.合成) //合成
            {
                SoundManager.instance.PlaySE(SE.決定);
                StatusMenuController.instance.StartCoroutine(StatusMenu_CombineSelect.instance.Initialize());

                Close();

                return;
            }

            if (index == (int)Item.置換) //置換
            {
                SoundManager.instance.PlaySE(SE.決定);
                // StatusMenu_Replace receives the source slot and StatusMenu_Main's
                // UiGamePadController, so its cursor starts on the source slot.
                StatusMenuController.instance.StartCoroutine(StatusMenu_Replace.instance.Initialize(StatusMenu_Main.instance.m_Index, StatusMenu_Main.instance.m_Gamepad));

                Close();
                return;
            }

            if (index == (int)Item.ショートカット登録) //ショートカット登録
            {
                SoundManager.instance.PlaySE(SE.決定);

                // Initialize is called directly here, whereas the other follow-up menus are
                // started as coroutines.
                StatusMenu_ShortcutRegistration.instance.Initialize();
                Close();
                return;
            }

            if (index == (int)Item.キャンセル) //キャンセル
            {
                SoundManager.instance.PlaySE(SE.キャンセル);

                // Returns to the item grid with the selection still on the same slot.
                StatusMenuController.instance.StartCoroutine(StatusMenu_Main.instance.Initialize());
                Close();

                return;
            }
        }
    }
}
