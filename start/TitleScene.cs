using System;
using System.Linq;
using TMPro;
using UnityEngine;
using UnityEngine.UI;
using static ZaldaLia.Start.SceneKit;

namespace ZaldaLia.Start
{
    /// <summary>
    /// The title scene: TitleMenuController_ForTrial with every page it drives (each a plain class
    /// held in its serialized fields), their UI under the scene's canvas, and the common objects.
    /// Every page starts hidden; the main menu shows itself once the first input is known.
    /// Select targets are direct children of one parent per page (the mouse picks them by sibling
    /// index) and carry the names LanguageManager and UiExplainer look up; a page's highlight sits
    /// beside that parent, not in it.
    /// </summary>
    public static class TitleScene
    {
        /// <summary>The main entries, in the order of TitleMenu_MainMenu_ForTrial.Event (0 trial ... 9 quit).</summary>
        static readonly string[] s_MainEntries =
        {
            "NewGame", "LoadGame", "Record", "ClearTimeRecord", "Setting",
            "HowToPlay", "Guideline", "Introduction", "Credit", "Quit",
        };

        /// <summary>The languages, in the order of the Language enum.</summary>
        static readonly string[] s_Languages =
        {
            "Japanese", "English", "SimpleChinese", "TraditionalChinese", "Korean", "Russian",
            "Germany", "French", "Portuguese", "Spanish", "Italian", "Turkish",
        };

        /// <summary>The achievements' icons, in the order of the Achievement enum, named as UiExplainer knows them.</summary>
        static readonly string[] s_AchievementIcons =
        {
            "StartUp", "PlayTime5H", "PlayTime10H", "StartCh1", "StartCh2", "StartCh3", "DefeatExecutioner",
            "StartCh4", "DefeatReferee", "StartCh5", "DefeatGuardian", "FakeDream",
            "ClearEasyMode", "ClearNormalMode", "ClearHardMode", "ClearNightmareMode", "ClearOnce", "Clear3Times", "Clear5Times",
            "ClearWithin5H", "ClearWithin3H", "ClearWithin1H", "ClearWithin10Save", "ClearWithin5Save", "ClearNoSave",
            "HandgunEnhanced", "ShotgunEnhanced", "SubMachineGunEnhanced", "RifleEnhanced", "MagnumEnhanced",
            "Over100000Karma", "Over1MillionKarma", "HpEnhanced", "ItemSlotMaximumExpansion", "EnemyDefeatOver100", "EnemyDefeatOver500",
        };

        /// <summary>The controls on the first how-to-play page: a 3-wide grid whose last row holds two.</summary>
        static readonly string[] s_Controls =
        {
            "Switch", "View", "PlayerMove", "Run", "Crouch", "QuickTurn", "FlashLight", "HoldWeapon", "Attack",
            "Reload", "Scope", "Guard", "ShortcutKey", "Action", "OpenStatusMenu", "OpenPauseMenu", "OpenMapMenu",
        };

        /// <summary>The setting rows, named as SettingMenu and UiExplainer know them; the second value says how the value is shown.</summary>
        static readonly (string name, Value value)[] s_SettingRows =
        {
            ("Language", Value.None), ("Resolution", Value.Text), ("FullScreen", Value.Text), ("Vsync", Value.Text),
            ("Brightness", Value.Slider2), ("BGM", Value.Slider1), ("SE", Value.Slider1), ("MovieVolume", Value.Slider1),
            ("Sensitivity(Mouse)", Value.Slider1), ("Sensitivity(Gamepad)", Value.Slider2), ("AmbientOcclusion", Value.Text),
            ("Bloom", Value.Text), ("VolumeFog", Value.Text), ("WhiteDot", Value.Text), ("GuideDisplay", Value.Text), ("Reset", Value.None),
        };

        enum Value { None, Text, Slider1, Slider2 }

        public static void Build()
        {
            CommonUi.Parts common = CommonUi.Build();
            Transform canvas = common.Canvas;

            TitleMenuController_ForTrial controller = Add<TitleMenuController_ForTrial>("TitleMenuController");
            T Page<T>(string field) => (T)SerializedFields.Get(controller, field);

            // メイン
            GameObject main = Menu("MainMenu", canvas);
            Transform mainTargets = Targets(main, new Vector2(960f, 700f), s_MainEntries);
            Set(Page<TitleMenu_MainMenu_ForTrial>("m_Main"),
                ("m_Menu", main), ("m_SelectTargetsParent", mainTargets),
                ("m_SelectTargets", Children(mainTargets)), ("m_Highlight", Highlight(main)));

            // 体験版バージョン選択
            GameObject trial = Menu("TrialVersionSelectMenu", canvas, "TrialVersionSelect");
            Transform trialTargets = Targets(trial, new Vector2(960f, 700f), "TrialPart1", "TrialPart2", "TrialPart3");
            Set(Page<TitleMenu_TrialVersionSelectMenu>("m_TrialVersionSelect"),
                ("m_Menu", trial), ("m_SelectTargets", Children(trialTargets)), ("m_Hightlight", Highlight(trial)));

            // 難易度選択
            GameObject difficulty = Menu("DifficultySelectMenu", canvas, "DifficultySelect");
            Transform difficultyTargets = Targets(difficulty, new Vector2(960f, 700f), "Easy", "Normal", "Hard");
            Set(Page<TitleMenu_DifficultySelectMenu_ForTrial>("m_DifficultySelect"),
                ("m_Menu", difficulty), ("m_SelectTargetsParent", difficultyTargets),
                ("m_SelectTargets", Children(difficultyTargets)), ("m_Highlight", Highlight(difficulty)));

            // ロード: ten slots, labelled from the save files when the title starts.
            GameObject load = Menu("LoadMenu", canvas, "SaveData");
            Transform slots = Obj("Targets", load.transform).transform;
            for (int i = 0; i < 10; i++) Text("Slot" + i, slots, new Vector2(960f, 760f - 40f * i));
            Set(Page<TitleMenu_LoadMenu>("m_LoadMenu"),
                ("m_Menu", load), ("m_SelectTargetsParent", slots),
                ("m_SelectTargets", Children(slots)), ("m_Highlight", Highlight(load)));

            BuildRecord(Page<TitleMenu_RecordMenu>("m_Record"), canvas);
            BuildClearTimeRecord(Page<ClearTimeRecordMenu>("m_ClearTimeRecord"), canvas);
            BuildSetting(Page<TitleMenu_SettingMenu>("m_Setting"), canvas);

            // 言語選択: a 6 x 2 grid, row by row, in the order of the Language enum.
            GameObject language = Menu("LanguageSelectMenu", canvas, "LanguageSelect");
            Transform languageTargets = Obj("Targets", language.transform).transform;
            for (int i = 0; i < s_Languages.Length; i++)
                Text(s_Languages[i], languageTargets, new Vector2(760f + 400f * (i % 2), 760f - 60f * (i / 2)), s_Languages[i], true);
            Set(Page<TitleMenu_LanguageSelectMenu>("m_LanguageSelect"),
                ("m_Menu", language), ("m_SelectTargetsParent", languageTargets),
                ("m_SelectTargets", Children(languageTargets)), ("m_Highlight", Highlight(language)));

            BuildHowToPlay(Page<TitleMenu_HowToPlayMenu>("m_HowToPlay"), canvas);

            // ガイドライン: one file holding every language.
            GameObject guideline = Menu("GuidelineMenu", canvas, "Guideline");
            Set(Page<TitleMenu_GuidelineMenu>("m_Guideline"),
                ("m_Menu", guideline), ("m_TextAsset", TextFile("Guideline.txt")),
                ("m_Text", Text("GuidelineText", guideline.transform, new Vector2(960f, 540f))));

            // 紹介: two links.
            GameObject introduction = Menu("IntroductionMenu", canvas, "Introduction");
            Transform links = Targets(introduction, new Vector2(960f, 600f), "HomePage", "Blog");
            Set(Page<TitleMenu_IntroductionMenu>("m_Introduction"),
                ("m_Menu", introduction), ("m_SelectTargetsParent", links),
                ("m_SelectTargets", Children(links)), ("m_Highlight", Highlight(introduction)));

            // クレジット
            GameObject credit = Menu("CreditMenu", canvas);
            Set(Page<TitleMenu_CreditMenu>("m_Credit"),
                ("m_Menu", credit), ("m_Text", Text("CreditText", credit.transform, new Vector2(960f, 540f))),
                ("m_TextAssetArray", PerLanguage("Credit.txt")));

            // 終了: 0 quits, 1 goes back.
            GameObject exit = Menu("ExitMenu", canvas, "Quit?");
            Transform answers = Targets(exit, new Vector2(960f, 600f), "Yes", "No");
            Set(Page<TitleMenu_ExitMenu>("m_Exit"),
                ("m_Menu", exit), ("m_SelectTargetsParent", answers),
                ("m_SelectTargets", Children(answers)), ("m_Highlight", Highlight(exit)));
        }

        /// <summary>実績: one icon per achievement in a 4 x 9 grid, row by row, and the totals (the counts carry their own labels).</summary>
        static void BuildRecord(TitleMenu_RecordMenu page, Transform canvas)
        {
            GameObject menu = Menu("RecordMenu", canvas, "Record");
            Transform icons = Obj("Targets", menu.transform).transform;
            for (int i = 0; i < s_AchievementIcons.Length; i++)
                Image(s_AchievementIcons[i], icons, new Vector2(520f + 110f * (i % 9), 760f - 60f * (i / 9)));
            Set(page,
                ("m_Menu", menu), ("m_SelectTargetsParent", icons), ("m_SelectTargets", Children(icons)), ("m_Highlight", Highlight(menu)),
                ("m_TotalPlayTimeText", Text("TotalPlayTime", menu.transform, new Vector2(960f, 440f))),
                ("m_EnemyDefeatCountText", Text("EnemyDefeatCount", menu.transform, new Vector2(960f, 400f))),
                ("m_ClearCountText", Text("ClearCount", menu.transform, new Vector2(960f, 360f))));
        }

        /// <summary>クリアタイム: the difficulty between its two arrows (0 left, 1 right) and ten times.</summary>
        static void BuildClearTimeRecord(ClearTimeRecordMenu page, Transform canvas)
        {
            GameObject menu = Menu("ClearTimeRecordMenu", canvas, "ClearTimeRecord");
            GameObject left = Text("Left", menu.transform, new Vector2(760f, 820f), "<").gameObject;
            TextMeshProUGUI difficultyName = Text("DifficultyName", menu.transform, new Vector2(960f, 820f));
            GameObject right = Text("Right", menu.transform, new Vector2(1160f, 820f), ">").gameObject;
            TextMeshProUGUI[] times = Enumerable.Range(0, 10)
                .Select(i => Text("ClearTime" + (i + 1), menu.transform, new Vector2(960f, 760f - 40f * i))).ToArray();
            Set(page,
                ("m_Menu", menu), ("m_DifficultyText", difficultyName),
                ("m_TextArray", times), ("m_SelectTargetForKeyboard", new[] { left, right }));
        }

        /// <summary>
        /// 設定: one row a setting (SettingMenu reads the rows by name); a value row holds 0 lower,
        /// 1 raise and 2 the value (a text, or a slider over the setting's range).
        /// </summary>
        static void BuildSetting(TitleMenu_SettingMenu page, Transform canvas)
        {
            GameObject menu = Menu("SettingMenu", canvas, "Setting");
            Transform rows = Obj("Targets", menu.transform).transform;
            for (int i = 0; i < s_SettingRows.Length; i++)
            {
                var (name, value) = s_SettingRows[i];
                float y = 820f - 40f * i;
                // BGM and SE have no line of their own in the UI text; their labels stay as written.
                bool translated = name != "BGM" && name != "SE";
                Transform row = Text(name, rows, new Vector2(700f, y), name, translated).transform;
                if (value == Value.None) continue;
                Text("Lower", row, new Vector2(1000f, y), "<");
                Text("Raise", row, new Vector2(1300f, y), ">");
                if (value == Value.Text)
                {
                    Text("Value", row, new Vector2(1150f, y));
                }
                else
                {
                    GameObject slider = Obj("Value", row);
                    slider.transform.position = new Vector2(1150f, y);
                    slider.AddComponent<Slider>().maxValue = value == Value.Slider2 ? 2f : 1f;
                }
            }
            SettingMenu setting = (SettingMenu)SerializedFields.Get(page, "m_Setting");
            Set(setting, ("m_Menu", menu), ("m_SelectTargetsParent", rows), ("m_Highlight", Highlight(menu)));
        }

        /// <summary>操作説明: page 0 the controls (the select targets), page 1 the conditions.</summary>
        static void BuildHowToPlay(TitleMenu_HowToPlayMenu page, Transform canvas)
        {
            GameObject menu = Menu("HowToPlayMenu", canvas);
            GameObject controls = Obj("Page1", menu.transform, false);
            Text("HowToPlayMenuTitle1", controls.transform, new Vector2(960f, 880f), "HowToPlayMenuTitle1", true);
            Transform targets = Obj("Targets", controls.transform).transform;
            for (int i = 0; i < s_Controls.Length; i++)
                Text(s_Controls[i], targets, new Vector2(660f + 300f * (i % 3), 800f - 50f * (i / 3)), s_Controls[i], true);
            GameObject conditions = Obj("Page2", menu.transform, false);
            Text("HowToPlayMenuTitle2", conditions.transform, new Vector2(960f, 880f), "HowToPlayMenuTitle2", true);
            Column(conditions.transform, new Vector2(960f, 800f), "NormalCondition", "PoisonCondition", "BleedCondition", "WeakenCondition");
            Set(page,
                ("m_Menu", menu), ("m_PageArray", new[] { controls, conditions }),
                ("m_SelectTargetParent", targets), ("m_Highlight", Highlight(menu)));
        }

        /// <summary>A page's root, hidden until the page opens, with its translated heading.</summary>
        static GameObject Menu(string name, Transform canvas, string heading = null)
        {
            GameObject menu = Obj(name, canvas, false);
            if (heading != null) Text(heading, menu.transform, new Vector2(960f, 880f), heading, true);
            return menu;
        }

        /// <summary>The select targets of a page: translated texts in a column under one parent.</summary>
        static Transform Targets(GameObject menu, Vector2 top, params string[] names)
        {
            Transform parent = Obj("Targets", menu.transform).transform;
            Column(parent, top, names);
            return parent;
        }

        static GameObject[] Children(Transform parent) => UiHelper_GetArrayFromParent.GetGameObjectArray(parent);

        /// <summary>The page's highlight image (beside its targets' parent) in a HighlightController.</summary>
        static HighlightController Highlight(GameObject menu)
        {
            SceneKit.Highlight(menu.transform);
            return BootScene.HighlightOf(menu.transform);
        }
    }
}
