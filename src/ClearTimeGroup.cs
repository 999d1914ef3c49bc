using System;
using UnityEngine;

namespace ZaldaLia
{
    /// <summary>
    /// The best clear times of one difficulty, fastest first.
    /// </summary>
    [Serializable]
    public class ClearTimeGroup
    {
        [Header("クリアタイム配列(速い順)")] public ClearTime[] m_ClearTimeArray;

        public ClearTimeGroup(int capacity)
        {
            m_ClearTimeArray = new ClearTime[capacity];

            for (int i = 0; i < capacity; i++)
            {
                m_ClearTimeArray[i] = new ClearTime();
            }
        }

        /// <summary>
        /// Whether the time ranks among the records, and the index it would take: the first slot
        /// that is empty or holds a slower time.
        /// </summary>
        public bool Check(ClearTime data, out int index)
        {
            for (index = 0; index < m_ClearTimeArray.Length; index++)
            {
                if (!m_ClearTimeArray[index].m_Registered || data.GetTotalSec() < m_ClearTimeArray[index].GetTotalSec())
                {
                    return true;
                }
            }

            index = -1;
            return false;
        }

        /// <summary>
        /// Puts the time at the index and moves the slower ones down; the slowest drops off the end.
        /// </summary>
        public void Update(int index, ClearTime data)
        {
            for (int i = m_ClearTimeArray.Length - 1; i > index; i--)
            {
                m_ClearTimeArray[i] = m_ClearTimeArray[i - 1];
            }

            m_ClearTimeArray[index] = data;
        }
    }
}
