using TMPro;
using System.Collections;
using UnityEngine;

namespace ZaldaLia
{
    /// <summary>
    /// These are static helpers that write the money amount into a TextMeshPro text with the
    /// "Karma" suffix.
    /// </summary>
    public class MoneyDisplay
    {
        /// <summary>
        /// 表示
        /// </summary>
        /// <param name="text"> テキスト </param>
        public static void Display(TextMeshProUGUI text)
        {
            // Shows the current saved amount with no animation.
            text.text = $"{GManager.instance.m_GameData.m_Money} Karma";
        }

        /// <summary>
        /// 所持金の表示を変化させる
        /// </summary>
        /// <param name="text"> 表示させるテキスト </param>
        /// <param name="before"> 変化前 </param>
        /// <param name="after"> 変化後 </param>
        /// <param name="speed"> 速度 </param>
        /// <param name="eraceAfterEvent"> 表示終了時のテキスト消去の有無 </param>
        public static IEnumerator Change(TextMeshProUGUI text, int before, int after, float speed, bool eraceAfterEvent)
        {
            // アクティブでなければ
            if (!text.enabled)
            {
                // The text is re-enabled so the count-up is visible even when a caller hid it
                // earlier.
                text.enabled = true;
            }

            // 変化の処理
            float t = 0.0f;
            while (t < 1.0f)
            {
                // Unscaled time keeps the count running while the game is paused. A speed of 1
                // takes about one second, and a speed of zero or less never ends.
                t += Time.unscaledDeltaTime * speed;
                // The value is cast to int, which truncates toward zero. Example: with before 100,
                // after 200 and t 0.555, this shows 155.
                text.text = $"{(int)Mathf.Lerp(before, after, t)} Karma";
                yield return null;
            }

            // 3秒強制で待たせる
            yield return new WaitForSeconds(3.0f);

            // 表示終了時にオフにするなら
            if (eraceAfterEvent)
            {
                text.enabled = false;
            }
        }
    }
}
