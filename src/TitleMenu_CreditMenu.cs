/*
 * Shows the credits text for the current language. Open loads the matching asset's text into the
 * label, shows the guide and panel, then sets the credits state. On cancel, Update plays the
 * cancel sound and Close clears the text, hides the panel and reopens the main menu.
 */
using System.Collections;
using TMPro;
using UnityEngine;

namespace ZaldaLia
{
    /// <summary>
    /// クレジット選択画面
    /// </summary>
    [System.Serializable] /* Unity用 */
    public class TitleMenu_CreditMenu
    {
        /// <summary>
        /// インスタンス
        /// </summary>
        public static TitleMenu_CreditMenu instance;

        [Header("クレジットメニュー")]
        [SerializeField] GameObject m_Menu;

        [Header("クレジット表示用テキスト")]
        [SerializeField] TextMeshProUGUI m_Text;

        /// <summary>
        /// Indexed by the integer value of the language setting, so entries must follow that enum's
        /// order with one per value; otherwise Open throws an IndexOutOfRangeException.
        /// </summary>
        [Header("テキストアセット(クレジット表示)※言語順")]
        [SerializeField] TextAsset[] m_TextAssetArray;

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
                // 効果音
                SoundManager.instance.PlaySE(SE.キャンセル);

                // 集約メソッド
                Close();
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
            m_Text.text = m_TextAssetArray[(int)GManager.instance.m_SettingData.m_Language].text;

            // 操作ガイド
            OperationGuideManager.instance.Display(OperationGuide.タイトル画面_クレジット表記);

            // 表示
            m_Menu.SetActive(true);

            // 状態遷移
            TitleMenuController_ForTrial.instance.ChangeMode(TitleMenuController_ForTrial.State.クレジット表記画面);

            // All the work happens before this yield, so the body runs in its first step and the
            // coroutine just ends a frame later.
            yield return null;
        }

        /// <summary>
        /// 閉じる
        /// </summary>
        void Close()
        {
            // 解除
            m_Text.text = null;

            // 非表示
            m_Menu.SetActive(false);

            // 遷移
            TitleMenuController_ForTrial.instance.StartCoroutine(TitleMenu_MainMenu_ForTrial.instance.Open());
        }
    }
}
