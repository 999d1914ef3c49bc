/*
 * A pickup for a key item. Start hides it when its obtain flag is already set, and Get tries to
 * add one unit through ItemGetHelper.ItemGet. On success, Get sets m_Flag, deactivates the object,
 * runs each FlagEventBase in m_Events and shows a message for the item coloured #FF0000FF. When
 * the item cannot be added, it shows 所持数オーバー and the object stays in the scene.
 */
using UnityEngine;
using UnityEngine.EventSystems;

namespace ZaldaLia
{
    /// <summary>
    /// キーアイテムボックスの機能
    /// </summary>
    public class KeyItemObject : ItemObjectBase
    {
        //アイテム名
        [Header("キーアイテム名")]
        public ItemName m_ItemName;

        //アイテム取得時に立つフラグ
        [Header("入手フラグ")]
        public Flag m_Flag;

        [Header("イベント配列")]
        [SerializeField] FlagEventBase[] m_Events;

        private void Start()
        {
            // Keeps an already collected item from reappearing when the scene loads again.
            if(BitCalculator.FlagCheck(m_Flag))
            {
                gameObject.SetActive(false);
            }
        }

        /// <summary>
        /// 取得
        /// </summary>
        /// <returns>取得の成否</returns>
        public override bool Get()
        {
            //アイテムを取得できるか?
            if(ItemGetHelper.ItemGet(m_ItemName, 1, out _))
            {
                //入手フラグを起動する
                BitCalculator.FlagChange(m_Flag);

                //オブジェクトを非アクティブ化する
                gameObject.SetActive(false);

                //イベント実行
                for (int i = 0; i < m_Events.Length; i++)
                {
                    // The events still run after SetActive(false) because the loop continues
                    // within this same call.
                    m_Events[i].Execute();
                }

                //取得メッセージ
                GameMessageManager.instance.Display(m_ItemName, "#FF0000FF");

                return true;
            } 
            else //アイテムを取得できないなら
            {
                GameMessageManager.instance.Display(GameMessage.所持数オーバー, true); //ゲームメッセージを表示する
                return false;
            }
        }

        /// <summary>
        /// アイテム名取得
        /// </summary>
        /// <returns>アイテム名</returns>
        public override ItemName GetName()
        {
            return m_ItemName;
        }

        /// <summary>
        /// 取得個数
        /// </summary>
        /// <returns>取得個数</returns>
        public override int GetNum()
        {
            // Returns -1 rather than a count.
            return -1;
        }
    }
}
