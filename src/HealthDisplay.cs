/*
 * Shows the player's status ailments as the colour of one image: green with none, the ailment's
 * own colour with one, and a one-second cycle through the colours with two or more. Initialize
 * reads the poison, bleed and weaken flags from the game data into a colour list, in that order.
 * Update only reads that list, so flag changes show only after Initialize runs again. The class is
 * not a MonoBehaviour, so its Awake, OnEnable, Update and OnDisable run only when another object
 * calls them.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections.Generic;

namespace ZaldaLia
{
    /// <summary>
    /// 状態表示を管理するクラス
    /// </summary>
    [System.Serializable]
    public class HealthDisplay
    {
        // インスタンス
        public static HealthDisplay instance;

        [Header("状態異常表示用イメージ")]
        [SerializeField] private Image m_Image;

        /// <summary>
        /// Only Initialize rebuilds this list; OnDisable empties it, and Update then shows green
        /// until the next Initialize.
        /// </summary>
        private List<Color> m_ColorList = new List<Color>();
        private int m_Index;
        private float m_TimeCounter;
        private const int m_Time = 1;


        public void Awake()
        {
            // インスタンス設定
            instance = this;
        }

        public void OnEnable()
        {
            // 初期化
            Initialize();
        }

        public void Update()
        {
            // 状態異常がない場合
            if (m_ColorList.Count == 0)
            {
                m_Image.color = Color.green;
            }
            // 同時に一つだけの場合
            else if (m_ColorList.Count == 1)
            {
                m_Image.color = m_ColorList[0];
            }
            // 状態異常が二つ以上同時に発生Indexを回す
            else
            {
                m_Image.color = m_ColorList[m_Index];

                // 色表示切替
                m_TimeCounter += Time.unscaledDeltaTime;
                // The timer uses unscaled time, so the cycle keeps running while the time scale is
                // zero. With poison and bleed, the image shows magenta for a second, then red,
                // then magenta again.
                if (m_TimeCounter >= m_Time)
                {
                    if (m_Index != m_ColorList.Count - 1)
                    {
                        m_Index++;
                    }
                    else
                    {
                        m_Index = 0;
                    }

                    m_TimeCounter = 0;
                }
            }
        }

        public void OnDisable()
        {
            m_ColorList.Clear();
        }

        /// <summary>
        /// 初期化
        /// </summary>
        public void Initialize()
        {
            m_ColorList = new List<Color>();

            if (GManager.instance.m_GameData.m_Poison)
            {
                m_ColorList.Add(Color.magenta);
            }
            if (GManager.instance.m_GameData.m_Bleed)
            {
                m_ColorList.Add(Color.red);
            }
            if (GManager.instance.m_GameData.m_Weaken)
            {
                m_ColorList.Add(Color.blue);
            }

            m_Index = 0;
            m_TimeCounter = 0;
        }
    }
}
