/*
 * Animates a menu panel open or shut by scaling its Y axis between 0 and 1 at m_Speed per unscaled
 * second, so a full open or close takes about a third of a second. Because it uses unscaled time,
 * it keeps moving while Time.timeScale is 0. The instance methods work on m_Menu, advance one step
 * per call and report completion through m_Open. The static coroutines animate any GameObject from
 * start to finish and keep no state in the instance.
 */
using System.Collections;
using UnityEngine;

namespace ZaldaLia
{
    /// <summary>
    /// サブメニューのON/OFFアニメーションを制御する
    /// </summary>
    [System.Serializable]
    public class SubMenuController
    {
        /// <summary>
        /// Panel driven by the instance methods; the static coroutines take their object as a
        /// parameter instead.
        /// </summary>
        [Header("サブメニュー")]
        [SerializeField] GameObject m_Menu;

        /// <summary>
        /// サイズ
        /// </summary>
        float m_Size;

        /// <summary>
        /// 展開速度
        /// </summary>
        const int m_Speed = 3;

        /// <summary>
        /// メニューを開き切ったらtrue
        /// </summary>
        public bool m_Open;

        /// <summary>
        /// 開く
        /// </summary>
        public void Open()
        {
            // 非アクティブ
            if (!m_Menu.activeSelf)
            {
                //--- 初期化

                // サイズ
                m_Size = 0;
                // On an inactive menu, the first Open call only zeroes the height and activates
                // it. Growth starts on the next call, so Open must be called repeatedly until
                // m_Open turns true.
                m_Menu.transform.localScale = new Vector3(1, m_Size, 1);

                // 有効化
                m_Menu.SetActive(true);
            }

            // アクティブ
            else
            {
                // サイズ
                m_Size += Time.unscaledDeltaTime * m_Speed;
                // At 60 frames per second, each call adds about 0.0167 × 3 ≈ 0.05, so the menu
                // reaches full height in roughly 20 calls.
                m_Menu.transform.localScale = new Vector3(1, m_Size, 1);

                // クロップ
                if (m_Size >= 1)
                {
                    // クロップ
                    m_Size = 1;
                    // The final step usually overshoots, for example 0.98 + 0.05 = 1.03, so the
                    // size is pinned back to exactly 1.
                    m_Menu.transform.localScale = new Vector3(1, m_Size, 1);

                    // メニューを開き切った
                    m_Open = true;
                }
            }
        }

        /// <summary>
        /// 閉じる
        /// </summary>
        public void Close()
        {
            // 非アクティブ
            if (!m_Menu.activeSelf)
            {
                //--- 初期化

                // サイズ
                m_Size = 0;
                // Closing a menu that is already inactive just resets size and flag, with no
                // animation.
                m_Menu.transform.localScale = new Vector3(1, m_Size, 1);

                // 閉じ切ったら
                m_Open = false;
            }

            // アクティブ
            else
            {
                // サイズ
                m_Size -= Time.unscaledDeltaTime * m_Speed;
                // Shrinks from the current m_Size, so closing a half-opened menu continues from
                // its present height.
                m_Menu.transform.localScale = new Vector3(1, m_Size, 1);

                // クロップ
                if (m_Size <= 0)
                {
                    // クロップ
                    m_Size = 0;
                    // A negative overshoot is pinned to 0 before the menu is deactivated.
                    m_Menu.transform.localScale = new Vector3(1, m_Size, 1);

                    // 非アクティブ化
                    m_Menu.SetActive(false);

                    // 完全に閉じ切ったらfalse
                    m_Open = false;
                }
            }
        }

        /// <summary>
        /// 初期化                          
        /// </summary>
        public void Reset()
        {
            // サイズ
            m_Size = 0;
            // Closes at once without animation, for example when a screen must start from a known
            // hidden state.
            m_Menu.transform.localScale = new Vector3(1, m_Size, 1);

            // 非アクティブ化
            m_Menu.SetActive(false);

            // 完全に閉じ切ったらfalse
            m_Open = false;
        }

        /// <summary>
        /// サブメニューを開く
        /// </summary>
        public static IEnumerator Open(GameObject subMenu)
        {
            // サイズ
            float size = 0;
            // Uses a local size, not m_Size, so each call starts from zero height even if the
            // object is already visible, and several objects can animate at once.
            subMenu.transform.localScale = new Vector3(1, size, 1);
            // The scale is set to zero before activation, so the panel never shows at full size
            // for a frame.
            subMenu.SetActive(true);

            // まだ開いてない
            while (size < 1)
            {
                // サイズ
                size += Time.unscaledDeltaTime * m_Speed;
                // On the last pass the scale can briefly exceed 1, for example 1.03; the line
                // after the loop corrects it.
                subMenu.transform.localScale = new Vector3(1, size, 1);

                // One growth step per frame until the size reaches 1.
                yield return null;
            }

            // クロップ
            subMenu.transform.localScale = new Vector3(1, 1, 1);
        }

        /// <summary>
        /// サブメニューを閉じる
        /// </summary>
        public static IEnumerator Close(GameObject subMenu)
        {
            // サイズ
            float size = 1;

            // まだ開いたまま
            while (size > 0)
            {
                // サイズ
                size -= Time.unscaledDeltaTime * m_Speed;
                // Starts from a local size of 1 whatever the object's real scale, so a partly
                // opened panel first jumps to full height.
                subMenu.transform.localScale = new Vector3(1, size, 1);

                // One shrink step per frame until the size drops to 0 or below.
                yield return null;
            }

            // クロップ
            subMenu.transform.localScale = new Vector3(1, 0, 1);
            // The object is deactivated only after the scale reaches zero, so it stays active for
            // the whole shrink.
            subMenu.SetActive(false);
        }
    }
}
