/*
 * Connects the item objects placed in a scene to that scene's slot in the game data's item
 * acquisition list, indexed by the current scene. On Start it either builds a fresh slot and
 * numbers each object by its array position, or hands each object the value stored for it.
 * DataUpdate later writes an object's m_Number into the slot position that matches its array
 * index.
 */
using UnityEngine;

namespace ZaldaLia
{
    public class ItemGetDataManager : MonoBehaviour
    {
        public static ItemGetDataManager instance;

        [Header("アイテムオブジェクト配列")]
        public ItemObject[] m_ItemObjects;

        private void Awake()
        {
            // Assigned without a duplicate check, so the manager that woke most recently is the
            // one reached through instance.
            instance = this;
        }
        private void Start()
        {
            //データチェック
            if (Check() == false)
            {
                //データ確保
                GManager.instance.m_GameData.m_ItemAcquisitionDataList[(int)GManager.instance.m_GameData.m_CurScene] =
                    new GameData.Data2D(m_ItemObjects.Length + 1);

                //初期化
                for (int i = 0; i < m_ItemObjects.Length; i++)
                {
                    m_ItemObjects[i].Initialize(i);
                }
            }
            else
            {
                //取得済みのデータをセットする
                for (int i = 0; i < m_ItemObjects.Length; i++)
                {
                    m_ItemObjects[i].Set(GManager.instance.m_GameData.m_ItemAcquisitionDataList[(int)GManager.instance.m_GameData.m_CurScene].m_DataArray[i]);
                }
            }
        }
        //データチェック
        private bool Check()
        {
            // A slot counts as missing when it is null, has a null array or has an empty array,
            // and any of these makes Start rebuild it.
            if (GManager.instance.m_GameData.m_ItemAcquisitionDataList[(int)GManager.instance.m_GameData.m_CurScene] == null)
            {
                return false;
            }
            if (GManager.instance.m_GameData.m_ItemAcquisitionDataList[(int)GManager.instance.m_GameData.m_CurScene].m_DataArray == null)
            {
                return false;
            }
            if (GManager.instance.m_GameData.m_ItemAcquisitionDataList[(int)GManager.instance.m_GameData.m_CurScene].m_DataArray.Length == 0)
            {
                return false;
            }
            return true;
        }
        //データを更新する
        public void DataUpdate(ItemObject itemObj)
        {
            for (int i = 0; i < m_ItemObjects.Length; i++)
            {
                // Matched by reference, so an object not in m_ItemObjects leaves the data
                // unchanged.
                if (itemObj == m_ItemObjects[i])
                {
                    GManager.instance.m_GameData.m_ItemAcquisitionDataList[(int)GManager.instance.m_GameData.m_CurScene].m_DataArray[i]
                        = itemObj.m_Number;
                     return;
                }
            }
        }
    }
}
