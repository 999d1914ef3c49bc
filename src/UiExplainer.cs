/*
 * Shows a localized guide line for whichever UI element is passed in, using a background image and
 * a TextMeshPro text. Initialize waits for the GManager singleton, picks the guide TextAsset that
 * matches the current language setting and splits it into lines. Display then maps the element's
 * GameObject name to a fixed line number and shows that line, or hides the guide if the name is
 * unknown. The line order in each text file must therefore match the numbers returned by GetIndex.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.UI;
using TMPro;
using System.Diagnostics;

/// <summary>
/// このスクリプトはUI選択項目の説明を表示するスクリプト
/// NEW GAMEなどのそうごうUI空間にアタッチされている
/// </summary>
namespace ZaldaLia
{
    /// <summary>
    /// Exposed through the static instance so that other scripts can call Display, Erase and
    /// LanguageChange without holding a reference.
    /// </summary>
    public class UiExplainer : MonoBehaviour
    {
        /// <summary>
        /// Set in Awake with no check, so if several objects carry this component, whichever one
        /// wakes last becomes the instance.
        /// </summary>
        public static UiExplainer instance;


        // ガイド表示系
        [Header("ガイド表示用イメージ")]
        [SerializeField] private Image m_Image_Guide;

        [Header("ガイド表示用テキスト")]
        [SerializeField] private TextMeshProUGUI m_Text_Guide;

        [Header("テキストアセット(ガイド表示用)※言語順")]
        [SerializeField] private TextAsset[] m_TextAssets_Guide;
        /// <summary>
        /// Holds the split guide lines; entry N is the text shown for the UI name that GetIndex
        /// maps to N.
        /// </summary>
        private string[] m_StrArray_Guide;


        void Awake()
        {
            instance = this;
        }

        void Start()
        {
            // Runs as a coroutine because setup has to wait, one frame at a time, until
            // GManager.instance exists.
            StartCoroutine(Initialize());
        }

        private IEnumerator Initialize()
        {
            // ガイド表示用の設定
            m_Image_Guide.enabled = false;      // ガイド表示用の背景
            // Both parts start hidden and stay hidden until Display finds a known name.
            m_Text_Guide.enabled = false;       // ガイド表示用のテキスト

            while (GManager.instance == null) yield return null;

            // The language enum is cast to an int to index the asset array, so the assets must be
            // in the same order as the enum values.
            TextAsset t_GuideTextAsset = m_TextAssets_Guide[(int)GManager.instance.m_SettingData.m_Language];
            // Each line of the file, split on CRLF, becomes one guide entry. For example, the 11th
            // line (index 10) is the text for "Easy".
            m_StrArray_Guide = TextManager.GetStrArray(t_GuideTextAsset, "\r\n");

            // チュートリアルで使用するためここで消さない
            if (GManager.instance.m_GameData.m_CurScene != SceneName.オープニング &&
                GManager.instance.m_GameData.m_CurScene != SceneName.タイトル画面)
            {
                // The asset references are kept only in the opening and title scenes, where the
                // tutorial still uses them; in other scenes only the already-split lines remain.
                m_TextAssets_Guide = null;
            }
        }

        public void Display(GameObject target)
        {
            // The match is on the exact GameObject name, so renaming a UI object in the scene
            // silently stops its guide from showing.
            int index = GetIndex(target.name);

            if (index != -1)
            {
                m_Image_Guide.enabled = true;
                m_Text_Guide.enabled = true;
                // The index must be within the split lines, so every asset needs at least 85 lines
                // (indices 0 to 84).
                m_Text_Guide.text = m_StrArray_Guide[index];
            }
            else
            {
                m_Image_Guide.enabled = false;
                m_Text_Guide.enabled = false;
            }
        }

        /// <summary>
        /// UIオブジェクト名から番号割り振り
        /// </summary>
        private int GetIndex(string uiObjName)
        {
            // Exact, case-sensitive string match. Names such as "Sensitivity(Mouse)" must include
            // the parentheses as written.
            switch (uiObjName) 
            {
                // タイトルメニュー
                case "NewGame": return 0;
                case "LoadGame": return 1;
                case "Record": return 2;
                case "ClearTimeRecord": return 3;
                case "Setting": return 4;
                case "HowToPlay": return 5;
                case "Guideline": return 6;
                case "Introduction": return 7;
                case "Credit": return 8;
                case "Quit": return 9;

                // 難易度
                case "Easy": return 10;
                case "Normal": return 11;
                case "Hard": return 12;
                case "Nightmare": return 13;

                // リザルト(StartUp)
                case "StartUp": return 14;

                // リザルト(プレイ時間)
                case "PlayTime5H": return 15;
                case "PlayTime10H": return 16;

                // リザルト(スタート)
                case "StartCh1": return 17;
                case "StartCh2": return 18;
                case "StartCh3": return 19;

                // リザルト(討伐)
                case "DefeatExecutioner": return 20;

                // リザルト(スタート)
                case "StartCh4": return 21;
                case "DefeatReferee": return 22;
                case "StartCh5": return 23;
                case "DefeatGuardian": return 24;

                // リザルト(発見)
                case "FakeDream": return 25;

                // リザルト(Normalレベル)
                case "ClearEasyMode": return 26;
                case "ClearNormalMode": return 27;
                case "ClearHardMode": return 28;
                case "ClearNightmareMode": return 29;
                case "ClearOnce": return 30;
                case "Clear3Times": return 31;
                case "Clear5Times": return 32;

                // リザルト(タイム)
                case "ClearWithin5H": return 33;
                case "ClearWithin3H": return 34;
                case "ClearWithin1H": return 35;

                // リザルト(セーブ)
                case "ClearWithin10Save": return 36;
                case "ClearWithin5Save": return 37;
                case "ClearNoSave": return 38;

                // リザルト(強化)
                case "HandgunEnhanced": return 39;
                case "ShotgunEnhanced": return 40;
                case "SubMachineGunEnhanced": return 41;
                case "RifleEnhanced": return 42;
                case "MagnumEnhanced": return 43;

                // リザルト(カルマ)
                case "Over100000Karma": return 44;
                case "Over1MillionKarma": return 45;
                case "HpEnhanced": return 46;
                case "ItemSlotMaximumExpansion": return 47;

                // リザルト(討伐数)
                case "EnemyDefeatOver100": return 48;
                case "EnemyDefeatOver500": return 49;

                // 設定
                case "Language": return 50;
                case "Resolution": return 51;
                case "FullScreen": return 52;
                case "Vsync": return 53;
                case "Brightness": return 54;
                case "BGM": return 55;
                case "SE": return 56;
                case "MovieVolume": return 57;
                case "Sensitivity(Mouse)": return 58;
                case "Sensitivity(Gamepad)": return 59;
                case "AmbientOcclusion": return 60;
                case "Bloom": return 61;
                case "VolumeFog": return 62;
                case "WhiteDot": return 63;
                case "GuideDisplay": return 64;
                case "Reset": return 65;

                // クレジット
                case "HomePage": return 66;
                case "Blog": return 67;

                // ゲームメニュー
                case "Restart": return 68;
                case "ReturnToTitle": return 69;

                // 商人所
                case "Purchase": return 70;
                case "Sell": return 71;
                case "Reinforcement": return 72;
                case "Repair": return 73;

                // プレイヤー操作
                case "FlashLight": return 74;
                case "HoldWeapon": return 75;
                case "Attack": return 76;
                case "Reload": return 77;
                case "Scope": return 78;
                case "Guard": return 79;
                case "ShortcutKey": return 80;
                case "Action": return 81;
                case "TrialPart1": return 82;
                case "TrialPart2": return 83;
                case "TrialPart3": return 84;

                // -1 means no guide text is available; Display treats it as a signal to hide the
                // guide.
                default:
                    return -1;
            }
        }

        /// <summary>
        /// Clears the text and hides the background image, but leaves the text component enabled.
        /// </summary>
        public void Erase()
        {
            m_Text_Guide.text = null;
            m_Image_Guide.enabled = false;
        }

        /// <summary>
        /// Reloads the lines for the current language setting with the same CRLF split as
        /// Initialize, so text shown afterwards uses the new language.
        /// </summary>
        public void LanguageChange()
        {
            TextAsset _t_Temp = m_TextAssets_Guide[(int)GManager.instance.m_SettingData.m_Language];
            m_StrArray_Guide = TextManager.GetStrArray(_t_Temp, "\r\n");
        }

        /// <summary>
        /// The Conditional attribute compiles calls to this method only when UNITY_EDITOR is
        /// defined. Its warnings point to serialized references that were left unassigned.
        /// </summary>
        [Conditional("UNITY_EDITOR")]
        private void Debug()
        {
            if (m_Image_Guide == null) UnityEngine.Debug.LogWarning("UIガイド表示用イメージがアタッチされていない");
            if (m_Text_Guide == null) UnityEngine.Debug.LogWarning("UIガイド表示用テキストがアタッチされていない");
        }
    }
}
