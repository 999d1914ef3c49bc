/*
 * Drives the ending scene's event list to check what a game clear does. It checks how often a
 * clear is counted per save, the clear times recorded per difficulty, the clear achievements, and
 * the clear save written into a slot. BuildEnding keeps the event controller in m_Ending, and
 * Clear sets the current game's play time and difficulty before running that controller's events.
 * Reboot resets the engine and builds a fresh GManager, so the assertions after it check saved
 * data.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using TMPro;
using UnityEngine;
using UnityEngine.UI;
using Xunit;
using static ZaldaLia.GameEventController;

namespace ZaldaLia.Tests
{
    /// <summary>Job 35: clearing the game counts once per save, records the clear time per difficulty, grants the clear achievements and offers the clear save.</summary>
    public class ClearTests : GameTest
    {
        /// <summary>
        /// The controller built by BuildEnding; each Clear call starts its Execute coroutine again.
        /// </summary>
        GameEventController m_Ending;

        /// <summary>The boot managers and the ending scene's event list: register the clear time, then the game clear.</summary>
        void BuildEnding()
        {
            Engine.Build(() =>
            {
                Managers();
                Add<GuideMarkDisplayManager>("GuideMark", ("m_Image_GuideMark", Ui<Image>("Mark")), ("m_Image_ItemIcon", Ui<Image>("Icon")),
                    ("m_Text_ItemNum", Ui<TextMeshProUGUI>("Num")), ("m_GuideTargets", new GuideActionBase[0]));
                Start.BootScene.Movie(new GameObject("Canvas").transform);
                // The clear time is registered before the game clear event runs, and the empty
                // flag arrays leave the event list with no required or rejected flags.
                m_Ending = Add<GameEventController>("Ending", ("m_GameEventList", new List<GameEvent> { new ClearTimeRegister(), new GameClearEvent() }),
                    ("m_RequiredFlags", new Flag[0]), ("m_RejectedFlags", new Flag[0]));
            });
            ModeManager.SetMode(ModeManager.Mode.イベント);
            Engine.Step(2);
        }

        /// <summary>Plays the ending with the current game, which has been played for the given time.</summary>
        void Clear(int hour, int min, Difficulty difficulty = Difficulty.ノーマル)
        {
            GameData data = GManager.instance.m_GameData;
            (data.m_PlayTime_Hour, data.m_PlayTime_Min, data.m_PlayTime_Sec, data.m_Difficulty) = (hour, min, 0f, difficulty);
            m_Ending.StartCoroutine(m_Ending.Execute());
            // Ten steps are the time the test allows the two events to finish before it asserts.
            Engine.Step(10);
        }

        static CommonData Reboot()
        {
            Engine.Reset();
            GManager gm = null;
            Engine.Build(() => gm = Add<GManager>("GManager"));
            return gm.m_CommonData;
        }

        [Fact]
        public void ASaveCountsOneClearAndIsMarkedClearedWhileANewGameCountsAnother()
        {
            BuildEnding();
            GManager.instance.NewGame();
            // The game is saved into slot 0 before the clear, so loading that slot afterwards
            // shows that the clear marked the save as cleared.
            DataManager.Save(DataManager.Data.ゲームデータ, 0);
            Clear(2, 0);
            Assert.Equal(1, GManager.instance.m_CommonData.m_ClearCount);

            // The same save loaded and cleared again counts nothing more.
            Assert.True(DataManager.Load(DataManager.Data.ゲームデータ, 0));
            Assert.True(GManager.instance.m_GameData.m_Cleared);
            Clear(2, 0);
            Assert.Equal(1, GManager.instance.m_CommonData.m_ClearCount);

            // A new game saved into another slot counts as a new clear, and Reboot shows the total
            // of 2 was saved.
            GManager.instance.NewGame();
            DataManager.Save(DataManager.Data.ゲームデータ, 1);
            Clear(2, 0);
            Assert.Equal(2, Reboot().m_ClearCount);
            Assert.True(BitCalculator.FlagCheck(Achievement.初クリア));
            Assert.True(BitCalculator.FlagCheck(Achievement.偽りの夢は醒めた));
            Assert.True(BitCalculator.FlagCheck(Achievement.ノーマルモードクリア));
        }

        [Fact]
        public void ClearTimesAreRecordedFastestFirstUnderTheirDifficultyAndKeptInTheCommonData()
        {
            BuildEnding();
            GManager.instance.NewGame();
            Clear(4, 0, Difficulty.ハード);
            Clear(2, 30, Difficulty.ハード);
            Clear(6, 15, Difficulty.イージー);

            CommonData saved = Reboot();
            // Records takes the first three entries of the difficulty's group, indexed by the
            // enum's value; an unused entry formats as "--:--:--".
            string[] Records(Difficulty d) => saved.m_ClearTimeGroupArray[(int)d].m_ClearTimeArray.Take(3).Select(t => t.GetClearTimeStr()).ToArray();
            // The clears went in as 4:00 and then 2:30 on hard, so the order 2:30, 4:00 shows the
            // times are sorted fastest first and not by arrival.
            Assert.Equal(new[] { "02:30:00", "04:00:00", "--:--:--" }, Records(Difficulty.ハード));
            Assert.Equal(new[] { "06:15:00", "--:--:--", "--:--:--" }, Records(Difficulty.イージー));
            Assert.Equal("--:--:--", Records(Difficulty.ノーマル)[0]);
            // 2 h 30 min grants the 3 and 5 hour clears, not the 90 minute one.
            Assert.True(BitCalculator.FlagCheck(Achievement.クリア3時間以内));
            Assert.False(BitCalculator.FlagCheck(Achievement.クリア1時間30分以内));
            Assert.True(BitCalculator.FlagCheck(Achievement.ハードモードクリア));
            Assert.True(BitCalculator.FlagCheck(Achievement.イージーモードクリア));
        }
    
        [Fact]
        public void ATopDifficultyClearGrantsItsAchievementWhichTheCommonDataKeeps()
        {
            BuildEnding();
            GManager.instance.NewGame();
            Clear(6, 0);
            // A normal clear, even of the same game, does not grant the top difficulty
            // achievement.
            Assert.False(BitCalculator.FlagCheck(Achievement.最高難易度クリア));
            Clear(6, 0, Difficulty.最高難易度);
            Reboot();
            Assert.True(BitCalculator.FlagCheck(Achievement.最高難易度クリア));
        }
    
        [Fact]
        public void ANoSaveClearCountsOnlyWithFewContinuesAndFiveSavesGrantTheFiveAndTenSaveAchievements()
        {
            BuildEnding();
            GManager.instance.NewGame();
            Achievement[] saves = { Achievement.ノーセーブクリア, Achievement.セーブ回数5回以内, Achievement.セーブ回数10回以内 };
            (GManager.instance.m_GameData.m_SaveCount, GManager.instance.m_GameData.m_ContinueCount) = (0, 4);
            Clear(6, 0);
            Assert.All(saves, a => Assert.False(BitCalculator.FlagCheck(a)));

            (GManager.instance.m_GameData.m_SaveCount, GManager.instance.m_GameData.m_ContinueCount) = (5, 9);
            Clear(6, 0);
            Reboot();
            Assert.Equal(new[] { false, true, true }, saves.Select(BitCalculator.FlagCheck));
        }
    
        [Fact]
        public void TheClearSaveGoesIntoTheChosenSlotMarkedAsClearDataAndEverySaveOfTheClearedGameIsMarkedCleared()
        {
            TestPaths.StartTrialGame();
            GameData game = GManager.instance.m_GameData;
            int id = game.m_ID;
            // Slots 0 and 3 hold this game's ID and slot 1 holds a different ID, so the assertions
            // below show that only saves with the cleared game's ID are marked cleared.
            DataManager.Save(DataManager.Data.ゲームデータ, 0);
            DataManager.Save(DataManager.Data.ゲームデータ, 3);
            game.m_ID = id + 1;
            DataManager.Save(DataManager.Data.ゲームデータ, 1);
            game.m_ID = id;

            // The ending: the clear, then the clear save through the save menu, into slot 2.
            var ending = Add<GameEventController>("Ending", ("m_GameEventList", new List<GameEvent> { new GameClearEvent(), new ClearSaveEvent() }),
                ("m_RequiredFlags", new Flag[0]), ("m_RejectedFlags", new Flag[0]));
            ModeManager.SetMode(ModeManager.Mode.イベント);
            bool ended = false;
            // Ended raises the flag only after the whole event list has run, which lets the test
            // see that the save menu holds the ending open.
            ending.StartCoroutine(Ended(ending.Execute(), () => ended = true));
            Engine.Step(20);
            Assert.Contains("Save", TestPaths.Screen());
            // Two presses down select the third slot, slot 2, and two decisions confirm the save
            // into it; the slot's line then begins with the prefix checked below.
            TestPaths.Run("UI/DOWN gamepad", "UI/DOWN gamepad", "UI/DECISION_GAMEPAD gamepad", "wait 20", "UI/DECISION_GAMEPAD gamepad", "wait 20");
            Assert.Contains(TestPaths.Screen(), t => t.StartsWith("SaveSlot2 / ◆ / "));
            Assert.False(ended);
            // The ending finishes only once the save menu is cancelled.
            TestPaths.Run("UI/CANCEL gamepad", "wait 10");
            Assert.True(ended);
            Assert.Empty(Engine.Errors);

            GameData Slot(int i) { Assert.True(DataManager.Load(DataManager.Data.ゲームデータ, i)); return GManager.instance.m_GameData; }
            Assert.Equal(new[] { true, false, true }, new[] { 0, 1, 3 }.Select(i => Slot(i).m_Cleared));
            GameData clearSave = Slot(2);
            Assert.Equal(id, clearSave.m_ID);
            // The clear save keeps the cleared game's ID and is flagged both as clear data and to
            // load as a new game; the clear was counted once.
            Assert.True(clearSave.m_ClearData && clearSave.m_LoadNewGame);
            Assert.Equal(1, GManager.instance.m_CommonData.m_ClearCount);
        }

        /// <summary>
        /// Yielding the inner enumerator runs it to its end before done is called, so done marks
        /// the end of the whole ending.
        /// </summary>
        static System.Collections.IEnumerator Ended(System.Collections.IEnumerator run, Action done)
        {
            yield return run;
            done();
        }
    }
}
