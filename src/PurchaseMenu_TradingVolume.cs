/*
 * Runs the quantity screen that opens from product selection. Open shows the sub-menu, switches
 * the purchase controller to the quantity state and initializes TradingVolume with the unit price
 * of the merchandise at PurchaseMenu_Select.m_Index. Each frame, five mouse/keyboard buttons and
 * five gamepad callbacks step the quantity by 1 or 10 either way, or buy. Increases also pass the
 * merchandise flag. Purchase buys m_TradingVolume.Number, refreshes the item slots, animates the
 * money text, closes the sub-menu and calls PurchaseMenu_Select.Restart. Cancel closes without
 * buying.
 */
using UnityEngine;

namespace ZaldaLia
{
    /// <summary>
    /// 購入メニューの取引数量画面
    /// </summary>
    [System.Serializable]
    public class PurchaseMenu_TradingVolume
    {
        public static PurchaseMenu_TradingVolume instance;
        
        [Header("購入メニューの取引数量画面")]
        [SerializeField]
        GameObject m_Menu = default;

        [Header("選択対象の親オブジェクト")]
        [SerializeField]
        Transform m_SelectTargetParent = default;

        [Header("取引数量制御")]
        [SerializeField]
        TradingVolume m_TradingVolume = default;

        public void Awake()
        {
            instance = this;
        }

        public void Update()
        {
            // [マウス＆キーボード操作]
            UiMouseAndKeyboardController.UiEvent(m_SelectTargetParent, EventForMK);

            // [ゲームパッド操作]
            UiGamePadController.UiEvent(
                    () =>
                    {
                        // The callbacks are handed over in the order +10, −10, −1, +1, buy. Which
                        // input fires each one is decided inside UiGamePadController.UiEvent.
                        m_TradingVolume.Increase(10, PurchaseMenuController.instance.m_MerchandiseArray[PurchaseMenu_Select.instance.m_Index].m_Flag);
                    },
                    () =>
                    {
                        m_TradingVolume.Decrease(10);
                    },
                    () =>
                    {
                        m_TradingVolume.Decrease(1);
                    },
                    () =>
                    {
                        m_TradingVolume.Increase(1, PurchaseMenuController.instance.m_MerchandiseArray[PurchaseMenu_Select.instance.m_Index].m_Flag);
                    },
                    () =>
                    {
                        Purchase();
                    }
                );

            // [共通制御]
            if (InputManager.instance.m_InputAction.UI.CANCEL.WasPressedThisFrame())
            {
                // This class is not a MonoBehaviour, so the close animation runs as a coroutine on
                // the purchase controller.
                PurchaseMenuController.instance.StartCoroutine(SubMenuController.Close(m_Menu));
                PurchaseMenuController.instance.ChangeState(PurchaseMenuController.State.商品選択);
                return;
            }
        }

        public void OnDisable()
        {
            // Hides the panel at once, with no animation, whenever this screen is disabled.
            if (m_Menu.activeSelf)
            {
                m_Menu.SetActive(false);
            }
        }

        /// <summary>
        /// 開く
        /// </summary>
        public void Open()
        {
            PurchaseMenuController.instance.StartCoroutine(SubMenuController.Open(m_Menu));
            PurchaseMenuController.instance.ChangeState(PurchaseMenuController.State.取引数量選択);

            // Quantity tracking starts over with the current merchandise's unit price each time
            // the screen opens.
            m_TradingVolume.Init(PurchaseMenuController.instance.m_MerchandiseArray[PurchaseMenu_Select.instance.m_Index].GetUnitPrice());

            // 操作説明文
            OperationGuideManager.instance.Display(OperationGuide.購入画面_数量選択);
        }

        /// <summary>
        /// マウス＆キーボード操作用イベント
        /// </summary>
        private void EventForMK(int index)
        {
            // The case numbers are child positions under m_SelectTargetParent, so reordering those
            // children changes what each button does. Any other index does nothing.
            switch (index)
            {
                // 10デクリメント
                case 0:
                    SoundManager.instance.PlaySE(SE.決定);
                    m_TradingVolume.Decrease(10);
                    break;

                // 1デクリメント
                case 1:
                    SoundManager.instance.PlaySE(SE.決定);
                    m_TradingVolume.Decrease(1);
                    break;

                // 購入
                case 2:
                    Purchase();
                    break;

                // 1インクリメント
                case 3:
                    SoundManager.instance.PlaySE(SE.決定);
                    m_TradingVolume.Increase(1, PurchaseMenuController.instance.m_MerchandiseArray[PurchaseMenu_Select.instance.m_Index].m_Flag);
                    break;

                // 10インクリメント
                case 4:
                    SoundManager.instance.PlaySE(SE.決定);
                    m_TradingVolume.Increase(10, PurchaseMenuController.instance.m_MerchandiseArray[PurchaseMenu_Select.instance.m_Index].m_Flag);
                    break;

                default:
                    break;
            }
        }

        /// <summary>
        /// 購入
        /// </summary>
        private void Purchase()
        {
            // Money is read before and after Merchandise.Purchase, and the text counts from one
            // value to the other. For example, 1000 before and 700 after shows the text falling
            // from 1000 to 700.
            int last = GManager.instance.m_GameData.m_Money;

            PurchaseMenuController.instance.m_MerchandiseArray[PurchaseMenu_Select.instance.m_Index].Purchase(m_TradingVolume.Number);
            // Redrawn immediately so the new item or count shows while the money text is still
            // animating.
            PurchaseMenu_ItemSlotDisplay.instance.Update();                                                                          // アイテムスロットの表示を更新する

            int cur = GManager.instance.m_GameData.m_Money;

            PurchaseMenuController.instance.StartCoroutine(MoneyDisplay.Change(PurchaseMenuController.instance.m_MoneyText, last, cur, 5f, false));           // 金額は時間差で減らす

            // 購入処理を行ったら、メニュー画面を閉じる
            PurchaseMenuController.instance.StartCoroutine(SubMenuController.Close(m_Menu));
            // Restart runs in the same frame the close coroutine starts. It puts the controller
            // back in product selection and redraws prices and sold flags.
            PurchaseMenu_Select.instance.Restart();
        }
    }
}
