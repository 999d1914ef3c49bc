/*
 * Drives the title by gamepad and mouse commands through Run and checks the visible texts, the
 * active scene and the saved data. ToTitle runs a first launch up to the title and can seed data
 * before the title is built. Open moves the cursor down from wherever it stands and decides, so
 * counts after a Cancel start from the entry left open. To prove a value was saved rather than
 * only held in memory, the tests replace GManager's data with a fresh object before
 * DataManager.Load.
 */
using System.Linq;
using UnityEngine;
using Xunit;
using ZaldaLia.Start;
using static ZaldaLia.Tests.TestPaths;

namespace ZaldaLia.Tests
{
    /// <summary>Jobs 3 to 10 through the start: first launch, the title's pages, their links and exit.</summary>
    public class TitleTests : GameTest
    {
        /// <summary>First launch with the gamepad: the first language, the movie skipped, the loading passed.</summary>
        static void ToTitle(System.Action beforeTitle = null)
        {
            Scenes.Start();
            // The hook runs after Scenes.Start but before any input, so the saves and common data
            // it writes exist when the title and its lists are built.
            beforeTitle?.Invoke();
            // The DOWN comes before the first decision, which picks the first language; the next
            // two decisions skip the movie and pass the loading.
            Run("UI/DOWN gamepad", "UI/DECISION_GAMEPAD gamepad", "wait 20", "UI/DECISION_GAMEPAD gamepad", "wait 20", "UI/DECISION_GAMEPAD gamepad");
            Assert.Equal("Title", Engine.ActiveSceneName);
        }

        /// <summary>Moves the main menu's cursor down to an entry (0 new game ... 9 quit) and opens it.</summary>
        static void Open(int entry)
        {
            // Counts from the current cursor: after returning from Introduction (entry 7), Open(2)
            // lands on entry 9, Quit.
            for (int i = 0; i < entry; i++) Program.Run("UI/DOWN gamepad");
            Program.Run("UI/DECISION_GAMEPAD gamepad");
        }

        [Fact]
        public void FirstLaunchSavesTheChosenLanguageAndADecisionSkipsTheMovie()
        {
            Scenes.Start();
            // RIGHT moves off the first language; the language chosen is checked after the reload
            // below.
            Run("UI/DOWN gamepad", "UI/RIGHT gamepad", "UI/DECISION_GAMEPAD gamepad", "wait 20");
            Assert.Contains("[A] Skip", Screen());
            Assert.True(Object.FindObjectOfType<UnityEngine.Video.VideoPlayer>().isPlaying);

            // A decision while the movie plays skips it, and the prompt turns to Continue.
            Run("UI/DECISION_GAMEPAD gamepad");
            Assert.Contains("[A] Continue", Screen());
            Assert.DoesNotContain("[A] Skip", Screen());
            Run("UI/DECISION_GAMEPAD gamepad");
            Assert.Equal("Title", Engine.ActiveSceneName);

            // A fresh SettingData before Load means the asserted values can only come from the
            // saved settings.
            GManager.instance.m_SettingData = new SettingData();
            Assert.True(DataManager.Load(DataManager.Data.設定データ));
            Assert.Equal((true, Language.英語), (GManager.instance.m_SettingData.m_Initialized, GManager.instance.m_SettingData.m_Language));
        }

        [Fact]
        public void ALaterLaunchGoesStraightToTheMovieWhichPlaysToItsEnd()
        {
            ToTitle();
            // Reset clears the running game but keeps the saved settings, so this launch finds
            // m_Initialized and skips the language choice.
            Engine.Reset();
            Scenes.Start();
            Run("wait 20");
            Assert.Contains("[Left Click] Skip", Screen());
            Assert.DoesNotContain("Select Language", Screen());

            // Unskipped, the two-second movie plays on, then the loading ends.
            Run("wait 60");
            Assert.Contains("[Left Click] Skip", Screen());
            Run("wait 300");
            Assert.Contains("[Left Click] Continue", Screen());
            Assert.DoesNotContain("[Left Click] Skip", Screen());
            Run("UI/DECISION_MOUSE mouse");
            Assert.Equal("Title", Engine.ActiveSceneName);
        }

        [Fact]
        public void TitleTextsGuideAndExplanationFollowTheNamesTheSelectionAndTheDevice()
        {
            ToTitle();
            Assert.Contains("Load Game", Screen());
            Assert.Contains("[D-Pad] Select  [A] Decide", Screen());
            Assert.Contains("Start a new game.", Screen());

            Run("UI/DOWN gamepad");
            Assert.Contains("Continue from saved data.", Screen());
            Assert.DoesNotContain("Start a new game.", Screen());

            // The mouse takes over: the guide turns to mouse and keys; the explanation follows the pointer.
            Run("point Records", "point Settings");
            Assert.Contains("Change the game settings.", Screen());
            Assert.Contains("[Mouse] Select  [Left Click] Decide", Screen());
        }

        /// <summary>The third trial part starts a plain new game (the first two take the trial's new game, whose items StartGameTests checks).</summary>
        [Fact]
        public void TheThirdTrialPartLoadsItsAreaWithTheChosenDifficultyAndNoItems()
        {
            ToTitle();
            Open(0);
            // Two DOWN moves pick the third part.
            Run("UI/DOWN gamepad", "UI/DOWN gamepad", "UI/DECISION_GAMEPAD gamepad");
            // The difficulty enum's value is used as the cursor count, so the enum order must
            // match the order of the list.
            Open((int)Difficulty.ハード);
            Run("wait 100", "UI/DECISION_GAMEPAD gamepad", "wait 100");

            Assert.Equal(new SceneManager().GetSceneNameStr(SceneName.駅_通常世界), Engine.ActiveSceneName);
            GameData data = GManager.instance.m_GameData;
            Assert.Equal((SceneName.駅_通常世界, Difficulty.ハード), (data.m_CurScene, data.m_Difficulty));
            Assert.Equal(ModeManager.Mode.ゲーム, ModeManager.m_CurMode);
            // Every possession holds 未登録, so no item was given.
            Assert.All(data.m_ItemsInPossession, i => Assert.Equal(ItemName.未登録, i.m_ItemName));
        }
    
        [Fact]
        public void LoadListsTheSavedSlotRefusesAnEmptyOneAndLoadsTheSavedArea()
        {
            ToTitle(() =>
            {
                GManager.instance.NewGame();
                GManager.instance.m_GameData.m_CurScene = SceneName.裁判所地下1階;
                GManager.instance.m_GameData.m_Money = 1234;
                GManager.instance.m_GameData.m_Text = "Court B1 / 00:12:34";
                DataManager.Save(DataManager.Data.ゲームデータ, 1);
                // A second NewGame after saving clears memory, so the money of 0 checked below
                // shows that nothing was loaded yet.
                GManager.instance.NewGame();
            });
            Open(1);
            Assert.Contains("Court B1 / 00:12:34", Screen());

            // The cursor starts on slot 0, which is empty: the list stays up and the money stays
            // 0.
            Run("UI/DECISION_GAMEPAD gamepad", "wait 50");
            Assert.Contains("Court B1 / 00:12:34", Screen());
            Assert.Equal(0, GManager.instance.m_GameData.m_Money);

            // DOWN to slot 1, decide, then the loading's button.
            Run("UI/DOWN gamepad", "UI/DECISION_GAMEPAD gamepad", "wait 100", "UI/DECISION_GAMEPAD gamepad", "wait 50");
            Assert.Equal(new SceneManager().GetSceneNameStr(SceneName.裁判所地下1階), Engine.ActiveSceneName);
            Assert.Equal(1234, GManager.instance.m_GameData.m_Money);
        }

        [Fact]
        public void RecordsShowTotalsAndWhichAchievementsAreUnlocked()
        {
            ToTitle(() =>
            {
                CommonData common = GManager.instance.m_CommonData;
                (common.m_TotalPlayTime_Hour, common.m_TotalPlayTime_Min, common.m_TotalPlayTime_Sec) = (2, 5, 9.7f);
                (common.m_EnemyDefeatCount, common.m_ClearCount) = (42, 3);
            });
            Open(2);
            Color Icon(string name) => GameObject.Find(name).GetComponent<UnityEngine.UI.Image>().color;
            // Black marks a locked achievement icon and white an unlocked one.
            Assert.Equal(Color.black, Icon("ClearHardMode"));
            Run("UI/CANCEL gamepad");
            BitCalculator.FlagChange(Achievement.ハードモードクリア);
            // After Cancel the cursor is still on Records, so Open(0) reopens it with the flag now
            // set.
            Open(0);

            string[] screen = Screen();
            Assert.Contains("02:05:09", screen);
            Assert.Contains(screen, t => t.EndsWith("/42"));
            Assert.Contains(screen, t => t.EndsWith("/3"));
            Assert.Equal(Color.white, Icon("ClearHardMode"));
            Assert.Equal(Color.black, Icon("ClearEasyMode"));
        }

        [Theory]
        [InlineData(false, "Hard")]
        [InlineData(true, "00:30:00")]
        public void ClearTimesShowPerDifficultyAndTheFourthOnlyAfterAHardClear(bool hardCleared, string leftOfEasy)
        {
            ToTitle(() =>
            {
                CommonData common = GManager.instance.m_CommonData;
                // Group 1 is the page right of Easy (50 minutes) and group 3 the fourth difficulty
                // (30 minutes).
                common.m_ClearTimeGroupArray[1].Update(0, new ClearTime(0, 50, 0, false));
                common.m_ClearTimeGroupArray[3].Update(0, new ClearTime(0, 30, 0, false));
                // Known when the title is built, a hard clear unlocks the fourth difficulty.
                if (hardCleared) BitCalculator.FlagChange(Achievement.ハードモードクリア);
            });
            Open(3);
            Assert.Contains("Easy", Screen());
            Assert.Contains("--:--:--", Screen());
            // With the flag, moving left from Easy wraps onto the fourth group and shows its time;
            // without it, the page shows "Hard".
            Run("UI/LEFT gamepad");
            Assert.Contains(leftOfEasy, Screen());
            Run("UI/RIGHT gamepad");
            Assert.Contains("Easy", Screen());
            Run("UI/RIGHT gamepad");
            Assert.Contains("00:50:00", Screen());
        }

        [Fact]
        public void ASettingChangedOnTheTitleIsShownSavedAndAppliedOnBack()
        {
            ToTitle();
            Open(4);
            // Three DOWN moves reach V-Sync, and RIGHT turns it off; vSyncCount stays 1 until
            // Cancel applies it.
            Run("UI/DOWN gamepad", "UI/DOWN gamepad", "UI/DOWN gamepad", "UI/RIGHT gamepad");
            Assert.Contains("OFF", Screen());
            Assert.Equal(1, QualitySettings.vSyncCount);

            Run("UI/CANCEL gamepad");
            Assert.Contains("New Game", Screen());
            Assert.Equal(0, QualitySettings.vSyncCount);
            GManager.instance.m_SettingData = new SettingData();
            Assert.True(DataManager.Load(DataManager.Data.設定データ));
            Assert.False(GManager.instance.m_SettingData.m_Vsync);
        }

        [Fact]
        public void ALanguageChosenInTheSettingsIsSavedAndItsTextsReplaceTheShownOnes()
        {
            ToTitle();
            // This scene's English file names the settings entry otherwise.
            string[] lines = Text("UiText.txt").text.Split("\r\n");
            // Index 3 holds the settings entry's text, as the "Options" check after the change
            // shows.
            lines[3] = "Options";
            var assets = (TextAsset[])SerializedFields.Get(LanguageManager.instance, "m_TextAssets");
            // The English text asset is replaced in the manager's array, so choosing English loads
            // the edited lines.
            assets[(int)Language.英語] = new TextAsset(string.Join("\r\n", lines));

            Open(4);
            // Decide on the language row, move RIGHT, decide.
            Run("UI/DECISION_GAMEPAD gamepad", "UI/RIGHT gamepad", "UI/DECISION_GAMEPAD gamepad");
            GManager.instance.m_SettingData = new SettingData();
            Assert.True(DataManager.Load(DataManager.Data.設定データ));
            Assert.Equal(Language.英語, GManager.instance.m_SettingData.m_Language);

            Run("UI/CANCEL gamepad", "UI/CANCEL gamepad");
            Assert.Contains("Options", Screen());
            Assert.DoesNotContain("Settings", Screen());
        }

        [Fact]
        public void HowToPlayGuidelineAndCreditsShowTheirPagesAndGoBack()
        {
            ToTitle();
            Open(5);
            Assert.Contains("Quick Turn", Screen());
            Run("UI/DECISION_GAMEPAD gamepad");
            Assert.DoesNotContain("Quick Turn", Screen());
            Assert.Contains("Poison", Screen());
            Run("UI/CANCEL gamepad");
            Assert.Contains("Streaming Guideline", Screen());

            Open(1);
            Assert.Contains("You may stream this game and post videos of it.", Screen());
            Run("UI/CANCEL gamepad");
            Open(2);
            Assert.Contains(Screen(), t => t.StartsWith("Credits"));
            Run("UI/CANCEL gamepad");
            Assert.Contains("New Game", Screen());
        }

        [Fact]
        public void IntroductionOpensItsLinksAndQuitSavesTheCommonDataThenQuitsOnlyOnYes()
        {
            ToTitle();
            Open(7);
            // The two links are recorded in Engine.OpenedUrls in the order they were opened.
            Run("UI/DECISION_GAMEPAD gamepad", "UI/DOWN gamepad", "UI/DECISION_GAMEPAD gamepad");
            Assert.Equal(new[] { "https://studio-site.example/", "https://studio-blog.example/" }, Engine.OpenedUrls);
            Run("UI/CANCEL gamepad");

            // Set after the title is built, so the only way this value can survive the reload
            // below is through the save made by Quit.
            GManager.instance.m_CommonData.m_EnemyDefeatCount = 7;
            Open(2);
            // DOWN moves to No, so the game stays on the title; Open(0) then reopens Quit and its
            // first choice quits.
            Run("UI/DOWN gamepad", "UI/DECISION_GAMEPAD gamepad");
            Assert.False(Engine.QuitRequested);
            Assert.Contains("New Game", Screen());
            Open(0);
            Run("UI/DECISION_GAMEPAD gamepad");
            Assert.True(Engine.QuitRequested);

            GManager.instance.m_CommonData = new CommonData();
            Assert.True(DataManager.Load(DataManager.Data.コモンデータ));
            Assert.Equal(7, GManager.instance.m_CommonData.m_EnemyDefeatCount);
        }

        [Fact]
        public void AfterBackingOutOfAClearedSavesNewGameAnotherSlotStillLoads()
        {
            ToTitle(() =>
            {
                GManager.instance.NewGame();
                // Loading this slot leads to the difficulty choice instead of the saved area, as
                // the Select Difficulty check shows.
                GManager.instance.m_GameData.m_LoadNewGame = true;
                DataManager.Save(DataManager.Data.ゲームデータ, 0);
                GManager.instance.NewGame();
                GManager.instance.m_GameData.m_CurScene = SceneName.裁判所地下1階;
                DataManager.Save(DataManager.Data.ゲームデータ, 1);
                GManager.instance.NewGame();
            });
            Open(1);
            Run("UI/DECISION_GAMEPAD gamepad");
            Assert.Contains("Select Difficulty", Screen());
            Run("UI/CANCEL gamepad");
            // Open(0) decides on the entry the cursor was left on; then DOWN moves to slot 1,
            // which still loads its area.
            Open(0);
            Run("UI/DOWN gamepad", "UI/DECISION_GAMEPAD gamepad", "wait 100", "UI/DECISION_GAMEPAD gamepad", "wait 50");
            Assert.Equal(new SceneManager().GetSceneNameStr(SceneName.裁判所地下1階), Engine.ActiveSceneName);
        }
    }
}
