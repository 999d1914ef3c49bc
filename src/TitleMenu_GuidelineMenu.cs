/*
 * Shows the guideline text for the current language from one TextAsset holding every language.
 * Open splits the asset on a marker line, picks the section whose position equals the language's
 * integer value, then shows the guide and panel. On cancel, Update closes the panel, clears the
 * text and explanation, and reopens the main menu.
 */
using System.Collections;
using System.Diagnostics.Contracts;
using TMPro;
using UnityEngine;

namespace ZaldaLia
{
    /// <summary>
    /// ガイドライン選択画面
    /// </summary>
    [System.Serializable] /* Unity用 */
    public class TitleMenu_GuidelineMenu
    {
        /// <summary>
        /// インスタンス
        /// </summary>
        public static TitleMenu_GuidelineMenu instance;

        [Header("タイトルメニューのガイドライン画面")]
        [SerializeField] GameObject m_Menu;

        /// <summary>
        /// Sections are separated by "\r\n---&lt;Language&gt;---" and must follow the language
        /// enum's order; for example "A\r\n---&lt;Language&gt;---B" splits to ["A", "B"] and
        /// language 1 shows "B". The marker includes a CR LF pair, so a file with bare LF line
        /// breaks would not split. Empty pieces are dropped, so an empty section would shift the
        /// later ones down.
        /// </summary>
        [Header("テキストアセット(ガイドライン(全言語))")]
        [SerializeField] TextAsset m_TextAsset;

        /// <summary>
        /// Cleared to null in Close so the old language's text is not kept.
        /// </summary>
        [Header("ガイドライン表示用テキスト")]
        [SerializeField] TextMeshProUGUI m_Text;

        /// <summary>
        /// 初期化
        /// </summary>
        public void Awake()
        {
            // Lets other code reach this menu through the static field.
            instance = this;
        }

        /// <summary>
        /// 更新
        /// </summary>
        public void Update()
        {
            // タイトルメニューに戻る
            if (InputManager.instance.m_InputAction.UI.CANCEL.WasPressedThisFrame())
            {
                // 閉じる
                Close();

                // 遷移
                TitleMenuController_ForTrial.instance.StartCoroutine(TitleMenu_MainMenu_ForTrial.instance.Open());
            }
        }

        /// <summary>
        /// 開く
        /// </summary>
        public IEnumerator Open()
        {
            // 状態遷移
            TitleMenuController_ForTrial.instance.ChangeMode(TitleMenuController_ForTrial.State.遷移中);            

            // 現在の言語で表示されるテキストアセットのテキストを反映
            string text = TextManager.GetStrArray(m_TextAsset, "\r\n---<Language>---")[(int)GManager.instance.m_SettingData.m_Language];
            // The asset is split again on every Open, so a language change takes effect the next
            // time the screen opens.
            m_Text.text = text;

            // 操作ガイド
            OperationGuideManager.instance.Display(OperationGuide.タイトル画面_配信ガイドライン);

            // 表示
            m_Menu.SetActive(true);

            // 状態遷移
            TitleMenuController_ForTrial.instance.ChangeMode(TitleMenuController_ForTrial.State.ガイドライン画面);

            // All the work happens before this yield, so the coroutine finishes one frame after it
            // starts.
            yield return null;
        }

        /// <summary>
        /// 閉じる
        /// </summary>
        void Close()
        {
            // 効果音
            SoundManager.instance.PlaySE(SE.キャンセル);

            // 非表示
            m_Menu.SetActive(false);

            // 解除
            m_Text.text = null;

            // 補足説明削除
            UiExplainer.instance.Erase();
        }
    }
}
