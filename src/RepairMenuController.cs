/*
 * Runs the repair screen: when enabled, it switches the game mode, builds the list of owned
 * consumable items and drives two panels, RepairMenu_Select and RepairMenu_Confirm. Both panels
 * are plain serializable classes, so this component forwards their lifecycle calls. m_CurState
 * decides which panel's Update runs each frame, and the panels change it through ChangeState.
 * Disabling the component tears everything down and reopens the shop selection menu.
 */
using System.Collections.Generic;
using TMPro;
using UnityEngine;

namespace ZaldaLia
{
    public class RepairMenuController : MonoBehaviour
    {
        public enum State
        {
            閉じた状態,
            修理対象選択,
            確認,
        }

        public static RepairMenuController instance;

        [Header("現在の状態")]
        [SerializeField]
        private State m_CurState;

        [Header("修理メニューのメイン画面")]
        [SerializeField]
        private GameObject m_Menu;

        /// <summary>
        /// Rebuilt by CreateList on each enable and set to null on disable; both panels index into
        /// it by position.
        /// </summary>
        [HideInInspector]
        public List<ConsumableItemVariableData> m_RepairTargetList;

        [Header("修理対象選択")]
        [SerializeField]
        private RepairMenu_Select m_Select;

        [Header("確認")]
        [SerializeField]
        private RepairMenu_Confirm m_Confirm;

        [Header("所持金表示用テキスト")]
        public TextMeshProUGUI m_MoneyText;

        /// <summary>
        /// Scales repair costs. Setting has to run before the menu is enabled, or the slot cost
        /// texts built on enable will not use it.
        /// </summary>
        private float m_Multiplier = 1f;

        private void Awake()
        {
            instance = this;
            m_Select.Awake();
            m_Confirm.Awake();
        }
        /// <summary>
        /// CreateList must run before m_Select.OnEnable, which sizes its slots and gamepad
        /// controller from the list.
        /// </summary>
        private void OnEnable()
        {
            ModeManager.SetMode(ModeManager.Mode.修理画面);
            ChangeState(State.修理対象選択);
            m_Menu.SetActive(true);
            CreateList();
            m_Select.OnEnable();
            m_Confirm.OnEnable();
            MoneyDisplay.Display(m_MoneyText);
        }

        /// <summary>
        /// Any state other than 修理対象選択 runs the confirm panel. 閉じた状態 is only set on disable, when
        /// Update no longer runs.
        /// </summary>
        private void Update()
        {
            if (m_CurState == State.修理対象選択)
            {
                m_Select.Update();
            }
            else
            {
                m_Confirm.Update();
            }
        }

        private void OnDisable()
        {
            m_Menu.SetActive(false);
            m_RepairTargetList = null;
            m_Select.OnDisable();
            m_Confirm.OnDisable();
            ChangeState(State.閉じた状態);
            ShopSelectMenuController.instance.Open();
        }

        /// <summary>
        /// Setting enabled is what makes Unity call OnEnable and OnDisable.
        /// </summary>
        public void Open()
        {
            enabled = true;
        }

        public void Close()
        {
            enabled = false;
        }

        /// <summary>
        /// Entries accepted by CheckConsumableItem are cast to ConsumableItemVariableData, so each
        /// must be that type or the cast throws.
        /// </summary>
        private void CreateList()
        {
            m_RepairTargetList = new();
            for (int i = 0; i < GManager.instance.m_GameData.m_ItemsInPossession.Length; i++)
            {
                if (ItemInformation.CheckConsumableItem(GManager.instance.m_GameData.m_ItemsInPossession[i].m_ItemName))
                {
                    m_RepairTargetList.Add((ConsumableItemVariableData)GManager.instance.m_GameData.m_ItemsInPossession[i]);
                }
            }
        }

        /// <summary>
        /// Truncates the scaled cost: a base of 75 with multiplier 1.5 gives 112.5, returned as
        /// 112.
        /// </summary>
        public int GetRepairCost(ItemName itemName)
        {
            return (int)(ItemInformation.GetRepairCost(itemName) * m_Multiplier);
        }

        public void Setting(float multiplier)
        {
            m_Multiplier = multiplier;
        }

        public void ChangeState(State state)
        {
            m_CurState = state;
        }
    }
}
