/*
 * List panel of the repair screen. Each slot under m_DataParent shows an owned consumable's icon,
 * durability slider and repair cost, or a disabled look when its position is past the end of the
 * controller's list. Selection comes from mouse and keyboard through the change observer and from
 * a gamepad controller sized to the list, and is kept in m_Index, which RepairMenu_Confirm reads.
 * Picking an affordable item below full durability opens the confirm dialog, while the cancel
 * input closes the whole repair menu. SliderUpdate animates a slot after a repair.
 */
using System.Collections;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

namespace ZaldaLia
{
    [System.Serializable]
    public class RepairMenu_Select
    {
        public static RepairMenu_Select instance;

        [Header("アイテムデータ親オブジェクト")]
        [SerializeField]
        private Transform m_DataParent;

        [Header("選択対象の親オブジェクト")]
        [SerializeField]
        private Transform m_SelectTargetParent;
        private GameObject[] m_SelectTargets;

        /// <summary>
        /// Position of the chosen item in the controller's list; it is public because the confirm
        /// dialog indexes the list with it.
        /// </summary>
        [HideInInspector]
        public int m_Index;
        private UiGamePadController m_Gamepad;

        [Header("スクロールバー")]
        [SerializeField]
        private Scrollbar m_Scrollbar;

        [Header("ハイライト")]
        [SerializeField]
        private HighlightController m_Highlight;

        public void Awake()
        {
            instance = this;
        }

        public void OnEnable()
        {
            m_SelectTargets = UiHelper_GetArrayFromParent.GetGameObjectArray(m_SelectTargetParent);
            RepairTargetSlotsInit();
            RaycastTargetInit();
            // Built after the controller's CreateList, so the gamepad range matches the number of
            // owned consumables.
            m_Gamepad = new UiGamePadController(RepairMenuController.instance.m_RepairTargetList.Count, 1);
            // Resets the scroll position on every opening.
            m_Scrollbar.value = 1f;
            Initialize();
            TargetChangeObserver.Initialize(m_Index);
        }

        public void Update()
        {
            UiMouseAndKeyboardController.UiEvent(m_SelectTargetParent, Event);
            if (TargetChangeObserver.CheckForMK(m_SelectTargets, out bool isSound, out int index, out bool highlightErase))
            {
                if (isSound)
                {
                    m_Highlight.Move(m_SelectTargets[index].transform.position);
                    SoundManager.instance.PlaySE(SE.選択);
                }
                if (highlightErase)
                {
                    m_Highlight.Erase();
                }
            }

            // 所持品がない場合はゲームパッド関連の処理をスキップ
            if (RepairMenuController.instance.m_RepairTargetList.Count != 0)
            {
                // Only a true return from UiEvent updates m_Index, so a frame without a gamepad
                // move keeps the current selection; a decision ends the frame before the cancel
                // check.
                if (m_Gamepad.UiEvent(Event, out index, out bool decision))
                {
                    m_Index = index;
                }
                if (decision)
                {
                    return;
                }
                m_Gamepad.VerticalScrollHandler(m_Scrollbar, m_SelectTargetParent.childCount);
                if (TargetChangeObserver.CheckForGamepad(m_Index, out bool isSound2))
                {
                    if (isSound2)
                    {
                        m_Highlight.Move(m_SelectTargets[m_Index].transform.position);
                        SoundManager.instance.PlaySE(SE.選択);
                    }
                }
            }

            // Cancel here leaves the whole repair menu: the controller's Close disables it, and
            // its OnDisable reopens the shop selection menu.
            if (InputManager.instance.m_InputAction.UI.CANCEL.WasPressedThisFrame())
            {
                RepairMenuController.instance.Close();
            }
        }

        public void OnDisable()
        {
            m_SelectTargets = null;
            m_Index = 0;
            m_Highlight.Erase();
        }

        /// <summary>
        /// Called on enable and again when the confirm dialog closes; with an empty list there is
        /// no target to point at, so the highlight is hidden.
        /// </summary>
        public void Initialize()
        {
            if (RepairMenuController.instance.m_RepairTargetList.Count == 0)
            {
                m_Highlight.Erase();
            }
            else
            {
                m_Highlight.Move(m_SelectTargets[m_Index].transform.position);
            }
            OperationGuideManager.instance.Display(OperationGuide.修理画面_メイン);
        }

        /// <summary>
        /// Each slot needs an Image, a Slider and a TextMeshProUGUI as its first three children, in
        /// that order. Slot i shows list entry i, so with 3 items and 6 slots, slots 3–5 get the
        /// disabled sprite, an empty slider and a placeholder cost.
        /// </summary>
        private void RepairTargetSlotsInit()
        {
            for (int i = 0; i < m_DataParent.childCount; i++)
            {
                var target = m_DataParent.GetChild(i);
                var icon = target.GetChild(0).GetComponent<Image>();
                var slider = target.GetChild(1).GetComponent<Slider>();
                var cost = target.GetChild(2).GetComponent<TextMeshProUGUI>();

                // 所持品がある場合
                if (i < RepairMenuController.instance.m_RepairTargetList.Count)
                {
                    // The icon array is indexed by the ItemName's numeric value.
                    icon.sprite = SpriteContainer.instance.m_ItemIcons[(int)RepairMenuController.instance.m_RepairTargetList[i].m_ItemName];
                    slider.maxValue = ItemInformation.GetConsumableItemParameter(RepairMenuController.instance.m_RepairTargetList[i].m_ItemName, ItemInformation.MeleeParameterName.最大耐久値);
                    slider.value = RepairMenuController.instance.m_RepairTargetList[i].m_DurabilityValue;
                    cost.text = string.Format("Cost : {0} Karma", RepairMenuController.instance.GetRepairCost(RepairMenuController.instance.m_RepairTargetList[i].m_ItemName));
                }
                // 所持品がない場合
                else
                {
                    icon.sprite = SpriteContainer.instance.m_Disable;
                    slider.value = 0;
                    cost.text = "Cost : --- Karma";
                }
            }
        }
        /// <summary>
        /// Only slots that hold an item receive pointer raycasts, so the mouse cannot pick an empty
        /// slot; this relies on the select targets and data slots sharing the same order.
        /// </summary>
        private void RaycastTargetInit()
        {
            for (int i = 0; i < m_SelectTargets.Length; i++)
            {
                var image = m_SelectTargets[i].GetComponent<Image>();

                // 所持品がある場合
                if (i < RepairMenuController.instance.m_RepairTargetList.Count)
                {
                    image.raycastTarget = true;
                }
                // 所持品がない場合
                else
                {
                    image.raycastTarget = false;
                }
            }
        }

        /// <summary>
        /// Rejects an item already at or above its maximum durability, then one the player cannot
        /// afford, and only then stores the index and opens the dialog.
        /// </summary>
        private void Event(int index)
        {
            if (RepairMenuController.instance.m_RepairTargetList[index].m_DurabilityValue >= ItemInformation.GetConsumableItemParameter(RepairMenuController.instance.m_RepairTargetList[index].m_ItemName, ItemInformation.MeleeParameterName.最大耐久値)) // 既に値が最大
            {
                SoundManager.instance.PlaySE(SE.システムエラー);
                GameMessageManager.instance.Display(GameMessage.耐久値最大, true);
                return;
            }
            if (RepairMenuController.instance.GetRepairCost(RepairMenuController.instance.m_RepairTargetList[index].m_ItemName) > GManager.instance.m_GameData.m_Money) // 所持金が不足
            {
                SoundManager.instance.PlaySE(SE.システムエラー);
                GameMessageManager.instance.Display(GameMessage.所持金不足, true);
                return;
            }
            m_Index = index;
            RepairMenu_Confirm.instance.Open();
            SoundManager.instance.PlaySE(SE.決定);
        }

        /// <summary>
        /// t advances by unscaled time, so the animation lasts about one real second even when
        /// Time.timeScale is 0. Mathf.Lerp clamps t, so the last frame lands exactly on the goal;
        /// going from 40 to 100, t = 0.5 gives 70.
        /// </summary>
        public IEnumerator SliderUpdate()
        {
            var slider = m_DataParent.GetChild(m_Index).GetChild(1).GetComponent<Slider>();
            var start = RepairMenuController.instance.m_RepairTargetList[m_Index].m_DurabilityValue;
            var goal = ItemInformation.GetConsumableItemParameter(RepairMenuController.instance.m_RepairTargetList[m_Index].m_ItemName, ItemInformation.MeleeParameterName.最大耐久値);
            float t = 0;
            while (t < 1f)
            {
                t += Time.unscaledDeltaTime;
                slider.value = Mathf.Lerp(start, goal, t);
                yield return null;
            }
            yield return null;
        }
    }
}
