/*
 * Exposes key item targets through a static instance set in Awake; each Data pairs a GameObject
 * with the UseKeyItem components on it.
 */
using System;
using UnityEngine;

namespace ZaldaLia
{
    /// <summary>
    /// キーアイテム使用対象コンテナ
    /// </summary>
    public class KeyItemTargetContainer : MonoBehaviour
	{
        public static KeyItemTargetContainer instance;

        [Header("キーアイテム使用対象配列")]
        public Data[] m_DataArray;

		void Awake()
        {
            // The last container to wake becomes the instance.
            instance = this;
        }

        [Serializable]
        public class Data
        {
            public GameObject m_Obj;
            public UseKeyItem[] m_UseKeyItemArray;

            public Data(GameObject obj)
            {
                m_Obj = obj;
                // The components are read once here, so ones added to obj later are missing from
                // the array.
                m_UseKeyItemArray = obj.GetComponents<UseKeyItem>();
            }
        }
    }
}
