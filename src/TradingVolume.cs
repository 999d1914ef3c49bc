using UnityEngine;
using TMPro;

namespace ZaldaLia
{
    /// <summary>
    /// 数量、価格情報を制御するクラス
    /// </summary>
    [System.Serializable]
    public class TradingVolume
    {
        [Header("数量表示用テキスト")]
        [SerializeField] private TextMeshProUGUI m_NumberText;

        [Header("価格表示用テキスト")]
        [SerializeField] private TextMeshProUGUI m_PriceText;

        public int Number { get; private set; } // 数量
        public int Price { get; private set; }  // 単価


        /// <summary>
        /// 初期化
        /// </summary>
        /// <param name="price"></param>
        public void Init(int price)
        {
            // The quantity always starts at 1, so nothing is ever sold with a count of zero.
            Number = 1;
            m_NumberText.text = $"{Number}";

            Price = price;
            m_PriceText.text = $"{Price} Karma";
        }

        /// <summary>
        /// 減らす
        /// </summary>
        /// <param name="num">数値</param>
        public void Decrease(int num)
        {
            Number -= num;
            // The quantity never drops below 1. For example, 5 minus 10 gives 1.
            if (Number <= 0)
            {
                Number = 1;
            }

            m_NumberText.text = $"{Number}";
            // After a change the price text shows the total. For example, 30 times 4 shows
            // "120 Karma".
            m_PriceText.text = $"{Price * Number} Karma";
        }

        /// <summary>
        /// 増やす
        /// </summary>
        /// <param name="num">数値</param>
        public void Increase(int num, Flag flag)
        {
            Number += num;
            // Any flag other than なし limits the quantity to one.
            if (flag != Flag.なし && Number > 1)
            {
                Number = 1;
            }

            m_NumberText.text = $"{Number}";
            m_PriceText.text = $"{Price * Number} Karma";
        }

        /// <summary>
        /// 増やす
        /// </summary>
        /// <param name="num">数値</param>
        public void Increase(int num, int max)
        {
            Number += num;
            // For example, 8 owned, now at 5, plus 10 gives 8.
            if (Number > max)
            {
                Number = max;
            }

            m_NumberText.text = $"{Number}";
            m_PriceText.text = $"{Price * Number} Karma";
        }
    }
}
