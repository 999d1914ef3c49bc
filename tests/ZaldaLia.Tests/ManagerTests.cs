using TMPro;
using UnityEngine;
using UnityEngine.InputSystem;
using UnityEngine.UI;
using Xunit;

namespace ZaldaLia.Tests
{
    /// <summary>Jobs 12, 15, 19 and 34: the mode, play time, achievement popups and the game over.</summary>
    public class ManagerTests : GameTest
    {
        /// <summary>A menu panel, hidden until its screen opens.</summary>
        static GameObject Panel(string name)
        {
            var panel = new GameObject(name);
            panel.SetActive(false);
            return panel;
        }

        /// <summary>A parent with the given number of entries, as a menu's list.</summary>
        static Transform Entries(int count)
        {
            Transform parent = new GameObject("Entries").transform;
            for (int i = 0; i < count; i++) Ui<Image>("Entry" + i, parent);
            return parent;
        }

        static void Highlight(object owner) =>
            SerializedFields.Set(SerializedFields.Get(owner, "m_Highlight"), "m_Image", Ui<Image>("Highlight"));

        [Fact]
        public void PlayTimeInGameCarriesSecondsIntoMinutesAndHours()
        {
            Engine.Build(() =>
            {
                Managers();
                Add<PlayTimeManager>("PlayTimeManager");
            });
            GameData data = GManager.instance.m_GameData;
            CommonData common = GManager.instance.m_CommonData;
            data.m_PlayTime_Sec = 59.99f;
            data.m_PlayTime_Min = 59;
            common.m_TotalPlayTime_Sec = 59.99f;
            common.m_TotalPlayTime_Min = 59;
            common.m_TotalPlayTime_Hour = 4;

            // A menu stands in front of the game: game time stops and nothing is counted.
            ModeManager.SetMode(ModeManager.Mode.ポーズ画面);
            Engine.Step(50);
            Assert.Equal("00:59:59", PlayTimeManager.GetPlayTimeStr());

            ModeManager.SetMode(ModeManager.Mode.ゲーム);
            Engine.Step();

            Assert.Equal("01:00:00", PlayTimeManager.GetPlayTimeStr());
            Assert.Equal("05:00:00", PlayTimeManager.GetTotalPlayTimeStr());
            Assert.Equal(1, data.m_PlayTime_Hour);
            Assert.Equal(0, data.m_PlayTime_Min);
            Assert.Empty(Engine.Errors);
        }

        [Fact]
        public void PauseKeyInGameOpensThePauseMenuAndClosesIt()
        {
            PauseMenuController pause = null;
            TextMeshProUGUI playTime = null;
            Engine.Build(() =>
            {
                Managers();
                Add<PlayTimeManager>("PlayTimeManager");

                pause = Add<PauseMenuController>("PauseMenu");
                pause.enabled = false;
                object main = SerializedFields.Get(pause, "m_Main");
                playTime = Ui<TextMeshProUGUI>("PlayTime");
                SerializedFields.Set(main, "m_Menu", Panel("Main"));
                SerializedFields.Set(main, "m_SelectTargetsParent", Entries(5));
                SerializedFields.Set(main, "m_TotalPlayTimeText", Ui<TextMeshProUGUI>("TotalPlayTime"));
                SerializedFields.Set(main, "m_PlayTimeText", playTime);
                SerializedFields.Set(main, "m_EnemyDefeatCountText", Ui<TextMeshProUGUI>("Defeated"));
                Highlight(main);

                // The other screens, each with its panel and its own list.
                (object screen, string entries)[] screens =
                {
                    (SerializedFields.Get(SerializedFields.Get(pause, "m_Setting"), "m_Setting"), "m_SelectTargetsParent"),
                    (SerializedFields.Get(pause, "m_HowToPlay"), "m_SelectTargetParent"),
                    (SerializedFields.Get(pause, "m_ReturnToTitle"), "m_SelectTargetsParent"),
                    (SerializedFields.Get(pause, "m_Quit"), "m_SelectTargetsParent"),
                };
                foreach (var (screen, entries) in screens)
                {
                    SerializedFields.Set(screen, "m_Menu", Panel("Menu"));
                    SerializedFields.Set(screen, entries, Entries(2));
                    Highlight(screen);
                }
            });
            ModeManager.SetMode(ModeManager.Mode.ゲーム);
            Engine.Step(2);

            InputSystem.Tap("Game/OpenPauseMenu", Keyboard.current);
            Engine.Step(3);

            Assert.True(pause.enabled);
            Assert.Equal(ModeManager.Mode.ポーズ画面, ModeManager.m_CurMode);
            Assert.Equal(0f, Time.timeScale);
            Assert.Equal(PlayTimeManager.GetPlayTimeStr(), playTime.text);

            InputSystem.Tap("Game/OpenPauseMenu", Keyboard.current);
            Engine.Step(3);

            Assert.False(pause.enabled);
            Assert.Equal(ModeManager.Mode.ゲーム, ModeManager.m_CurMode);
            Assert.Equal(1f, Time.timeScale);
            Assert.Empty(Engine.Errors);
        }

        [Fact]
        public void UnlockedAchievementsShowTheirNamesOneAfterAnother()
        {
            TextMeshProUGUI text = null;
            Engine.Build(() =>
            {
                Add<GManager>("GManager");
                text = Ui<TextMeshProUGUI>("AchievementName");
                Add<AchievementDisplayController>("AchievementDisplay",
                    ("m_Image", Ui<Image>("AchievementBack")),
                    ("m_Text", text),
                    ("m_TextAssets", new[] { Text("Achievement.txt") }),
                    ("m_DisplayTime", 3f));
            });
            Engine.Step();
            Assert.False(text.enabled);

            AchievementDisplayController.instance.Display(Achievement.収監);
            AchievementDisplayController.instance.Display(Achievement.初クリア);
            Engine.Step();
            Assert.True(text.enabled);
            Assert.Equal("Imprisoned", text.text);

            // Three seconds later the second one follows, then the popup goes.
            Engine.Step(152);
            Assert.True(text.enabled);
            Assert.Equal("First Clear", text.text);
            Engine.Step(152);
            Assert.False(text.enabled);
            Assert.Empty(Engine.Errors);
        }

        /// <summary>
        /// The town as a game scene holds it: the player with its damage, damage effect and game
        /// over, standing on a floor, and the scene manager with two arrival points.
        /// </summary>
        static void BuildTown()
        {
            GameObject player = Player().gameObject;
            AudioSource audio = player.GetComponent<AudioSource>();
            Transform camera = player.GetComponentInChildren<Camera>().transform;
            SerializedFields.Set(player.AddComponent<PlayerDamageReceiver>(), "m_AudioSource", audio);
            SerializedFields.Set(player.AddComponent<PlayerGameOver>(), "m_Camera", camera);
            Add<PlayerDamageEffect>("DamageEffect", ("m_Sprites", new[] { new Sprite(), new Sprite() }), ("m_Image", Ui<Image>("DamageImage")));

            // After the player: placing it on arrival uses the camera its Start takes.
            var points = new[] { new GameObject("Point0").transform, new GameObject("Point1").transform };
            points[1].position = new Vector3(3f, 0.9f, 4f);
            Add<SceneManager>("SceneManager", ("m_InitPos", points), ("m_Image_Fade", Ui<Image>("Fade")),
                ("m_Slider_ProgressBar", Ui<Slider>("Progress")), ("m_Text_GameOver", Ui<TextMeshProUGUI>("GameOver")));
        }

        [Fact]
        public void HpReachingZeroContinuesAtTheCheckpointWithTheContinueCountRaised()
        {
            Engine.RegisterScene("Town", BuildTown);
            Engine.Build(Managers);
            // Arriving in the town as a load from the title does.
            ModeManager.SetMode(ModeManager.Mode.ローディング);
            GManager.instance.m_GameData.m_CurScene = SceneName.市街地;
            GManager.instance.m_GameData.m_CurPosNum = 1;
            Engine.LoadScene("Town");
            Engine.Step(150);
            Assert.Equal(ModeManager.Mode.ゲーム, ModeManager.m_CurMode);

            // The checkpoint is taken on arrival; then the player walks off and is hurt down to nothing.
            ContinueEvent.Save();
            PlayerManager.instance.transform.position = new Vector3(-5f, 0.9f, -5f);
            PlayerDamageReceiver.instance.Damage(1000f);
            Assert.True(GManager.instance.m_GameData.m_CurHp <= 0f);
            Engine.Step(20);
            Assert.Equal(ModeManager.Mode.イベント, ModeManager.m_CurMode);

            Engine.Step(300);

            Assert.Equal(ModeManager.Mode.ゲーム, ModeManager.m_CurMode);
            Assert.Equal(1, GManager.instance.m_GameData.m_ContinueCount);
            Assert.Equal(100f, GManager.instance.m_GameData.m_CurHp);
            Assert.Equal(new Vector3(3f, 0.9f, 4f), PlayerManager.instance.transform.position);
            Assert.Empty(Engine.Errors);
        }
    }
}
