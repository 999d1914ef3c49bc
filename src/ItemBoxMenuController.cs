/*
 * Runs the item box screen as a small state machine: the component's enabled flag opens and closes
 * it, and m_CurState picks which of four serialized helpers receives input each frame. Awake and
 * the other Unity callbacks are passed on to the helpers by hand, and the two slot selectors store
 * themselves in static instance fields that ItemBoxMenu_ChangeSelectMode reads. In the two grid
 * states the player moves between the storage grid and the possession grid. Choosing a filled slot
 * hands off to a quantity helper through its static instance. Cancel on either grid calls Close,
 * whose OnDisable resets the mode, the state and the helpers.
 */
using UnityEngine;
using UnityEngine.UI;
using TMPro;

namespace ZaldaLia
{
    /// <summary>
    /// Awake stores this component in the static instance, so the helpers below reach whichever
    /// controller woke last.
    /// </summary>
    public class ItemBoxMenuController : MonoBehaviour
    {
        public static ItemBoxMenuController instance;

        /// <summary>
        /// OnDisable sets 閉じた状態, in which Update forwards no input. Each other value routes Update
        /// to exactly one helper.
        /// </summary>
        public enum State
        {
            閉じた状態,
            保管スロット選択,
            取出数量選択,
            所持スロット選択,
            保管数量選択,
        }
        /// <summary>
        /// Public so ItemBoxMenu_ChangeSelectMode can skip redundant switches. Write it through
        /// ChangeState so the mode highlight follows.
        /// </summary>
        public State m_CurState;

        [Header("アイテムボックス画面")]
        [SerializeField] GameObject m_Menu = null;

        [Header("保管アイテムスロット選択")]
        [SerializeField] ItemBoxMenu_SelectFromStorageSlot m_StorageSlotSelect = null;

        [Header("所持アイテムスロット選択")]
        [SerializeField] ItemBoxMenu_SelectFromPossessionSlot m_PossessionSlotSelect = null;

        [Header("取出数量選択")]
        [SerializeField] ItemBoxMenu_TakeOutTradingVolume m_TakeOutVolume = null;

        [Header("保管数量選択")]
        [SerializeField] ItemBoxMenu_StorageTradingVolume m_StorageVolume = null;

        /// <summary>
        /// Marks which grid, storage or possession, is active. Each slot selector has its own
        /// highlight for its cursor.
        /// </summary>
        [Header("ハイライト(モード)")]
        [SerializeField] HighlightController m_Highlight = null;

        /// <summary>
        /// ChangeState uses index 0 for the storage side and index 1 for the possession side, so
        /// this needs at least two entries.
        /// </summary>
        [Header("ハイライト(モード)表示対象配列")]
        [SerializeField] GameObject[] m_HighlightTargetArray = null;

        /// <summary>
        /// Unity runs Awake before this component's first OnEnable, so the slot selectors' static
        /// instance fields are set before any Update or click handler reads them.
        /// </summary>
        private void Awake()
        {
            instance = this;
            if (m_Menu.activeSelf)
                m_Menu.SetActive(false);
            m_StorageSlotSelect.Awake();
            m_PossessionSlotSelect.Awake();
            m_TakeOutVolume.Awake();
            m_StorageVolume.Awake();
        }

        /// <summary>
        /// Runs each time Open sets enabled to true while the GameObject is active, and also at
        /// startup if the component starts enabled. It switches the global mode, starts on the
        /// storage grid and shows the menu. Each helper then resets, and the two slot selectors
        /// redraw from game data with their cursors on slot 0.
        /// </summary>
        private void OnEnable()
        {
            ModeManager.SetMode(ModeManager.Mode.アイテムボックス画面);

            ChangeState(State.保管スロット選択);

            m_Highlight.Move(m_HighlightTargetArray[0].transform.position);

            m_Menu.SetActive(true);

            m_StorageSlotSelect.OnEnable();
            m_PossessionSlotSelect.OnEnable();
            m_TakeOutVolume.OnEnable();
            m_StorageVolume.OnEnable();

            OperationGuideManager.instance.Display(OperationGuide.アイテムボックス画面_メイン);
        }

        /// <summary>
        /// Unity skips Update while the component is disabled, so input is only read while the menu
        /// is open.
        /// </summary>
        private void Update()
        {
            if (m_CurState == State.保管スロット選択)
            {
                // Runs before the grid's own Update. If this switches to the possession grid,
                // m_CurState changes now, but this branch was already chosen, so the storage grid
                // still handles the rest of this frame and the possession grid takes over next
                // frame.
                ItemBoxMenu_ChangeSelectMode.Update();
                m_StorageSlotSelect.Update();
            }
            else if (m_CurState == State.所持スロット選択)
            {
                ItemBoxMenu_ChangeSelectMode.Update();
                m_PossessionSlotSelect.Update();
            }
            else if (m_CurState == State.取出数量選択)
            {
                m_TakeOutVolume.Update();
            }
            else if (m_CurState == State.保管数量選択)
            {
                m_StorageVolume.Update();
            }
        }

        /// <summary>
        /// Close reaches here by setting enabled to false. Neither branch in ChangeState matches
        /// 閉じた状態, so the mode highlight stays where it was. The slot selectors drop their target
        /// arrays, which OnEnable rebuilds on the next Open.
        /// </summary>
        private void OnDisable()
        {
            ChangeState(State.閉じた状態);

            ModeManager.SetMode(ModeManager.Mode.ゲーム);

            m_Menu.SetActive(false);

            m_StorageSlotSelect.OnDisable();
            m_PossessionSlotSelect.OnDisable();
            m_TakeOutVolume.OnDisable();
            m_StorageVolume.OnDisable();
        }

        /// <summary>
        /// OnEnable does the real opening work. Unity calls it only when enabled actually changes,
        /// so calling Open while already open does nothing.
        /// </summary>
        public void Open()
        {
            enabled = true;
        }

        /// <summary>
        /// The slot selectors call this on cancel. Setting enabled to false triggers OnDisable.
        /// </summary>
        public void Close()
        {
            enabled = false;
        }

        /// <summary>
        /// Only the two grid states move the mode highlight. For the quantity states and 閉じた状態 it
        /// is left where it was.
        /// </summary>
        public void ChangeState(State state)
        {
            m_CurState = state;

            if(m_CurState == State.保管スロット選択)
                m_Highlight.Move(m_HighlightTargetArray[0].transform.position);
            else if(m_CurState == State.所持スロット選択)
                m_Highlight.Move(m_HighlightTargetArray[1].transform.position);
        }
    }

    /// <summary>
    /// Switches between the storage and possession grids. ItemBoxMenuController.Update calls it
    /// while either grid state is active.
    /// </summary>
    public static class ItemBoxMenu_ChangeSelectMode
    {
        public static void Update()
        {
            // With mouse and keyboard no click is needed: hovering the pointer over any slot of a
            // grid selects that grid, and this is checked every frame.
            if (InputManager.instance.m_CurInputMode == InputManager.InputMode.マウスとキーボード)
            {
                UiMouseAndKeyboardController.AutoUiEvent(ItemBoxMenu_SelectFromPossessionSlot.instance.m_PossessionParent, ChangeToPossession);
                UiMouseAndKeyboardController.AutoUiEvent(ItemBoxMenu_SelectFromStorageSlot.instance.m_StorageParent, ChangeToStorage);
            }
            else
            {
                // Every other input mode uses the gamepad slider buttons. Left picks storage and
                // right picks possession, and left wins if both are pressed in the same frame.
                if (InputManager.instance.m_InputAction.UI.SLIDERLEFT_GAMEPAD.WasPressedThisFrame())
                    ChangeToStorage();
                else if (InputManager.instance.m_InputAction.UI.SLIDERRIGHT_GAMEPAD.WasPressedThisFrame())
                    ChangeToPossession();
            }
        }

        /// <summary>
        /// The state check keeps ChangeState from running again on every frame the pointer rests on
        /// the grid that is already selected.
        /// </summary>
        private static void ChangeToPossession()
        {
            if (ItemBoxMenuController.instance.m_CurState != ItemBoxMenuController.State.所持スロット選択)
                ItemBoxMenuController.instance.ChangeState(ItemBoxMenuController.State.所持スロット選択);
        }

        private static void ChangeToStorage()
        {
            if (ItemBoxMenuController.instance.m_CurState != ItemBoxMenuController.State.保管スロット選択)
                ItemBoxMenuController.instance.ChangeState(ItemBoxMenuController.State.保管スロット選択);
        }
    }

    /// <summary>
    /// Cursor over the possession slots. The 5 by 3 gamepad grid gives indices 0 to 14 in row-major
    /// order, and these index the children of m_PossessionParent, so the parent needs at least that
    /// many children.
    /// </summary>
    [System.Serializable]
    public class ItemBoxMenu_SelectFromPossessionSlot
    {
        public static ItemBoxMenu_SelectFromPossessionSlot instance;

        [Header("所持スロットの親オブジェクト")]
        public Transform m_PossessionParent = null;

        /// <summary>
        /// 5 rows of 3 columns. For example, row 2, column 1 is index 2 * 3 + 1 = 7.
        /// </summary>
        UiGamePadController m_Gamepad = new UiGamePadController(5, 3);

        /// <summary>
        /// Rebuilt from m_PossessionParent's children on each OnEnable and set to null on
        /// OnDisable.
        /// </summary>
        public GameObject[] m_PossessionSelectTargets;

        /// <summary>
        /// Slot chosen last, by either a click or the gamepad cursor.
        /// </summary>
        [HideInInspector] public int m_Index;

        [Header("ハイライト")]
        [SerializeField] HighlightController m_Highlight = null;

        public void Awake()
        {
            instance = this;
        }

        public void OnEnable()
        {
            m_PossessionSelectTargets = UiHelper_GetArrayFromParent.GetGameObjectArray(m_PossessionParent);

            Display();

            m_Index = 0;

            // A fresh controller puts its cursor back at row 0, column 0, which is index 0 and
            // matches m_Index, so gamepad movement starts from the highlighted slot.
            m_Gamepad = new UiGamePadController(5, 3);

            m_Highlight.Move(m_PossessionSelectTargets[m_Index].transform.position);

            TargetChangeObserver.Initialize(m_Index);
        }

        /// <summary>
        /// Handles input in this order: mouse clicks, then pointer highlight changes, then gamepad
        /// movement and decision, then cancel. In mouse mode the gamepad UiEvent returns false, so
        /// m_Index keeps the value set by the last click.
        /// </summary>
        public void Update()
        {
            UiMouseAndKeyboardController.UiEvent(m_PossessionParent, Event);

            if (TargetChangeObserver.CheckForMK(m_PossessionSelectTargets, out bool changed, out int changedIndex, out bool isOff))
            {
                if (changed)
                {
                    m_Highlight.Move(m_PossessionSelectTargets[changedIndex].transform.position);
                    SoundManager.instance.PlaySE(SE.選択);
                }
                if (isOff)
                {
                    m_Highlight.Erase();
                }
            }

            // In every non-mouse frame UiEvent returns true even without a press, so m_Index
            // always tracks the gamepad cursor there.
            if (m_Gamepad.UiEvent(Event, out int index, out bool decision))
                m_Index = index;
            // After a decision, Event has already run and, on a filled slot, opened the quantity
            // helper. Returning here skips the highlight update and the cancel check for this
            // frame.
            if (decision)
                return;
            if (TargetChangeObserver.CheckForGamepad(m_Index, out changed))
            {
                if (changed)
                {
                    m_Highlight.Move(m_PossessionSelectTargets[m_Index].transform.position);
                    SoundManager.instance.PlaySE(SE.選択);
                }
            }

            // Cancel closes the whole item box through the controller, not just this grid.
            if (InputManager.instance.m_InputAction.UI.CANCEL.WasPressedThisFrame())
                ItemBoxMenuController.instance.Close();
        }

        public void OnDisable()
        {
            m_PossessionSelectTargets = null;
        }

        /// <summary>
        /// Redraws slots by position: child i shows m_ItemsInPossession[i], so that list needs at
        /// least as many entries as the parent has children. Each slot child must hold the
        /// protector mark, shortcut icon, count text and durability slider as its children 0 to 3.
        /// </summary>
        public void Display()
        {
            for (int i = 0; i < m_PossessionParent.childCount; i++)
            {
                Transform child = m_PossessionParent.GetChild(i);
                Image mainImage = child.GetComponent<Image>();
                Image protectorImage = child.GetChild(0).GetComponent<Image>();
                Image shortcutImage = child.GetChild(1).GetComponent<Image>();
                TextMeshProUGUI text = child.GetChild(2).GetComponent<TextMeshProUGUI>();
                Slider durability = child.GetChild(3).GetComponent<Slider>();

                ItemVariableData data = GManager.instance.m_GameData.m_ItemsInPossession[i];
                if (data.m_ItemName != ItemName.未登録)
                {
                    // The item name's numeric value is the index into m_ItemIcons.
                    mainImage.sprite = SpriteContainer.instance.m_ItemIcons[(int)GManager.instance.m_GameData.m_ItemsInPossession[i].m_ItemName];
                    mainImage.color = Color.white;
                    // The protector mark is shown for the entry that matches the current weapon or
                    // either current protector.
                    if (GManager.instance.m_GameData.m_ItemsInPossession[i] == GManager.instance.m_GameData.m_CurWeapon ||
                        GManager.instance.m_GameData.m_ItemsInPossession[i] == GManager.instance.m_GameData.m_CurProtector1 ||
                        GManager.instance.m_GameData.m_ItemsInPossession[i] == GManager.instance.m_GameData.m_CurProtector2)
                        protectorImage.enabled = true;
                    else
                        protectorImage.enabled = false;
                    // The first shortcut key j that holds this item selects icon j. The image is
                    // cleared only after the last key is checked without a match. For example,
                    // with the item on key 2, icon 2 is shown and the loop stops there.
                    for (int j = 0; j < GManager.instance.m_GameData.m_ShortcutKey.Length; j++)
                    {
                        if (GManager.instance.m_GameData.m_ItemsInPossession[i] == GManager.instance.m_GameData.m_ShortcutKey[j])
                        {
                            shortcutImage.sprite = SpriteContainer.instance.m_ShortcutIcons[j];
                            shortcutImage.enabled = true;
                            break;
                        }
                        if (j == GManager.instance.m_GameData.m_ShortcutKey.Length - 1)
                        {
                            shortcutImage.sprite = null;
                            shortcutImage.enabled = false;
                        }
                    }
                    text.text = $"{data.m_Number}";
                    ItemType type = ItemInformation.GetItemType(data.m_ItemName);
                    // Melee weapons and armor show durability. These entries must be
                    // ConsumableItemVariableData, or the cast throws InvalidCastException. Every
                    // other item sets the slider to 0.
                    if (type == ItemType.武器 &&
                        ItemInformation.GetWeaponType(data.m_ItemName) == WeaponType.近接)
                    {
                        ConsumableItemVariableData consumableData = (ConsumableItemVariableData)data;
                        durability.value = consumableData.m_DurabilityValue;
                    }
                    else if (type == ItemType.防具)
                    {
                        ConsumableItemVariableData consumableData = (ConsumableItemVariableData)data;
                        durability.value = consumableData.m_DurabilityValue;
                    }
                    else
                        durability.value = 0.0f;
                }
                else
                {
                    // An empty slot gets the empty sprite tinted black and no count, marks or
                    // durability.
                    mainImage.sprite = SpriteContainer.instance.m_Empty;
                    mainImage.color = Color.black;
                    protectorImage.enabled = false;
                    shortcutImage.sprite = null;
                    shortcutImage.enabled = false;
                    text.text = null;
                    durability.value = 0.0f;
                }
            }
        }

        /// <summary>
        /// Called for a mouse click or a gamepad decision on slot index. Empty slots are ignored
        /// without a sound; a filled slot opens ItemBoxMenu_StorageTradingVolume.
        /// </summary>
        private void Event(int index)
        {
            if (GManager.instance.m_GameData.m_ItemsInPossession[index].m_ItemName == ItemName.未登録)
                return;

            SoundManager.instance.PlaySE(SE.選択);
            m_Index = index;

            ItemBoxMenu_StorageTradingVolume.instance.Open();
        }
    }

    /// <summary>
    /// Works like the possession selector, over a 10 by 5 grid (indices 0 to 49) of m_StorageParent
    /// children backed by m_ItemsInStorage. A scrollbar follows the gamepad row.
    /// </summary>
    [System.Serializable]
    public class ItemBoxMenu_SelectFromStorageSlot
    {
        public static ItemBoxMenu_SelectFromStorageSlot instance;

        [Header("保管スロットの親オブジェクト")]
        public Transform m_StorageParent = null;
        [Header("スクロールバー")]
        [SerializeField] Scrollbar m_Scrollbar = null;

        /// <summary>
        /// 10 rows of 5 columns. For example, row 3, column 4 is 3 * 5 + 4 = 19.
        /// </summary>
        UiGamePadController m_Gamepad = new UiGamePadController(10, 5);

        [HideInInspector] public GameObject[] m_StorageSelectTargets;

        [HideInInspector] public int m_Index;

        [Header("ハイライト")]
        [SerializeField] HighlightController m_Highlight = null;

        public void Awake()
        {
            instance = this;
        }

        public void OnEnable()
        {
            m_StorageSelectTargets = UiHelper_GetArrayFromParent.GetGameObjectArray(m_StorageParent);

            Display();

            m_Index = 0;

            m_Gamepad = new UiGamePadController(10, 5);

            // 1.0 is also the value the gamepad handler gives row 0 (1 - 0/9), so the view matches
            // the reset cursor.
            m_Scrollbar.value = 1.0f;

            m_Highlight.Move(m_StorageSelectTargets[m_Index].transform.position);

            TargetChangeObserver.Initialize(m_Index);
        }

        public void Update()
        {
            UiMouseAndKeyboardController.UiEvent(m_StorageParent, Event);

            if (TargetChangeObserver.CheckForMK(m_StorageSelectTargets, out bool changed, out int changedIndex, out bool isOff))
            {
                if (changed)
                {
                    m_Highlight.Move(m_StorageSelectTargets[changedIndex].transform.position);
                    SoundManager.instance.PlaySE(SE.選択);
                }
                if(isOff)
                {
                    m_Highlight.Erase();
                }
            }

            if (m_Gamepad.UiEvent(Event, out int index, out bool decision))
                m_Index = index;
            if (decision)
                return;
            // In gamepad mode this sets the scrollbar from the cursor row on every frame. Row 0
            // gives 1.0, row 9 gives 0.0, and row 3 gives 1 - 3/9 ≈ 0.667.
            m_Gamepad.VerticalScrollHandler(m_Scrollbar);
            if (TargetChangeObserver.CheckForGamepad(m_Index, out changed))
            {
                if (changed)
                {
                    m_Highlight.Move(m_StorageSelectTargets[m_Index].transform.position);
                    SoundManager.instance.PlaySE(SE.選択);
                }
            }

            if (InputManager.instance.m_InputAction.UI.CANCEL.WasPressedThisFrame())
                ItemBoxMenuController.instance.Close();
        }

        public void OnDisable()
        {
            m_StorageSelectTargets = null;
        }

        /// <summary>
        /// Same as the possession Display, except storage slots have only count text (child 0) and
        /// a durability slider (child 1), with no protector or shortcut marks.
        /// </summary>
        public void Display()
        {
            for (int i = 0; i < m_StorageParent.childCount; i++)
            {
                Transform child = m_StorageParent.GetChild(i);
                Image mainImage = child.GetComponent<Image>();
                TextMeshProUGUI text = child.GetChild(0).GetComponent<TextMeshProUGUI>();
                Slider durability = child.GetChild(1).GetComponent<Slider>();
                ItemVariableData data = GManager.instance.m_GameData.m_ItemsInStorage[i];
                if (data.m_ItemName != ItemName.未登録)
                {
                    mainImage.sprite = SpriteContainer.instance.m_ItemIcons[(int)GManager.instance.m_GameData.m_ItemsInStorage[i].m_ItemName];
                    mainImage.color = Color.white;
                    text.text = $"{data.m_Number}";
                    ItemType type = ItemInformation.GetItemType(data.m_ItemName);
                    if (type == ItemType.武器 &&
                        ItemInformation.GetWeaponType(data.m_ItemName) == WeaponType.近接)
                    {
                        ConsumableItemVariableData consumableData = (ConsumableItemVariableData)data;
                        durability.value = consumableData.m_DurabilityValue;
                    }
                    else if (type == ItemType.防具)
                    {
                        ConsumableItemVariableData consumableData = (ConsumableItemVariableData)data;
                        durability.value = consumableData.m_DurabilityValue;
                    }
                    else
                        durability.value = 0.0f;
                }
                else
                {
                    mainImage.sprite = SpriteContainer.instance.m_Empty;
                    mainImage.color = Color.black;
                    text.text = null;
                    durability.value = 0.0f;
                }
            }
        }

        /// <summary>
        /// A filled storage slot opens ItemBoxMenu_TakeOutTradingVolume; an empty one is ignored.
        /// </summary>
        private void Event(int index)
        {
            if (GManager.instance.m_GameData.m_ItemsInStorage[index].m_ItemName == ItemName.未登録)
                return;
            
            SoundManager.instance.PlaySE(SE.選択);
            m_Index = index;

            ItemBoxMenu_TakeOutTradingVolume.instance.Open();
        }
    }
}
