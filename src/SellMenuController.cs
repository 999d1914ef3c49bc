/*
 * Runs the sell screen: when enabled, it switches the game mode, shows the money, builds the list
 * of sellable possessions and enables the selection panel. m_CurState picks whether
 * SellMenu_Select or SellMenu_TradingVolume gets Update each frame. Disabling the component resets
 * the state, drops the list, disables both panels and reopens the shop selection menu, and Close
 * plays the cancel sound before disabling.
 */
using System.Collections.Generic;
using TMPro;
using UnityEngine;

namespace ZaldaLia
{
    [System.Serializable]
    public class SellMenuController : MonoBehaviour
    {
        public enum State
        {
            閉じた状態,
            売却対象選択,
            取引数量選択,
        }

        public static SellMenuController instance;

        [Header("売却メニューのメイン画面")]
        [SerializeField]
        private GameObject m_Menu;

        [Header("所持金表示用テキスト")]
        public TextMeshProUGUI m_MoneyText;

        /// <summary>
        /// Scales sale prices in GetUnitPrice; it is set through Setting.
        /// </summary>
        [HideInInspector]
        private float m_Multiplier = 1f;

        [Header("現在の状態")]
        [SerializeField]
        private State m_CurState;

        [Header("売却対象選択")]
        [SerializeField]
        private SellMenu_Select m_Select;

        [Header("売却数量選択")]
        [SerializeField]
        private SellMenu_TradingVolume m_TradingVolume;

        [HideInInspector]
        public List<ItemVariableData> m_ItemVariableDataList;

        private void Awake()
        {
            instance = this;
            m_Select.Awake();
            m_TradingVolume.Awake();
        }
        private void OnEnable()
        {
            ModeManager.SetMode(ModeManager.Mode.売却画面);
            ChangeState(State.売却対象選択);
            MoneyDisplay.Display(m_MoneyText);
            CreateList();
            m_Select.OnEnable();
            m_Menu.SetActive(true);
        }
        /// <summary>
        /// Any state other than 売却対象選択 runs the volume panel. 閉じた状態 is only set on disable, when
        /// Update no longer runs.
        /// </summary>
        private void Update()
        {
            if (m_CurState == State.売却対象選択)
            {
                m_Select.Update();
            }
            else
            {
                m_TradingVolume.Update();
            }
        }
        private void OnDisable()
        {
            ChangeState(State.閉じた状態);
            m_ItemVariableDataList = null;
            m_Select.OnDisable();
            m_TradingVolume.OnDisable();
            m_Menu.SetActive(false);
            ShopSelectMenuController.instance.Open();
        }
        /// <summary>
        /// Setting enabled to true makes Unity call OnEnable, which builds and shows the menu.
        /// </summary>
        public void Open()
        {
            enabled = true;
        }
        public void Close()
        {
            SoundManager.instance.PlaySE(SE.キャンセル);
            enabled = false;
        }

        /// <summary>
        /// Skips items whose ItemName has the numeric value 0 and items that CheckAvailableForSale
        /// rejects; the rest are added in possession order.
        /// </summary>
        public void CreateList()
        {
            m_ItemVariableDataList = new();
            for (int i = 0; i < GManager.instance.m_GameData.m_ItemsInPossession.Length; i++)
            {
                if ((int)GManager.instance.m_GameData.m_ItemsInPossession[i].m_ItemName == 0 || !ItemInformation.CheckAvailableForSale(GManager.instance.m_GameData.m_ItemsInPossession[i].m_ItemName))
                {
                    continue;
                }
                m_ItemVariableDataList.Add(GManager.instance.m_GameData.m_ItemsInPossession[i]);
            }
        }

        /// <summary>
        /// Truncates the scaled price: a base of 45 with multiplier 0.5 gives 22.5, returned as 22.
        /// </summary>
        public int GetUnitPrice(ItemName itemName)
        {
            return (int)(ItemInformation.GetSalePrice(itemName) * m_Multiplier);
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
