/*
 * Runs the quantity window that opens over the sell grid. Open shows the window, switches the sell
 * menu's state and primes TradingVolume with the unit price of the entry at
 * SellMenu_Select.instance.m_Index. Update maps mouse buttons and gamepad actions onto steps of
 * -10, -1, +1 and +10 and onto selling, with increases capped at the entry's count. Sell credits
 * money, clears acquisition flags for some key items, consumes the stack and unequips the item if
 * its stack is used up; it then closes the window and calls SellMenu_Select.Initialize to rebuild
 * the list. Coroutines run on SellMenuController because this class is not a MonoBehaviour.
 */
using UnityEngine;

namespace ZaldaLia
{
    /// <summary>
    /// 売却メニューの数量選択画面を制御するクラス
    /// </summary>
    [System.Serializable]
    public class SellMenu_TradingVolume
    {
        // インスタンス
        public static SellMenu_TradingVolume instance;

        [Header("売却メニューの数量選択画面")]
        [SerializeField] private GameObject m_Menu;

        [Header("選択対象の親オブジェクト")]
        [SerializeField] private Transform m_SelectTargetParent;

        /// <summary>
        /// Holds the chosen count and the unit price and draws both texts; Sell reads its Number.
        /// </summary>
        [Header("取引数量制御")]
        [SerializeField] private TradingVolume m_TradingVolume;


        public void Awake()
        {
            // インスタンス設定
            instance = this;
        }

        /// <summary>
        /// The gamepad delegates are passed in the order +10, -10, -1, +1 and sell. The increases
        /// cap at the selected entry's m_Number, so the count never exceeds what is held.
        /// </summary>
        public void Update()
        {
            // UIイベント(マウス＆キーボード)
            UiMouseAndKeyboardController.UiEvent(m_SelectTargetParent, Event);

            // UIイベント(ゲームパッド)
            UiGamePadController.UiEvent
            (
                () => m_TradingVolume.Increase(10, SellMenuController.instance.m_ItemVariableDataList[SellMenu_Select.instance.m_Index].m_Number),
                () => m_TradingVolume.Decrease(10),
                () => m_TradingVolume.Decrease(1),
                () => m_TradingVolume.Increase(1, SellMenuController.instance.m_ItemVariableDataList[SellMenu_Select.instance.m_Index].m_Number),
                Sell
            );

            // キャンセル
            if (InputManager.instance.m_InputAction.UI.CANCEL.WasPressedThisFrame())
            {
                // Cancel closes the window and calls Initialize, which sets the state back to item
                // selection and rebuilds the list without selling anything.
                SellMenuController.instance.StartCoroutine(SubMenuController.Close(m_Menu));
                SellMenu_Select.instance.Initialize();
            }
        }

        public void OnDisable()
        {
            // Leaves the window hidden when the screen is disabled while the window is still open.
            if (m_Menu.activeSelf)
            {
                m_Menu.SetActive(false);
            }
        }

        /// <summary>
        /// 数量指定ウィンドウを開く
        /// </summary>
        public void Open()
        {
            // 数量指定ウィンドウを開く
            SellMenuController.instance.StartCoroutine(SubMenuController.Open(m_Menu));

            // ステータス変更
            SellMenuController.instance.ChangeState(SellMenuController.State.取引数量選択);

            // 取引数量コンポーネントの初期化
            int price = SellMenuController.instance.GetUnitPrice(SellMenuController.instance.m_ItemVariableDataList[SellMenu_Select.instance.m_Index].m_ItemName);
            // Init starts the count at 1 and shows this unit price.
            m_TradingVolume.Init(price);

            // 操作ガイドを表示
            OperationGuideManager.instance.Display(OperationGuide.売却画面_数量選択);
        }

        /// <summary>
        /// The index is the child position under m_SelectTargetParent. Decreases stop at 1 inside
        /// TradingVolume, increases cap at the held count, and only the four step buttons play the
        /// select sound here.
        /// </summary>
        private void Event(int index)
        {
            switch (index)
            {
                // -10
                case 0:
                    // SE再生
                    SoundManager.instance.PlaySE(SE.選択);
                    m_TradingVolume.Decrease(10);
                    break;

                // -1
                case 1:
                    // SE再生
                    SoundManager.instance.PlaySE(SE.選択);
                    m_TradingVolume.Decrease(1);
                    break;

                // 決定
                case 2:
                    Sell();
                    break;

                // +1
                case 3:
                    // SE再生
                    SoundManager.instance.PlaySE(SE.選択);
                    m_TradingVolume.Increase(1, SellMenuController.instance.m_ItemVariableDataList[SellMenu_Select.instance.m_Index].m_Number);
                    break;

                // +10
                case 4:
                    // SE再生
                    SoundManager.instance.PlaySE(SE.選択);
                    m_TradingVolume.Increase(10, SellMenuController.instance.m_ItemVariableDataList[SellMenu_Select.instance.m_Index].m_Number);
                    break;

                default:
                    break;
            }
        }

        /// <summary>
        /// 売却
        /// </summary>
        private void Sell()
        {
            // 所持金処理
            int unitPrice = SellMenuController.instance.GetUnitPrice(SellMenuController.instance.m_ItemVariableDataList[SellMenu_Select.instance.m_Index].m_ItemName);
            // The old total is kept so the money display can animate from it to the new one. For
            // example, 100 Karma plus 4 items at 30 each gives 220.
            int beforeMoney = GManager.instance.m_GameData.m_Money;

            // The sum is worked out in unchecked int: if it overflows it wraps negative, which makes
            // the difference wrap negative too, so the cap below is used.
            if (int.MaxValue - (GManager.instance.m_GameData.m_Money + unitPrice * m_TradingVolume.Number) >= 0)
            {
                GManager.instance.m_GameData.m_Money += unitPrice * m_TradingVolume.Number;
            }
            else
            {
                GManager.instance.m_GameData.m_Money = int.MaxValue;
            }

            //取得ビット処理
            FlagSwitch(SellMenuController.instance.m_ItemVariableDataList[SellMenu_Select.instance.m_Index].m_ItemName);

            // アイテム消費
            if (SellMenuController.instance.m_ItemVariableDataList[SellMenu_Select.instance.m_Index].Consume(m_TradingVolume.Number))
            {
                // アイテム解除
                Unequip(SellMenuController.instance.m_ItemVariableDataList[SellMenu_Select.instance.m_Index]);

                // 空いた部分を初期化
                SellMenuController.instance.m_ItemVariableDataList[SellMenu_Select.instance.m_Index].Init();
            }

            // 売却メニューを閉じる
            SellMenuController.instance.StartCoroutine(SubMenuController.Close(m_Menu));

            // 所持金表示
            SellMenuController.instance.StartCoroutine(MoneyDisplay.Change(SellMenuController.instance.m_MoneyText, beforeMoney, GManager.instance.m_GameData.m_Money, 5f, false));

            // 売却対象を初期化して再リスト
            SellMenu_Select.instance.Initialize();

            // 実績(売却)
            AchievementManager.ReleaseMoneyAchievement();

            // SE再生
            SoundManager.instance.PlaySE(SE.所持金);
        }

        /// <summary>
        /// 取得ビット更新(キーアイテムの場合のビット処理)
        /// </summary>
        private void FlagSwitch(ItemName itemName)
        {
            // Called before the stack is consumed and the entry reset, while the entry still
            // carries the sold item's name.
            switch (itemName)
            {
                case ItemName.ボロボロアーマー:
                    // Only these four key items clear a flag, so they are on sale again; other items
                    // change nothing.
                    BitCalculator.FlagUndo(Flag.ボロボロアーマーを入手した);
                    break;

                case ItemName.普通のアーマー:
                    BitCalculator.FlagUndo(Flag.普通のアーマーを入手した);
                    break;

                case ItemName.ピカピカアーマー:
                    BitCalculator.FlagUndo(Flag.ピカピカアーマーを入手した);
                    break;

                case ItemName.ガスマスク:
                    BitCalculator.FlagUndo(Flag.ガスマスクを入手した);
                    break;

                default:
                    break;
            }
        }

        /// <summary>
        /// 装備を解除する
        /// </summary>
        private void Unequip(ItemVariableData data)
        {
            // Called only when Consume reports the stack used up. Weapons are looked up by slot:
            // if the sold slot held the current weapon and another slot holds the same item, that
            // slot becomes the current weapon and takes over the shortcut; otherwise the weapon is
            // unequipped and the slot's shortcut is removed. Armour and the gas mask only clear
            // their equipped reference when it is this entry.
            ItemType type = ItemInformation.GetItemType(data.m_ItemName);

            if (type == ItemType.武器)
            {
                // If the entry matches no possession slot, a weapon gets no unequip and no
                // shortcut change.
                if (GetItemSlotIndex(out int itemSlotIndex))
                {
                    if (data == GManager.instance.m_GameData.m_CurWeapon)
                    {
                        if (CheckOtherSlot(data.m_ItemName, itemSlotIndex, out int index))
                        {
                            GManager.instance.m_GameData.m_CurWeapon = GManager.instance.m_GameData.m_ItemsInPossession[index];
                            ShortcutUpdate(itemSlotIndex, index);
                        }
                        else
                        {
                            PlayerWeaponManager.instance.Unequip();
                            ShortcutKeyRegistration.Unregister(itemSlotIndex);
                        }
                    }
                    else
                    {
                        // A weapon that is not the one in hand still loses its shortcut, since its
                        // stack is gone.
                        ShortcutKeyRegistration.Unregister(itemSlotIndex);
                    }
                }
            }
            else if (type == ItemType.防具)
            {
                // The comparison uses ==, so the protector is cleared only when the equipped value
                // is this list entry.
                if (data == GManager.instance.m_GameData.m_CurProtector1)
                {
                    GManager.instance.m_GameData.m_CurProtector1 = null;
                }
            }
            else if (type == ItemType.ガスマスク)
            {
                if (data == GManager.instance.m_GameData.m_CurProtector2)
                {
                    GManager.instance.m_GameData.m_CurProtector2 = null;
                }
            }
        }

        /// <summary>
        /// 装備アイテムのアイテムスロットのインデックスを取得
        /// </summary>
        private bool GetItemSlotIndex(out int itemSlotIndex)
        {
            // Compares the possession slots with the selected list entry using == and returns the
            // first slot that matches, or -1 and false.
            for (int i = 0; i < GManager.instance.m_GameData.m_ItemsInPossession.Length; i++)
            {
                if (GManager.instance.m_GameData.m_ItemsInPossession[i] == SellMenuController.instance.m_ItemVariableDataList[SellMenu_Select.instance.m_Index])
                {
                    itemSlotIndex = i;
                    return true;
                }
            }

            itemSlotIndex = -1;
            return false;
        }

        /// <summary>
        /// 他スロットで同じアイテムを持っていないか探す
        /// </summary>
        private bool CheckOtherSlot(ItemName itemName, int itemSlotIndex, out int index)
        {
            // Returns the lowest other slot holding an item of the same name; with the sold weapon
            // in slot 2 and the same weapon in slots 5 and 7, slot 5 is used.
            for (int i = 0; i < GManager.instance.m_GameData.m_ItemsInPossession.Length; i++)
            {
                if (i != itemSlotIndex)
                {
                    if (GManager.instance.m_GameData.m_ItemsInPossession[i].m_ItemName == itemName)
                    {
                        index = i;
                        return true;
                    }
                }
            }

            index = -1;
            return false;
        }

        /// <summary>
        /// ショートカットキー変更
        /// </summary>
        /// <param name="oldIndex"></param>
        /// <param name="index"></param>
        private void ShortcutUpdate(int oldIndex, int index)
        {
            // Only the first shortcut that points at the old slot's entry is redirected, because
            // the loop returns after one replacement.
            for (int i = 0; i < GManager.instance.m_GameData.m_ShortcutKey.Length; i++)
            {
                if (GManager.instance.m_GameData.m_ShortcutKey[i] == GManager.instance.m_GameData.m_ItemsInPossession[oldIndex])
                {
                    GManager.instance.m_GameData.m_ShortcutKey[i] = GManager.instance.m_GameData.m_ItemsInPossession[index];
                    return;
                }
            }
        }
    }
}
