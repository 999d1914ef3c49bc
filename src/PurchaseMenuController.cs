using TMPro;
using UnityEngine;

namespace ZaldaLia
{
    /// <summary>
    /// Buy screen: picks goods, then opens the quantity step; disabling it returns to the shop
    /// select menu.
    /// </summary>
    public class PurchaseMenuController : MonoBehaviour
    {
        public enum State
        {
            閉じた状態,
            商品選択,
            取引数量選択,
        }

        /// <summary>
        /// Set in Awake; the goods, quantity and slot parts reach the goods and money text through
        /// it.
        /// </summary>
        public static PurchaseMenuController instance;

        [Header("購入メニューのメイン画面")]
        [SerializeField]
        private GameObject m_Menu;

        [Header("所持金表示用テキスト")]
        public TextMeshProUGUI m_MoneyText;

        [Header("現在の状態")]
        [SerializeField]
        private State m_CurState;

        [Header("商品選択")]
        [SerializeField]
        private PurchaseMenu_Select m_Select;

        [Header("購入数量選択")]
        [SerializeField]
        private PurchaseMenu_TradingVolume m_TradingVolume;

        [Header("所持アイテム表示")]
        [SerializeField]
        private PurchaseMenu_ItemSlotDisplay m_ItemSlotDisplay;

        /// <summary>
        /// The goods of the merchant now trading, handed over by Setting.
        /// </summary>
        [HideInInspector]
        public Merchandise[] m_MerchandiseArray;

        /// <summary>
        /// Price factor set by Setting; every unit price goes through Merchandise.GetUnitPrice.
        /// </summary>
        [HideInInspector]
        public float m_Multiplier = 1f;

        private void Awake()
        {
            instance = this;
            // Sub screens are plain classes, so their lifecycle is driven from here.
            m_Select.Awake();
            m_TradingVolume.Awake();
            m_ItemSlotDisplay.Awake();
        }

        private void OnEnable()
        {
            // There is no buy-screen mode, so the shop's own mode is kept.
            ModeManager.SetMode(ModeManager.Mode.ショップ選択画面);
            ChangeState(State.商品選択);
            MoneyDisplay.Display(m_MoneyText);
            m_Menu.SetActive(true);
            m_Select.OnEnable();
            m_ItemSlotDisplay.OnEnable();
        }

        private void Update()
        {
            if (m_CurState == State.商品選択)
            {
                m_Select.Update();
            }
            else if (m_CurState == State.取引数量選択)
            {
                m_TradingVolume.Update();
            }
        }

        private void OnDisable()
        {
            ChangeState(State.閉じた状態);
            m_Select.OnDisable();
            m_TradingVolume.OnDisable();
            m_ItemSlotDisplay.OnDisable();
            m_Menu.SetActive(false);
            // Closing always hands control back to the shop select menu.
            ShopSelectMenuController.instance.Open();
        }

        public void Open()
        {
            enabled = true;
        }

        /// <summary>
        /// The cancel sound plays here, so callers do not play it again.
        /// </summary>
        public void Close()
        {
            SoundManager.instance.PlaySE(SE.キャンセル);
            enabled = false;
        }

        /// <summary>
        /// Forgets the merchant's goods and price factor when the shop is left.
        /// </summary>
        public void Clear()
        {
            m_MerchandiseArray = null;
            m_Multiplier = 1f;
        }

        public void Setting(Merchandise[] items, float multiplier)
        {
            m_MerchandiseArray = items;
            m_Multiplier = multiplier;
        }

        public void ChangeState(State state)
        {
            m_CurState = state;
        }
    }
}
