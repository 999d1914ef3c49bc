/*
 * Runs the product-selection screen of the purchase menu. Each child of the target parent is one
 * product cell, filled by index from PurchaseMenuController's merchandise array. Mouse/keyboard
 * and gamepad input both move one shared highlight and item description. Picking a cell goes
 * through OpenTradingVolumeMenu, which stores the index in m_Index and opens the quantity screen.
 * That screen reads m_Index back and, after buying, calls Restart to redraw the cells and return
 * to the selection state. Cancel closes the purchase menu and reopens the shop selection menu.
 */
using UnityEngine;
using UnityEngine.UI;
using TMPro;

namespace ZaldaLia
{
    /// <summary>
    /// 購入メニューの商品選択画面
    /// </summary>
    [System.Serializable]
    public class PurchaseMenu_Select
    {
        public static PurchaseMenu_Select instance;                // このクラスのインスタンス

        [Header("選択対象の親オブジェクト")]
        [SerializeField]
        Transform m_SelectTargetParent = default;

        /// <summary>
        /// Holds one entry for each child of m_SelectTargetParent. It is rebuilt on every OnEnable
        /// and cleared on OnDisable.
        /// </summary>
        GameObject[] m_SelectTargets = default;

        [HideInInspector]
        public int m_Index = default;                   // 選択している対象

        [Header("スクロールバー")]
        [SerializeField]
        Scrollbar m_Scrollbar = default;

        [Header("ハイライト")]
        [SerializeField]
        HighlightController m_Highlight = default;

        [Header("アイテム説明用テキスト")]
        [SerializeField]
        TextMeshProUGUI m_Text_ItemExplain = default;      // アイテムの説明
        UiGamePadController m_Gamepad = new UiGamePadController(5, 4);

        public void Awake()
        {
            instance = this;
        }

        public void OnEnable()
        {
            m_SelectTargets = UiHelper_GetArrayFromParent.GetGameObjectArray(m_SelectTargetParent);

            m_Index = 0;
            m_Scrollbar.value = 1f;

            // The gamepad controller is recreated on every enable, so navigation state from an
            // earlier visit is not carried over.
            m_Gamepad = new UiGamePadController(5, 4);

            // The cells are drawn before the change observer is reset and the highlight is placed
            // on cell 0.
            Display();

            TargetChangeObserver.Initialize(m_Index);
            m_Highlight.Move(m_SelectTargets[m_Index].transform.position);

            // 操作説明文
            OperationGuideManager.instance.Display(OperationGuide.購入画面_メイン);
        }

        public void Update()
        {
            // [マウス＆キーボード操作]
            // 本メニューのUiの操作
            UiMouseAndKeyboardController.UiEvent(m_SelectTargetParent, OpenTradingVolumeMenu);

            // [マウス＆キーボード操作]
            // 次にハイライトすべき対象、今のタイミングでハイライトを外すべきかを調べる
            if (TargetChangeObserver.CheckForMK(m_SelectTargets, out bool isChanged, out int next, out bool isExitPointerHover))
            {
                if (isChanged)
                {
                    // next indexes m_SelectTargets, and the same index picks the merchandise whose
                    // description is shown.
                    m_Highlight.Move(m_SelectTargets[next].transform.position);
                    SoundManager.instance.PlaySE(SE.選択);

                    // アイテム説明
                    ItemExplainer.instance.Display(m_Text_ItemExplain, PurchaseMenuController.instance.m_MerchandiseArray[next].m_ItemName, true);
                }

                if (isExitPointerHover)
                {
                    // When the pointer leaves all cells, both the highlight and the description
                    // are removed.
                    m_Highlight.Erase();

                    // アイテム説明の解除
                    ItemExplainer.instance.Erase(m_Text_ItemExplain);
                }
            }

            // [ゲームパッド操作]
            // 本メニューのUiの操作
            if (m_Gamepad.UiEvent(OpenTradingVolumeMenu, out int current, out bool decision))
            {
                // The gamepad's current index becomes the selection that the highlight check below
                // compares against.
                m_Index = current;
            }

            // [ゲームパッド操作]
            if (decision)
            {
                // On a decision frame the scroll, highlight and cancel handling are skipped, so
                // none of them acts in the frame a cell was chosen.
                return;
            }
            // Scrolling follows the gamepad cursor only when no decision was made this frame.
            m_Gamepad.VerticalScrollHandler(m_Scrollbar);

            // [ゲームパッド操作]
            // ハイライトの更新
            if (TargetChangeObserver.CheckForGamepad(m_Index, out bool isChanged2))
            {
                if (isChanged2)
                {
                    m_Highlight.Move(m_SelectTargets[m_Index].transform.position);
                    SoundManager.instance.PlaySE(SE.選択);

                    // アイテム説明
                    if (m_Index < PurchaseMenuController.instance.m_MerchandiseArray.Length)
                    {
                        // Cells beyond the merchandise count still exist and show "---". The
                        // description is therefore only shown inside the array. For example, with
                        // 12 cells and 7 goods, indices 7–11 move the highlight but show no text.
                        ItemExplainer.instance.Display(m_Text_ItemExplain, PurchaseMenuController.instance.m_MerchandiseArray[m_Index].m_ItemName, true);
                    }
                }
            }

            // [共通制御]
            if (InputManager.instance.m_InputAction.UI.CANCEL.WasPressedThisFrame())
            {
                // Cancel first closes the purchase menu, then returns to shop selection.
                PurchaseMenuController.instance.Close();
                ShopSelectMenuController.instance.Open();
                return;
            }
        }

        public void OnDisable()
        {
            m_SelectTargets = default;
        }

        /// <summary>
        /// 再呼出し
        /// </summary>
        public void Restart()
        {
            // The state is reset to product selection before redrawing, so the quantity controls
            // stop running. m_Index is kept, so the highlight returns to the cell just used.
            PurchaseMenuController.instance.ChangeState(PurchaseMenuController.State.商品選択);
            Display();
            TargetChangeObserver.Initialize(m_Index);
            m_Highlight.Move(m_SelectTargets[m_Index].transform.position);
            OperationGuideManager.instance.Display(OperationGuide.購入画面_メイン);
        }

        /// <summary>
        /// 商品選択画面の表示
        /// </summary>
        private void Display()
        {
            // Cells below the merchandise count show the icon and unit price. Every other cell is
            // greyed, given the disabled sprite and excluded from raycasts, so the mouse cannot
            // pick it.
            for (int i = 0; i < m_SelectTargets.Length; i++)
            {
                Image image = m_SelectTargets[i].GetComponent<Image>();
                TextMeshProUGUI text = m_SelectTargets[i].GetComponentInChildren<TextMeshProUGUI>();

                // 表示
                if (i < PurchaseMenuController.instance.m_MerchandiseArray.Length)
                {
                    ItemName itemName = PurchaseMenuController.instance.m_MerchandiseArray[i].m_ItemName;
                    Flag bitFlag = PurchaseMenuController.instance.m_MerchandiseArray[i].m_Flag;

                    image.color = Color.white;
                    image.sprite = SpriteContainer.instance.m_ItemIcons[(int)itemName];
                    image.raycastTarget = true;

                    int unitPrice = PurchaseMenuController.instance.m_MerchandiseArray[i].GetUnitPrice();
                    text.text = string.Format("{0} Karma", unitPrice);

                    // A merchandise flag names one bit in m_BitFlagArray. When that bit is set,
                    // the cell turns half-transparent red, ignores raycasts and shows "---"
                    // instead of a price.
                    if (bitFlag != Flag.なし)
                    {
                        // BitCalculator splits the flag value into an array slot and a bit
                        // position within it.
                        int index = BitCalculator.GetIndex((int)bitFlag);
                        int bit = BitCalculator.GetBit((int)bitFlag);
                        if (BitCalculator.Check(GManager.instance.m_GameData.m_BitFlagArray[index], bit))
                        {
                            image.color = new Color(1f, 0f, 0f, 0.5f);
                            image.raycastTarget = false;
                            text.text = "---";
                        }
                    }
                }
                else
                {
                    image.color = new Color(1f, 1f, 1f, 0.5f);
                    image.sprite = SpriteContainer.instance.m_Disable;
                    image.raycastTarget = false;
                    text.text = "---";
                }
            }
        }

        /// <summary>
        /// 取引数量画面を開く
        /// </summary>
        private void OpenTradingVolumeMenu(int index)
        {
            // Indices past the last merchandise are ignored. For example, with 7 goods, index 7
            // returns at once.
            if (index > PurchaseMenuController.instance.m_MerchandiseArray.Length - 1)
            {
                return;
            }

            Flag bitFlag = PurchaseMenuController.instance.m_MerchandiseArray[index].m_Flag;
            // This repeats the flag test from Display, so a cell shown as unavailable cannot open
            // the quantity screen even when chosen by gamepad.
            if (bitFlag != Flag.なし)
            {
                int i = BitCalculator.GetIndex((int)bitFlag);
                int bit = BitCalculator.GetBit((int)bitFlag);
                if (BitCalculator.Check(GManager.instance.m_GameData.m_BitFlagArray[i], bit))
                {
                    return;
                }
            }

            SoundManager.instance.PlaySE(SE.決定);
            // Set before Open because Open reads the merchandise through
            // PurchaseMenu_Select.instance.m_Index.
            m_Index = index;
            PurchaseMenu_TradingVolume.instance.Open();
        }
    }
}
