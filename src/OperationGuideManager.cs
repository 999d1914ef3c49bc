/*
 * Shows a one-line operation guide with a background, chosen by an OperationGuide value and by the
 * current input device. Initialize waits for GManager, then splits the mouse-and-keyboard and
 * gamepad text assets for the saved language into lines, one line per OperationGuide value.
 * Display turns the text and background on and enables Update, which picks the line again every
 * frame so the guide follows a change of input device. Erase hides both and disables Update.
 * LanguageChange reloads the lines after the language setting changes.
 */
using TMPro;
using System.Collections;
using UnityEngine;
using UnityEngine.UI;

namespace ZaldaLia
{
    public class OperationGuideManager : MonoBehaviour
    {
        public static OperationGuideManager instance;

        [Header("操作ガイドテキスト背景")] [SerializeField] private Image m_Image_OperationGuide;
        [Header("操作ガイド表示用テキスト")] [SerializeField] private TextMeshProUGUI m_Text_OperationGuide;
        /// <summary>
        /// Both asset arrays are indexed by the value of the Language enum, and the lines taken
        /// from each asset are indexed by the value of the OperationGuide enum.
        /// </summary>
        [Header("テキストアセット配列(マウス&キーボード用操作ガイド)")] [SerializeField]
        private TextAsset[] m_TextAssets_OperationGuide_MouseAndKeyboard;

        private string[] m_StrArray_MouseAndKeyboard;
        [Header("テキストアセット配列(ゲームパッド用操作ガイド)")] [SerializeField]
        private TextAsset[] m_TextAssets_OperationGuide_Gamepad;

        private string[] m_StrArray_Gamepad;

        private OperationGuide m_Guide;

        /// <summary>
        /// Becomes true only at the end of Initialize, after the line arrays are filled and the
        /// guide is hidden.
        /// </summary>
        public bool Initialized { get; private set; } = false;

        private void Awake()
        {
            instance = this;
            StartCoroutine(Initialize());
        }

        /// <summary>
        /// 入力の種類によって操作説明の変更を行う
        /// </summary>
        private void Update()
        {
            if (InputManager.instance.m_CurInputMode == InputManager.InputMode.マウスとキーボード)
            {
                m_Text_OperationGuide.text = m_StrArray_MouseAndKeyboard[(int)m_Guide];
            }
            else
            {
                m_Text_OperationGuide.text = m_StrArray_Gamepad[(int)m_Guide];
            }
        }

        /// <summary>
        /// 初期化
        /// </summary>
        private IEnumerator Initialize()
        {
            // GManagerのインスタンスが生成されるまで待たせる
            while (GManager.instance == null)
            {
                yield return null;
            }

            // テキストアセットから1行ずつ抽出
            var textAsset1 = m_TextAssets_OperationGuide_MouseAndKeyboard[(int)GManager.instance.m_SettingData.m_Language];
            // The CR LF separator passed here decides where one guide entry ends and the next
            // begins.
            m_StrArray_MouseAndKeyboard = TextManager.GetStrArray(textAsset1, "\r\n");
            var textAsset2 = m_TextAssets_OperationGuide_Gamepad[(int)GManager.instance.m_SettingData.m_Language];
            m_StrArray_Gamepad = TextManager.GetStrArray(textAsset2, "\r\n");

            // Outside the title and opening scenes, the asset arrays are dropped once the strings
            // are extracted; only the two string arrays are kept.
            if (GManager.instance.m_GameData.m_CurScene != SceneName.タイトル画面 &&
                GManager.instance.m_GameData.m_CurScene != SceneName.オープニング)
            {
                m_TextAssets_OperationGuide_MouseAndKeyboard = null;
                m_TextAssets_OperationGuide_Gamepad = null;
            }

            // 初期状態では非表示
            m_Image_OperationGuide.enabled = false;
            m_Text_OperationGuide.enabled = false;

            // 初期化終了
            Initialized = true;
        }

        /// <summary>
        /// 表示
        /// </summary>
        /// <param name="guide"> 表示する操作説明 </param>
        public void Display(OperationGuide guide)
        {
            // Updateを回す
            enabled = true;

            // 表示する操作説明を取得
            m_Guide = guide;

            // 操作説明(背景)をオンに
            m_Image_OperationGuide.enabled = true;
            // 操作説明(テキスト)をオンに
            m_Text_OperationGuide.enabled = true;

            // Sets the text at once rather than waiting for the next Update; the null checks cover
            // a call made before Initialize has filled the arrays.
            if (InputManager.instance.m_CurInputMode == InputManager.InputMode.マウスとキーボード)
            {
                // 操作説明の文字列を変更
                if (m_StrArray_MouseAndKeyboard != null)
                {
                    m_Text_OperationGuide.text = m_StrArray_MouseAndKeyboard[(int)m_Guide];
                }
            }
            else
            {
                // 操作説明の文字列を変更
                if (m_StrArray_Gamepad != null)
                {
                    m_Text_OperationGuide.text = m_StrArray_Gamepad[(int)m_Guide];
                }
            }
        }

        /// <summary>
        /// 操作説明の表示を消す
        /// </summary>
        public void Erase()
        {
            // Updateを回す必要がないのでオフに
            if (enabled)
            {
                // Each component flag and the text are written only when they would change.
                enabled = false;
            }

            // 操作説明(背景)をオフに
            if (m_Image_OperationGuide.enabled)
            {
                m_Image_OperationGuide.enabled = false;
            }

            // 操作説明の文字列を消す
            if (m_Text_OperationGuide.text != null)
            {
                m_Text_OperationGuide.text = null;
            }

            // 操作説明(テキスト)をオフに
            if (m_Text_OperationGuide.enabled)
            {
                m_Text_OperationGuide.enabled = false;
            }
        }

        /// <summary>
        /// 言語変更
        /// </summary>
        public void LanguageChange()
        {
            // テキストアセットから1行ずつ抽出
            var textAsset1 = m_TextAssets_OperationGuide_MouseAndKeyboard[(int)GManager.instance.m_SettingData.m_Language];
            m_StrArray_MouseAndKeyboard = TextManager.GetStrArray(textAsset1, "\r\n");
            var textAsset2 = m_TextAssets_OperationGuide_Gamepad[(int)GManager.instance.m_SettingData.m_Language];
            m_StrArray_Gamepad = TextManager.GetStrArray(textAsset2, "\r\n");
        }
    }
}
