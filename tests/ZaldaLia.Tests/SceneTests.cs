using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using Xunit;
using static ZaldaLia.Tests.TestPaths;

namespace ZaldaLia.Tests
{
    /// <summary>Job 11: moving between scenes from the running game scene, and the continue after death.</summary>
    public class SceneTests : GameTest
    {
        static Image Fade() => Object.FindObjectsOfType<Image>(true).First(i => i.name == "Fade");

        /// <summary>A scene-change object in the running scene: to the town, arrival point 5 (x -2, z 4 in the game scene).</summary>
        static T Exit<T>(Vector3 at) where T : Component
        {
            T exit = null;
            Engine.Build(() =>
            {
                exit = Add<T>("Exit", ("m_SceneName", SceneName.市街地), ("m_PosNum", 5));
                exit.transform.position = at;
                exit.gameObject.AddComponent<Collider>();
            });
            return exit;
        }

        [Fact]
        public void WalkingIntoAnExitFadesOutWaitsForAButtonAndPlacesThePlayerAtTheArrivalPoint()
        {
            StartTrialGame();
            LoadSceneByCollider exit = Exit<LoadSceneByCollider>(new Vector3(10f, 0f, 10f));
            var feet = new GameObject("AreaMovement") { tag = "AreaMovement" };

            Send(exit, "OnTriggerEnter", feet.AddComponent<Collider>());
            Run("wait 100");

            // The screen is black and the loading waits for a button; the saved destination is the town.
            Assert.Equal(1f, Fade().color.a, 1);
            Assert.Equal(ModeManager.Mode.ローディング, ModeManager.m_CurMode);
            Assert.Equal("LawFirm1_Trial", Engine.ActiveSceneName);
            Assert.Equal(SceneName.市街地, GManager.instance.m_GameData.m_CurScene);

            Run("UI/DECISION_GAMEPAD gamepad", "wait 150");
            Assert.Equal("Town", Engine.ActiveSceneName);
            Assert.Equal(ModeManager.Mode.ゲーム, ModeManager.m_CurMode);
            Assert.False(Fade().enabled);
            Assert.Equal(new Vector3(-2f, 0.9f, 4f), PlayerManager.instance.transform.position);
            Assert.Equal(5, ContinueEvent.m_ContinueData.m_CurPosNum);
            Assert.Empty(Engine.Errors);
        }

        [Fact]
        public void ASaveMadeAtTheThirdArrivalPointLoadsFromTheTitleIntoPlayThere()
        {
            StartTrialGame().m_CurPosNum = 2;
            DataManager.Save(DataManager.Data.ゲームデータ, 0);
            // A new launch: nothing is kept of the last one, not even the camera the player's code holds.
            Engine.Reset();
            PlayerManager.m_Camera = null;
            ZaldaLia.Start.Scenes.Start();
            // The movie plays out and the loading passes; then Load Game, the first slot, and the loading again.
            Run("wait 300", "UI/DECISION_GAMEPAD gamepad", "UI/DOWN gamepad", "UI/DECISION_GAMEPAD gamepad", "UI/DECISION_GAMEPAD gamepad",
                "wait 100", "UI/DECISION_GAMEPAD gamepad", "wait 100");

            Assert.Equal("LawFirm1_Trial", Engine.ActiveSceneName);
            Assert.Equal(ModeManager.Mode.ゲーム, ModeManager.m_CurMode);
            Assert.Equal(new Vector3(2f, 0.9f, -4f), PlayerManager.instance.transform.position);
            Assert.Empty(Engine.Errors);
        }

        [Fact]
        public void InteractingWithADoorwayLoadsItsScene()
        {
            StartTrialGame();
            // Two metres ahead of the player at the first arrival point, at eye height.
            Exit<LoadSceneByInterference>(new Vector3(-6f, 1.7f, -2f));

            Run("Game/Interact keyboard", "wait 100", "UI/DECISION_GAMEPAD gamepad", "wait 150");

            Assert.Equal("Town", Engine.ActiveSceneName);
            Assert.Equal(new Vector3(-2f, 0.9f, 4f), PlayerManager.instance.transform.position);
            Assert.Empty(Engine.Errors);
        }
    
        [Fact]
        public void TouchingADeathTrapShowsGameOverAndContinuesAtTheArrivalPointWithTheContinueCountRaised()
        {
            StartTrialGame();
            Vector3 arrival = PlayerManager.instance.transform.position;
            PlayerManager.instance.transform.position = new Vector3(5f, 0.9f, 5f);
            InstanceDeathTrap trap = null;
            Engine.Build(() =>
            {
                var go = new GameObject("Trap");
                trap = Add<InstanceDeathTrap>("Trap", ("m_MeshCollider", go.AddComponent<MeshCollider>()), ("m_AudioSource", go.AddComponent<AudioSource>()));
            });

            Send(trap, "OnTriggerEnter", PlayerManager.instance.GetComponent<CharacterController>());
            Engine.Step(20);
            Assert.Equal(ModeManager.Mode.イベント, ModeManager.m_CurMode);
            // The player falls out of play; the loading screen that follows shows the game-over text until the area reloads.
            var gameOver = Object.FindObjectsOfType<TMPro.TextMeshProUGUI>(true).First(t => t.name == "GameOver");
            bool shown = false;
            for (int i = 0; i < 200; i++, Engine.Step()) shown |= gameOver.enabled;
            Assert.True(shown, "no game-over text");
            Run("wait 150");

            Assert.Equal(ModeManager.Mode.ゲーム, ModeManager.m_CurMode);
            Assert.Equal(1, GManager.instance.m_GameData.m_ContinueCount);
            Assert.Equal(100f, GManager.instance.m_GameData.m_CurHp);
            Assert.Equal(arrival, PlayerManager.instance.transform.position);
            Assert.Empty(Engine.Errors);
        }
    }
}
