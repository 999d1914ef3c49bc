using System;
using System.Linq;
using TMPro;
using UnityEngine;
using UnityEngine.Audio;
using UnityEngine.UI;
using UnityEngine.Video;
using static ZaldaLia.Start.SceneKit;

namespace ZaldaLia.Start
{
    /// <summary>
    /// The first scene ("Opening"): the managers that live across scenes (each its own root object,
    /// kept by DontDestroyOnLoad), the opening with its language choice and movie, and the
    /// objects every scene holds (CommonUi).
    /// </summary>
    public static class BootScene
    {
        /// <summary>The languages offered on first launch, in the order of the Language enum, named as LanguageManager knows them.</summary>
        static readonly string[] s_Languages =
        {
            "Japanese", "English", "SimpleChinese", "TraditionalChinese", "Korean", "Russian",
            "Germany", "French", "Portuguese", "Spanish", "Italian", "Turkish",
        };

        public static void Build()
        {
            BuildManagers();
            GameObject menu = BuildOpening(out GameObject movieCanvas);
            // The first scene grants the first-launch achievement.
            CommonUi.Build(achievement: Achievement.ゲーム初起動);
            // OpeningController waits in Awake for the managers, then enables itself.
            OpeningController opening = Add<OpeningController>("OpeningController", null,
                ("m_LanguageSelectMenu", menu),
                ("m_SelectTargetArray", UiHelper_GetArrayFromParent.GetGameObjectArray(menu.transform.Find("Targets"))),
                ("m_Highlight", HighlightOf(menu.transform)),
                ("m_MovieCanvas", movieCanvas));
            opening.enabled = false;
        }

        /// <summary>
        /// The managers of the first scene. GManager comes first: the others read the saved
        /// settings when they wake.
        /// </summary>
        public static void BuildManagers()
        {
            Add<GManager>("GManager");
            Add<InputManager>("InputManager");
            Add<ModeManager>("ModeManager");
            Add<PlayTimeManager>("PlayTimeManager");
            Add<ScreenManager>("ScreenManager");

            // サウンド: one BGM source, SE sources tagged SE (the SE volume finds them by tag), a
            // blank clip for every SE, and the mixer's three snapshots (default, weak and strong reverb).
            GameObject sound = Obj("SoundManager");
            AudioSource bgm = Obj("Bgm", sound.transform).AddComponent<AudioSource>();
            bgm.loop = true;
            AudioSource[] se = Enumerable.Range(0, 8).Select(i => Obj("Se" + i, sound.transform, true, "SE").AddComponent<AudioSource>()).ToArray();
            Add<SoundManager>(sound,
                ("m_AudioSource_Bgm", bgm),
                ("m_AudioSources_Se", se),
                ("m_AudioMixer", new AudioMixer { name = "AudioMixer" }),
                ("m_SnapShots", new[] { new AudioMixerSnapshot { name = "Default" }, new AudioMixerSnapshot { name = "ReverbWeak" }, new AudioMixerSnapshot { name = "ReverbStrong" } }),
                ("m_SeArray", Enum.GetNames(typeof(SE)).Select(n => new AudioClip { name = n })));

            // ポストプロセス: each effect an object under the manager, turned on and off.
            GameObject post = Obj("PostProcessManager");
            Add<PostProcessManager>(post,
                ("m_BrightnessMaterial", new Material((Shader)null) { name = "Brightness" }),
                ("m_AmbientOcclusion", Obj("AmbientOcclusion", post.transform)),
                ("m_Bloom", Obj("Bloom", post.transform)),
                ("m_Poison", Obj("Poison", post.transform, false)),
                ("m_Bleed", Obj("Bleed", post.transform, false)),
                ("m_Weaken", Obj("Weaken", post.transform, false)));

            Add<ItemExplainer>("ItemExplainer", null, ("m_TextAssets", PerLanguage("ItemExplanation.txt")));

            // アイコン: blank sprites, one per item and one per shortcut key.
            Add<SpriteContainer>("SpriteContainer", null,
                ("m_ItemIcons", Enum.GetNames(typeof(ItemName)).Select(n => new Sprite { name = n })),
                ("m_ShortcutIcons", Enumerable.Range(1, new GameData().m_ShortcutKey.Length).Select(i => new Sprite { name = "Shortcut" + i })),
                ("m_Disable", new Sprite { name = "Disable" }),
                ("m_Empty", new Sprite { name = "Empty" }));

            // 実績解除表示: its own canvas, kept with it across scenes.
            Transform achievementCanvas = Obj("AchievementDisplayController").transform;
            Image achievementImage = Image("AchievementBack", achievementCanvas, new Vector2(1700f, 1000f));
            achievementImage.raycastTarget = false;
            TextMeshProUGUI achievementText = Text("AchievementName", achievementCanvas, new Vector2(1700f, 1000f));
            achievementText.raycastTarget = false;
            Add<AchievementDisplayController>(achievementCanvas.gameObject,
                ("m_Image", achievementImage),
                ("m_Text", achievementText),
                ("m_TextAssets", PerLanguage("Achievement.txt")));
        }

        /// <summary>
        /// The language menu (a 6 x 2 grid, row by row, as the gamepad walks it) and the movie
        /// canvas with the MovieManager and a placeholder clip.
        /// </summary>
        static GameObject BuildOpening(out GameObject movieCanvas)
        {
            Transform canvas = Obj("OpeningCanvas").transform;

            GameObject menu = Obj("LanguageSelectMenu", canvas);
            Text("LanguageSelect", menu.transform, new Vector2(960f, 900f), "LanguageSelect", true);
            Transform targets = Obj("Targets", menu.transform).transform;
            for (int i = 0; i < s_Languages.Length; i++)
                Text(s_Languages[i], targets, new Vector2(760f + 400f * (i % 2), 800f - 60f * (i / 2)), s_Languages[i], true);
            Highlight(menu.transform);

            movieCanvas = Movie(canvas, new VideoClip { name = "Opening" });
            return menu;
        }

        /// <summary>
        /// The movie canvas (screen, subtitle, pause text) and the MovieManager that plays on it;
        /// the game scene holds one too for its movie events, which hand it their clips.
        /// </summary>
        public static GameObject Movie(Transform canvas, VideoClip clip = null)
        {
            GameObject movieCanvas = Obj("MovieCanvas", canvas);
            GameObject screen = Obj("MovieScreen", movieCanvas.transform, false);
            screen.transform.position = new Vector2(960f, 540f);
            RawImage raw = screen.AddComponent<RawImage>();
            raw.raycastTarget = false;
            TextMeshProUGUI subtitle = Text("Subtitle", movieCanvas.transform, new Vector2(960f, 200f));
            subtitle.raycastTarget = false;
            subtitle.gameObject.SetActive(false);
            GameObject pause = Text("Pause", movieCanvas.transform, new Vector2(960f, 540f), "Pause", true).gameObject;
            pause.SetActive(false);

            GameObject movie = Obj("MovieManager");
            VideoPlayer player = movie.AddComponent<VideoPlayer>();
            player.clip = clip;
            Add<MovieManager>(movie,
                ("m_VideoPlayer", player),
                ("m_RawImageObj", screen),
                ("m_Text", subtitle),
                ("m_PauseText", pause));
            return movieCanvas;
        }

        /// <summary>A HighlightController on the highlight image a builder put under the menu.</summary>
        internal static HighlightController HighlightOf(Transform menu) =>
            Set(new HighlightController(), ("m_Image", menu.Find("Highlight").GetComponent<Image>()));
    }
}
