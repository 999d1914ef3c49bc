/*
 * Localizes the UI text by loading one text asset per language, where each line is a string and
 * the line index is the lookup key. Once GManager exists, Apply writes lines into every
 * TextMeshProUGUI tagged TranslateTarget according to its object name. It then caches the lines
 * whose index matches a difficulty UiName so other code can fetch them later through
 * GetReuseUiNameStr. The static instance is set in Awake, and the cache is rebuilt on each Apply.
 */
using System.Collections;
using System.Collections.Generic;
using TMPro;
using UnityEngine;

namespace ZaldaLia
{
    public class LanguageManager : MonoBehaviour
    {
        /// <summary>
        /// Set in Awake; the last LanguageManager to wake is the one other code reaches.
        /// </summary>
        public static LanguageManager instance;
        /// <summary>
        /// Cache of difficulty labels for the current language, filled by Apply and empty before it
        /// runs.
        /// </summary>
        private List<ReuseData> m_List = new List<ReuseData>();

        /// <summary>
        /// Indexed by the numeric value of the language setting, so the array order has to match
        /// that enum.
        /// </summary>
        [Header("テキストアセット(UI表示)配列[言語番号]")]
        [SerializeField] private TextAsset[] m_TextAssets = null;

		/// <summary>
		/// Pairs a UiName with its translated line; GetIndex searches a list of these by name.
		/// </summary>
		class ReuseData
		{
            private UiName m_UiName;
            private string m_Str;

            public ReuseData(UiName uiName, string str)
			{
                m_UiName = uiName;
                m_Str = str;
			}

            /// <summary>
            /// Returns the stored string only when uiName matches this entry, and null with false
            /// otherwise.
            /// </summary>
            public bool Get(UiName uiName, out string str)
            {
                if (m_UiName != uiName)
				{
                    str = null;
                    return false;
				}

                str = m_Str;
                return true;
            }

            /// <summary>
            /// Selects which UiName values are cached: only the four difficulty names, so every
            /// other line is discarded after Apply.
            /// </summary>
            public static bool Check(UiName uiName)
			{
                switch(uiName)
				{
                    case UiName.イージー:
                        return true;

                    case UiName.ノーマル:
                        return true;

                    case UiName.ハード:
                        return true;
                    
                    case UiName.最高難易度:
                        return true;

                    default:
                        return false;
				}
			}

            /// <summary>
            /// Linear search that returns the first entry with this name; with no match it yields
            /// null and false.
            /// </summary>
            public static bool GetIndex(List<ReuseData> list, UiName uiName, out string str)
			{
                for (int i = 0; i < list.Count; i++)
                {
                    if (list[i].m_UiName == uiName)
                    {
                        str = list[i].m_Str;
                        return true;
                    }
                }

                str = null;
                return false;
            }
        }

        private void Awake()
        {
            instance = this;
        }

        private void Start()
        {
            StartCoroutine(ApplySetting());
        }

        private IEnumerator ApplySetting()
        {
            // Polls once per frame until GManager has an instance, since Apply reads its settings
            // and scene data.
            while (GManager.instance == null)
            {
                yield return null;
            }

            // オープニングから始まっていたら、初回起動の時の言語を適用させるために、オブジェクトを見つけるのは時間がかかるので、後処理をしないで適用する。
            if (GManager.instance.m_GameData.m_CurScene == SceneName.オープニング || (int)GManager.instance.m_GameData.m_CurScene == 0)
			{
                Apply(false);
			}
            // オープニング以外で直接始まっていたら後処理をする。テストプレイ用。
            else
			{
                Apply(true);
			}
        }

        /// <summary>
        /// When cleanUp is true, the reference to the text assets is dropped once the lines are
        /// applied.
        /// </summary>
        public void Apply(bool cleanUp)
        {
            // テキストを一行ずつに分ける
            string[] textLines = TextManager.GetStrArray(m_TextAssets[(int)GManager.instance.m_SettingData.m_Language], "\r\n");

            // シーン上のオブジェクト全て
            TextMeshProUGUI[] uiTexts = FindObjectsOfType<TextMeshProUGUI>(true);

            // FindObjectsOfType with true includes inactive objects, so hidden menus are
            // translated too; objects without the TranslateTarget tag are left as they are.
            for (int i = 0; i < uiTexts.Length; i++)
            {
                // Names that GetUiNumber does not know return -1 and keep their text. For example,
                // an object named Easy gets textLines[10], the eleventh line of the asset.
                if (uiTexts[i].CompareTag("TranslateTarget"))
                {
                    // オブジェクト名
                    string uiName = uiTexts[i].name;

                    // オブジェクト名から複数言語テキスト行数へ変換
                    int num = GetUiNumber(uiName);

                    // テキストを書き換える
                    if (num >= 0) uiTexts[i].text = textLines[num];
                }
            }

            // リストの中身を空にする
            m_List.Clear();

            // Walks every line index and treats it as a UiName, so the enum's numeric values are
            // the line numbers of the asset.
            for (int i = 0; i < textLines.Length; i++)
            {
                if (ReuseData.Check((UiName)i))
                {
                    // For each accepted index, the line at that same index is stored.
                    // GetReuseUiNameStr(ハード) therefore returns the line whose number equals
                    // (int)UiName.ハード.
                    m_List.Add(new ReuseData((UiName)i, textLines[i]));
                }
            }

            // テキストデータを破棄してメモリを解放する。
            if (cleanUp) m_TextAssets = null;
        }

        /// <summary>
        /// Maps a TranslateTarget object's name to a zero-based line index in the language asset.
        /// Matching is exact and case-sensitive, so a renamed object falls through to -1.
        /// </summary>
        private int GetUiNumber(string uiObjName)
        {
            switch (uiObjName)
            {
                case "NewGame": return 0;
                case "LoadGame": return 1;
                case "Record": return 2;
                case "Setting": return 3;
                case "HowToPlay": return 4;
                case "Guideline": return 5;
                case "Introduction": return 6;
                case "Credit": return 7;
                case "Quit": return 8;
                case "DifficultySelect": return 9;
                case "Easy": return 10;
                case "Normal": return 11;
                case "Hard": return 12;
                case "Nightmare": return 13;
                case "SaveData": return 14;
                case "Language": return 15;
                case "Resolution": return 16;
                case "FullScreen": return 17;
                case "Brightness": return 18;
                case "Sensitivity(Mouse)": return 19;
                case "Sensitivity(Gamepad)": return 20;
                case "AmbientOcclusion": return 21;
                case "Bloom": return 22;
                case "WhiteDot": return 23;
                case "GuideDisplay": return 24;
                case "Default": return 25;
                case "LanguageSelect": return 26;
                case "Japanese": return 27;
                case "English": return 28;
                case "SimpleChinese": return 29;
                case "TraditionalChinese": return 30;
                case "Korean": return 31;
                case "Russian": return 32;
                case "Germany": return 33;
                case "French": return 34;
                case "Portuguese": return 35;
                case "Spanish": return 36;
                case "Italian": return 37;
                case "Turkish": return 38;
                case "HomePage": return 39;
                case "Blog": return 40;
                case "Yes": return 41;
                case "No": return 42;
                case "Restart": return 43;
                case "ReturnToTitle": return 44;
                case "ReturnToTitle?": return 45;
                case "AnyUnsavedDataWillBeLost": return 46;
                case "Quit?": return 47;
                case "Purchase": return 48;
                case "Sell": return 49;
                case "Reinforcement": return 50;
                case "Repair": return 51;
                case "Reinforcement?": return 52;
                case "Repair?": return 53;
                case "Storage": return 54;
                case "Possession": return 55;
                case "TakeOut": return 56;
                case "Move": return 57;
                case "Save": return 58;
                case "Save?": return 59;
                case "Use": return 60;
                case "Equip": return 61;
                case "Unequip": return 62;
                case "Investigate": return 63;
                case "Combine": return 64;
                case "Replace": return 65;
                case "ShortcutKeyRegistration": return 66;
                case "Cancel": return 67;
                case "Use?": return 68;
                case "Combine?": return 69;
                case "HowToPlayMenuTitle1": return 70;
                case "Switch": return 71;
                case "View": return 72;
                case "PlayerMove": return 73;
                case "Run": return 74;
                case "Crouch": return 75;
                case "QuickTurn": return 76;
                case "FlashLight": return 77;
                case "HoldWeapon": return 78;
                case "Attack": return 79;
                case "Reload": return 80;
                case "Scope": return 81;
                case "Guard": return 82;
                case "ShortcutKey": return 83;
                case "Action": return 84;
                case "OpenStatusMenu": return 85;
                case "OpenPauseMenu": return 86;
                case "OpenMapMenu": return 87;
                case "HowToPlayMenuTitle2": return 88;
                case "NormalCondition": return 89;
                case "PoisonCondition": return 90;
                case "BleedCondition": return 91;
                case "WeakenCondition": return 92;
                case "ClearTimeRecord": return 93;
                case "Pause": return 94;
                case "Difficulty": return 95;
                case "MovieVolume": return 96;
                case "GameOver": return 97;
                case "Vsync": return 98;
                case "VolumeFog": return 99;
                case "Reset": return 100;
                case "TrialVersionSelect": return 101;
                case "TrialPart1": return 102;
                case "TrialPart2": return 103;
                case "TrialPart3": return 104;
                default:
                    break;
            }

			// Unmatched names end here; -1 tells Apply to skip the object.
			return -1;
        }

        /// <summary>
        /// Returns the cached line for a difficulty name. It returns null when the name is not one
        /// of the four cached names or when Apply has not run yet.
        /// </summary>
        public string GetReuseUiNameStr(UiName uiName)
        {
            string str;

            if (ReuseData.GetIndex(m_List, uiName, out str))
            {
                return str;
            }

            return null;
        }
    }
}
