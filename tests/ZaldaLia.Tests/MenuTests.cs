using System;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using Xunit;
using ZaldaLia.Start;
using static ZaldaLia.Tests.TestPaths;

namespace ZaldaLia.Tests
{
    /// <summary>Jobs 18, 19 and 20: the save point, the pause menu and the map in the running game scene.</summary>
    public class MenuTests : GameTest
    {
        static GameData Data => GManager.instance.m_GameData;

        /// <summary>The explored flag of the fog tile under the first arrival point (x -6, z -4: tile 5 of the 4 x 4 fog).</summary>
        static bool Explored(GameData data, Map map) => 
            BitCalculator.Check(data.m_MapFlagArray[(int)map].m_DataArray[BitCalculator.GetIndex(5)], BitCalculator.GetBit(5));

        [Fact]
        public void SavingAtASavePointLabelsTheSlotCountsTheSaveAndSetsTheContinuePoint()
        {
            StartTrialGame();
            // The save point's event opens the save menu with its arrival point.
            SaveMenuController.instance.Open(3);
            Run("wait 2", "UI/DECISION_GAMEPAD gamepad", "UI/DECISION_GAMEPAD gamepad", "wait 30");

            string label = Screen().First(t => t.StartsWith("SaveSlot0 / "));
            Assert.Contains("Difficulty[", label);
            Assert.EndsWith("/ SaveCount[1] / Continue[0]", label);
            Assert.Equal(3, ContinueEvent.m_ContinueData.m_CurPosNum);
            Assert.Equal(1, ContinueEvent.m_ContinueData.m_SaveCount);

            // The slot's file holds the count, the label and the tiles explored so far.
            Assert.True(DataManager.Load(DataManager.Data.ゲームデータ, 0));
            Assert.Equal(1, Data.m_SaveCount);
            Assert.Equal(label, Data.m_Text);
            Assert.True(Explored(Data, Map.法律事務所1));

            Run("UI/CANCEL gamepad");
            Assert.Equal(ModeManager.Mode.ゲーム, ModeManager.m_CurMode);
            Assert.Empty(Engine.Errors);
        }

        [Fact]
        public void PauseMenuStopsTimeShowsPlayTimeAndKillsResumesShowsHowToPlayAndQuits()
        {
            StartTrialGame();
            Data.m_PlayTime_Min = 12;
            GManager.instance.m_CommonData.m_EnemyDefeatCount = 7;

            Run("Game/OpenPauseMenu");
            string playTime = PlayTimeManager.GetPlayTimeStr();
            // Game time stands still behind the menu.
            Run("wait 100");
            Assert.Equal((ModeManager.Mode.ポーズ画面, 0f, playTime), (ModeManager.m_CurMode, Time.timeScale, PlayTimeManager.GetPlayTimeStr()));
            Assert.Contains(playTime, Screen());
            Assert.StartsWith("00:12:", playTime);
            Assert.Contains(Screen(), t => t.EndsWith("/7"));

            // Restart resumes the game; so does the pause key.
            Run("UI/DECISION_GAMEPAD gamepad");
            Assert.Equal((ModeManager.Mode.ゲーム, 1f), (ModeManager.m_CurMode, Time.timeScale));
            Run("Game/OpenPauseMenu", "Game/OpenPauseMenu");
            Assert.Equal(ModeManager.Mode.ゲーム, ModeManager.m_CurMode);

            // How to play shows the controls.
            Run("Game/OpenPauseMenu", "UI/DOWN gamepad", "UI/DOWN gamepad", "UI/DECISION_GAMEPAD gamepad", "wait 10");
            Assert.Contains(ScreenText.Visible(), t => t.name == "HowToPlayMenuTitle1");
            Run("UI/CANCEL gamepad", "wait 10");

            // Quit, yes: the application closes.
            Run("UI/DOWN gamepad", "UI/DOWN gamepad", "UI/DECISION_GAMEPAD gamepad", "wait 10", "UI/DECISION_GAMEPAD gamepad", "wait 30");
            Assert.True(Engine.QuitRequested);
            Assert.Empty(Engine.Errors);
        }

        [Fact]
        public void MapShowsTheExploredTileAndTheUpKeyChangesTheFloor()
        {
            StartTrialGame();
            // The town as a two-floor area: the upper floor begins five metres up.
            Engine.RegisterScene("Town", () =>
            {
                var before = UnityEngine.Object.FindObjectsOfType<MapMenuController>(true).Concat<Component>(UnityEngine.Object.FindObjectsOfType<MapWarFog>(true)).ToList();
                GameScene.Build();
                MapWarFog fog = UnityEngine.Object.FindObjectsOfType<MapWarFog>(true).First(f => !before.Contains(f));
                SerializedFields.Set(fog, "m_DataArray", new[] { new MapWarFog.Data { m_Map = Map.市街地 }, new MapWarFog.Data { m_Map = Map.交番, m_AxisY = 5 } });
                MapMenuController map = UnityEngine.Object.FindObjectsOfType<MapMenuController>(true).First(m => !before.Contains(m));
                Type dataType = typeof(MapMenuController).GetNestedType("Data", System.Reflection.BindingFlags.NonPublic);
                Array floors = Array.CreateInstance(dataType, 2);
                for (int i = 0; i < 2; i++)
                {
                    object floor = Activator.CreateInstance(dataType);
                    SceneKit.Set(floor, ("m_Map", i == 0 ? Map.市街地 : Map.交番), ("m_Sprite", new Sprite()));
                    floors.SetValue(floor, i);
                }
                SerializedFields.Set(map, "m_DataArray", floors);
                SerializedFields.Set(map, "m_Disabled", false);
            });
            SceneManager.instance.StartCoroutine(SceneManager.instance.LoadScene(SceneName.市街地, 0, false, true));
            Run("wait 200");
            Assert.Equal("Town", Engine.ActiveSceneName);

            Run("Game/OpenMapMenu");
            Assert.Equal(ModeManager.Mode.マップ画面, ModeManager.m_CurMode);
            Image[] tiles = MapMenuController.instance.m_FogArray;
            Image mark = UnityEngine.Object.FindObjectsOfType<Image>(true).First(i => i.name == "PlayerMark");
            Assert.Equal(Enumerable.Range(0, 16).Select(i => i != 5), tiles.Select(t => t.enabled));
            Assert.True(mark.enabled);

            // The upper floor: nothing explored there, and the player is not on it.
            Run("UI/UP gamepad");
            Assert.All(tiles, t => Assert.True(t.enabled));
            Assert.False(mark.enabled);

            Run("Game/OpenMapMenu");
            Assert.Equal(ModeManager.Mode.ゲーム, ModeManager.m_CurMode);
            Assert.Empty(Engine.Errors);
        }
    }
}

