/*
 * A pickup placed in a scene that records its remaining count in the current scene's acquisition
 * data. When Get is called it tries to transfer that count into the player's items, and it hides
 * itself once nothing is left.
 */
using UnityEngine;

namespace ZaldaLia
{
    public class ItemObject : ItemObjectBase
    {
        [Header("入手可能数")]
        public int m_Number = 1;

        [Header("アイテム名(キーアイテム以外)")]
        [SerializeField] private ItemName m_ItemName = default;



        public virtual void Initialize(int id)
        {
            // Writes this pickup's count into slot id of the array for the current scene, indexed
            // by the scene enum's numeric value.
            GManager.instance.m_GameData.m_ItemAcquisitionDataList[(int)GManager.instance.m_GameData.m_CurScene].m_DataArray[id] = m_Number;
        }



        /// <summary>
        /// 個数をセット
        /// </summary>
        public void Set(int num)
        {
            // 個数をセット
            m_Number = num;

            // このアイテムオブジェクトを非表示にする
            if (m_Number <= 0) gameObject.SetActive(false);
        }



        /// <summary>
        /// 入手
        /// </summary>
        public override bool Get()
        {
            // 入手可能？
            if (ItemGetHelper.ItemGet(m_ItemName, m_Number, out m_Number))
            {
                // アイテム入手データを更新
                ItemGetDataManager.instance.DataUpdate(this);

                // このアイテムオブジェクトを非表示にする
                if (m_Number <= 0) gameObject.SetActive(false);
                
                // メッセージ表示
                GameMessageManager.instance.Display(m_ItemName, "#FFFFFFFF");

                return true;
            }
            else
            {
                // 一部だけ入手した時も残り数を記録する
                ItemGetDataManager.instance.DataUpdate(this);

                // 所持数オーバーメッセージ
                GameMessageManager.instance.Display(GameMessage.所持数オーバー, true);
            }
            
            // Reached only when ItemGet reports failure. m_Number then holds whatever ItemGet
            // left, so a partial pickup is still saved, and the object is not hidden on this path.
            return false;
        }
        public override ItemName GetName() => m_ItemName;

        public override int GetNum() => m_Number;
    }
}
