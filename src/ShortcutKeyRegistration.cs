/*
 * Binds weapon items to shortcut keys stored in GManager's m_ShortcutKey array, one entry per key.
 * Register reads this frame's input, and a press on a shortcut key toggles that key's binding
 * through RegisterHelper. RegisterHelper also clears the same item from any other key, so
 * registering keeps each item on at most one key. Unregister drops the binding of the item in a
 * given slot.
 */
namespace ZaldaLia
{
    //指定したアイテムスロットに格納されているデータに対し、ショートカットキーの登録や解除を行う
    public static class ShortcutKeyRegistration
    {
        /// <summary>
        /// Returns true once a shortcut key or cancel is pressed this frame, so the caller can
        /// leave registration. It returns false both for a non-weapon item and when nothing was
        /// pressed. Keys 1 to 4 map to array indexes 0 to 3, and only the first pressed key in that
        /// order is handled.
        /// </summary>
        public static bool Register(int itemSlotIndex)
        {
            ItemType itemType = ItemInformation.GetItemType(GManager.instance.m_GameData.m_ItemsInPossession[itemSlotIndex].m_ItemName);

            //選択対象の種類が武器じゃなかった場合
            if(itemType != ItemType.武器)
            {
                //失敗したらfalse
                return false;
            }

            //1入力
            if (InputManager.instance.m_InputAction.UI.SHORTCUT1.WasPressedThisFrame())
            {
                //配列の添字
                const int ELEMENT = 0;

                //処理
                RegisterHelper(ELEMENT, itemSlotIndex);

                //メニューを選択可能状態に戻す
                return true;
            }
            else if (InputManager.instance.m_InputAction.UI.SHORTCUT2.WasPressedThisFrame())
            {
                //配列の添字
                const int ELEMENT = 1;

                //処理
                RegisterHelper(ELEMENT, itemSlotIndex);

                //メニューを選択可能状態に戻す
                return true;
            }
            else if (InputManager.instance.m_InputAction.UI.SHORTCUT3.WasPressedThisFrame())
            {
                //配列の添字
                const int ELEMENT = 2;

                //処理
                RegisterHelper(ELEMENT, itemSlotIndex);

                //メニューを選択可能状態に戻す
                return true;
            }
            else if (InputManager.instance.m_InputAction.UI.SHORTCUT4.WasPressedThisFrame())
            {
                //配列の添字
                const int ELEMENT = 3;

                //処理
                RegisterHelper(ELEMENT, itemSlotIndex);

                //メニューを選択可能状態に戻す
                return true;
            }

            //キャンセル時
            else if (InputManager.instance.m_InputAction.UI.CANCEL.WasPressedThisFrame())
            {
                return true;
            }

            //どの操作も行われてない
            return false;
        }

        /// <summary>
        /// Works as a toggle: pressing a key again for the item already bound to it clears that
        /// key. For example, with an item on index 0, pressing SHORTCUT3 sets index 2 and
        /// AvoidDuplication then clears index 0.
        /// </summary>
        static void RegisterHelper(int shortcutKeyNum, int itemSlotIndex)
        {
            //まだこのキーに対し、対象のデータが登録されていないなら
            if (GManager.instance.m_GameData.m_ShortcutKey[shortcutKeyNum] != GManager.instance.m_GameData.m_ItemsInPossession[itemSlotIndex])
            {
                //ショートカット配列の添字対象のデータには、指定の選択対象を登録しておく
                GManager.instance.m_GameData.m_ShortcutKey[shortcutKeyNum] = GManager.instance.m_GameData.m_ItemsInPossession[itemSlotIndex];

                //今回登録した、対象のアイテムスロットのデータが、別のキーに登録されていたら解除する
                AvoidDuplication(itemSlotIndex, shortcutKeyNum);
            }
            //すでに登録されてるなら
            else
            {
                //解除する
                GManager.instance.m_GameData.m_ShortcutKey[shortcutKeyNum] = null;
            }
        }

        /// <summary>
        /// Compares entries with ==, skipping the key that was just set, and clears every other key
        /// that holds the same item.
        /// </summary>
        static void AvoidDuplication(int itemSlotIndex, int shortcutKeyIndex)
        {
            //ショートカットキーの数だけ回す
            for (int i = 0; i < GManager.instance.m_GameData.m_ShortcutKey.Length; i++)
            {
                //自分自身でない、ほかの添字のショートカットキーとして登録しているアイテムと、指定のアイテムスロットに格納されているアイテムが同じだったとき
                if(i != shortcutKeyIndex && GManager.instance.m_GameData.m_ShortcutKey[i] == GManager.instance.m_GameData.m_ItemsInPossession[itemSlotIndex])
                {
                    //nullにする
                    GManager.instance.m_GameData.m_ShortcutKey[i] = null;
                }
            }
        }

        //指定のスロットを管理対象外にする
        public static void Unregister(int itemSlotIndex)
        {
            //ショートカットキーの数だけ回す
            for (int i = 0; i < GManager.instance.m_GameData.m_ShortcutKey.Length; i++)
            {
                //指定のスロットと合致していた場合
                if (GManager.instance.m_GameData.m_ShortcutKey[i] == GManager.instance.m_GameData.m_ItemsInPossession[itemSlotIndex])
                {
                    //nullにする
                    GManager.instance.m_GameData.m_ShortcutKey[i] = null;

                    //関数終了
                    return;
                }
            }
        }
    }
}
