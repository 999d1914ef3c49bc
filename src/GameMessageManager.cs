/*
 * Loads the message script for the current language and shows it in an on-screen message window
 * with a background image. Initialize waits for GManager, splits the chosen text asset into blocks
 * on a separator line and each block into lines, and stores the blocks so that a GameMessage value
 * cast to int indexes its block. The coroutine-based Display overloads stop every coroutine on
 * this component first, so only one message sequence or item notice runs at a time, and each
 * clears and hides the window when it ends. Display(string), Erase and Check work on the window
 * directly.
 */
using System.Collections;
using System.Collections.Generic;
using System.Diagnostics;
using System.Text;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

namespace ZaldaLia
{
    /// <summary>
    /// ゲーム上で表示するメッセージを管理するクラス
    /// </summary>
    public class GameMessageManager : MonoBehaviour
    {
        #region 変数

        /// <summary>
        /// 自身のインスタンスを格納
        /// </summary>
        public static GameMessageManager instance;

        /// <summary>
        /// メッセージリスト
        /// </summary>
        private List<string[]> m_MessageList = new List<string[]>();

        /// <summary>
        /// メッセージテキスト背景イメージ
        /// </summary>
        [Header("メッセージテキスト背景イメージ")]
        [SerializeField] private Image m_Image;

        /// <summary>
        /// メッセージ表示用テキスト
        /// </summary>
        [Header("メッセージ表示用テキスト")]
        [SerializeField] private TextMeshProUGUI m_Text_Message;

        /// <summary>
        /// テキストアセット配列(メッセージ)
        /// </summary>
        [Header("テキストアセット配列(メッセージ)")]
        [SerializeField] private TextAsset[] m_TextAssets_Message;

        /// <summary>
        /// イベント中フラグ
        /// </summary>
        private bool m_OnEvent;

        #endregion

        #region 標準メソッド

        /// <summary>
        /// 初期化メソッド
        /// </summary>
        private void Awake()
        {
            instance = this;

            StartCoroutine(Initialize());
        }

        /// <summary>
        /// 初期化を行うメソッド
        /// </summary>
        private IEnumerator Initialize()
        {
            //GManagerの初期化が完了するまで待機
            while (GManager.instance == null)
            {
                // Polls once per frame until GManager exists, because the language setting picks
                // which asset to load; the message list stays empty until this loop ends.
                yield return null;
            }

            //メッセージを「---<Split>---」区切りで要素に追加
            foreach (string sentence in m_TextAssets_Message[(int)GManager.instance.m_SettingData.m_Language].text.Split("---<Split>---\r\n", System.StringSplitOptions.RemoveEmptyEntries))
            {
                //それぞれを「\r\n」区切りで配列に変換
                string[] strings = sentence.Split("\r\n", System.StringSplitOptions.RemoveEmptyEntries);

                //「/」で文字を改行に変換
                for (int i = 0; i < strings.Length; i++)
                {
                    // Both separators end in \r\n, so the asset must use CRLF line endings; each
                    // resulting line then has its slashes turned into line breaks.
                    string newStr = SplitRecombination(strings[i]);
                    strings[i] = newStr;
                }

                // Blocks are added in file order, so a block's position in the asset must match
                // the GameMessage value used to fetch it.
                m_MessageList.Add(strings);
            }

            //テキストアセットの破棄
            m_TextAssets_Message = null;

            //テキストの初期化
            m_Text_Message.text = null;
        }

        /// <summary>
        /// テキストアセットで「/」を使っていないと改行がされないので再加工するメソッド
        /// </summary>
        private string SplitRecombination(string str)
        {
            var newStr = new StringBuilder();
            // Empty pieces are dropped, so "A//B/" becomes just "A" and "B" joined by one \r\n,
            // and a string with no slash comes back unchanged.
            string[] strings = str.Split("/", System.StringSplitOptions.RemoveEmptyEntries);

            for (int i = 0; i < strings.Length; i++)
            {
                if (i == strings.Length - 1)
                {
                    newStr.Append(strings[i]);
                }
                else
                {
                    newStr.Append(strings[i] + "\r\n");
                }
            }

            return newStr.ToString();
        }

        #endregion

        #region 自作メソッド

        /// <summary>
        /// メッセージを表示するメソッド
        /// </summary>
        /// <param name="gameMessage"> 表示するメッセージ名 </param>
        /// <param name="auto"> 自動再生か? </param>
        public void Display(GameMessage gameMessage, bool auto)
        {
            StopAllCoroutines();
            StartCoroutine(DisplayCoroutine(gameMessage, auto));
        }

        /// <summary>
        /// メッセージを表示するメソッド(押下式専用)
        /// </summary>
        public void DisplayOnPress(GameMessage gameMessage)
        {
            // Shows only the first line of the block and starts no coroutine, so the window stays
            // up until Erase or another display replaces it.
            int index = (int)gameMessage;

            m_Text_Message.enabled = true;
            m_Text_Message.text = m_MessageList[index][0];
            m_Image.enabled = true;
        }

        /// <summary>
        /// メッセージを表示するコルーチンメソッド
        /// </summary>
        private IEnumerator DisplayCoroutine(GameMessage gameMessage, bool auto)
        {
            int index = (int)gameMessage;

            m_Text_Message.enabled = true;
            m_Text_Message.text = null;
            m_Image.enabled = true;

            for (int i = 0; i < m_MessageList[index].Length; i++)
            {
                // Waiting one frame before each line keeps the press that ended the previous wait,
                // still counted as pressed this frame, from skipping the next line at once.
                yield return null;
                m_Text_Message.text = m_MessageList[index][i];

                if (auto == false)
                {
                    yield return WaitForAction();
                }
                else
                {
                    // Auto mode waits by line length instead of input; no markup is discounted on
                    // this path.
                    yield return WaitForTime(m_MessageList[index][i], false);
                }
            }

            //終了時
            m_Text_Message.text = null;
            m_Text_Message.enabled = false;
            m_Image.enabled = false;
        }

        /// <summary>
        /// ボタンが押し込まれるまで待機するメソッド
        /// </summary>
        private IEnumerator WaitForAction()
        {
            while (true)
            {
                // Either the mouse or the gamepad decision action advances, whatever the current
                // input mode.
                if (InputManager.instance.m_InputAction.UI.DECISION_MOUSE.WasPressedThisFrame())
                {
                    break;
                }
                else if (InputManager.instance.m_InputAction.UI.DECISION_GAMEPAD.WasPressedThisFrame())
                {
                    break;
                }

                yield return null;
            }
        }

        /// <summary>
        /// 一定時間待機するメソッド
        /// </summary>
        /// <param name="str"> 表示時間を求める文字列 </param>
        /// <param name="removeColorCode"> カラーコードを除くか? </param>
        private IEnumerator WaitForTime(string str, bool removeColorCode)
        {
            int strSize;

            if (removeColorCode == false)
            {
                strSize = str.Length;
            }
            else
            {
                // A fixed 25 characters are discounted when removeColorCode is true, which only
                // the item notice passes.
                strSize = str.Length - 25;
            }

            //秒数
            float time = strSize / GetDisplayTime();

            // Both operands of the division are int, so it truncates: 30 characters at 12 per
            // second give 2 seconds, and 10 characters give 0, raised here to the 1-second
            // minimum.
            if (time < 1)
            {
                time = 1;
            }

            // Real time is used, so the wait is unaffected by Time.timeScale.
            yield return new WaitForSecondsRealtime(time);
        }

        /// <summary>
        /// 表示時間を返すメソッド
        /// </summary>
        private int GetDisplayTime()
        {
            // The default language value, enum value 0, reads at 4 characters per second and every
            // other language at 12.
            if (GManager.instance.m_SettingData.m_Language != default(Language))
            {
                return 12;
            }
            else
            {
                return 4;
            }
        }

        /// <summary>
        /// アイテム取得用メッセージを表示するメソッド
        /// </summary>
        /// <param name="itemName"> 取得したアイテム名 </param>
        public void Display(ItemName itemName, string colorCode)
        {
            StopAllCoroutines();
            StartCoroutine(ItemGetMessageDisplayCoroutine(itemName, colorCode));
        }

        /// <summary>
        /// アイテム取得用メッセージを表示するコルーチンメソッド
        /// </summary>
        private IEnumerator ItemGetMessageDisplayCoroutine(ItemName itemName, string colorCode)
        {
            m_Text_Message.enabled = true;
            m_Text_Message.text = null;
            m_Image.enabled = true;

            StringBuilder sb = new StringBuilder();

            //アイテム名
            string name = ItemExplainer.instance.GetItemName(itemName);
            // colorCode goes into the rich-text tag as given, so it must be a value TextMeshPro
            // accepts.
            name = $"<color={colorCode}>" + name + "</color>";

            //テキスト構築
            sb.Append(name);
            // Block 5 of the script supplies the text that follows the item name, so it must sit
            // sixth in the asset.
            sb.Append(m_MessageList[5][0]);
            string message = sb.ToString();

            //テキスト更新
            m_Text_Message.text = message;

            //待機
            yield return WaitForTime(message, true);

            //終了時
            m_Text_Message.text = null;
            m_Text_Message.enabled = false;
            m_Image.enabled = false;
        }

        /// <summary>
        /// テキストを指定して表示するメソッド
        /// </summary>
        /// <param name="str"> 表示させるテキスト </param>
        public void Display(string str)
        {
            // Sets text only: the background image is not enabled and no running sequence is
            // stopped, so a coroutine may overwrite this text on its next line.
            m_Text_Message.text = str;
            m_Text_Message.enabled = true;
        }

        /// <summary>
        /// テキストを削除するメソッド
        /// </summary>
        public void Erase()
        {
            if (m_Text_Message.text != null)
            {
                m_Text_Message.text = null;
            }
            if (m_Text_Message.enabled == true)
            {
                m_Text_Message.enabled = false;
            }
            if (m_Image.enabled == true)
            {
                m_Image.enabled = false;
            }
        }

        /// <summary>
        /// メッセージウィンドウが空かどうか確認するメソッド
        /// </summary>
        public bool Check()
        {
            // Null and empty both count as empty, since the display paths clear the text with
            // null.
            if (m_Text_Message.text == null || m_Text_Message.text == "")
            {
                return true;
            }
            else
            {
                return false;
            }
        }

        /// <summary>
        /// ゲームメッセージのデバッグメソッド
        /// </summary>
        [Conditional("UNITY_EDITOR")]
        private void Debug()
        {
            // Calls to this method are compiled only when UNITY_EDITOR is defined.
            if (m_Text_Message == null)
            {
                UnityEngine.Debug.LogWarning("メッセージ表示用テキストがアタッチされていない");
            }
        }

        #endregion
    }
}
