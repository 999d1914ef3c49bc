using TMPro;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using static ZaldaLia.Start.SceneKit;

namespace ZaldaLia.Start
{
    /// <summary>
    /// The objects every scene holds for itself (the boot singletons live only in the first scene):
    /// a canvas, an EventSystem, the scene's SceneManager (fade, progress bar, game-over text,
    /// arrival points, events run on arrival), LanguageManager, OperationGuideManager, UiExplainer
    /// and AchievementManager (with the achievement the scene grants on load).
    /// </summary>
    public static class CommonUi
    {
        /// <summary>What the scene builders need of the common objects.</summary>
        public sealed class Parts
        {
            /// <summary>The scene's canvas: every UI object goes under it, so a pointer hit always has a parent.</summary>
            public Transform Canvas;
            public EventSystem EventSystem;
            public SceneManager SceneManager;
            public LanguageManager LanguageManager;
            public OperationGuideManager OperationGuideManager;
            public UiExplainer UiExplainer;
            public AchievementManager AchievementManager;
        }

        /// <summary>
        /// Builds the common objects of a scene (call inside the scene's builder, after the boot
        /// objects in the first scene, since the guide and explainer read the settings on waking).
        /// </summary>
        /// <param name="arrivalPoints">Where the player is placed, by the saved position number (SceneManager.m_InitPos).</param>
        /// <param name="events">Game events run one after another when the scene is entered in play.</param>
        /// <param name="achievement">The achievement granted when this scene loads (なし for none).</param>
        public static Parts Build(Transform[] arrivalPoints = null, GameEventController[] events = null, Achievement achievement = Achievement.なし)
        {
            var parts = new Parts();
            parts.Canvas = Obj("Canvas").transform;
            parts.EventSystem = Add<EventSystem>("EventSystem");

            // フェード・ロード
            Image fade = Image("Fade", parts.Canvas, new Vector2(960f, 540f), false);
            fade.color = new Color(0f, 0f, 0f, 0f);
            fade.raycastTarget = false;
            GameObject bar = Obj("ProgressBar", parts.Canvas);
            bar.transform.position = new Vector2(960f, 80f);
            Slider progress = bar.AddComponent<Slider>();
            TextMeshProUGUI gameOver = Text("GameOver", parts.Canvas, new Vector2(960f, 600f), "", true);
            gameOver.enabled = false;
            gameOver.color = new Color(1f, 1f, 1f, 0f);
            gameOver.raycastTarget = false;
            parts.SceneManager = Add<SceneManager>("SceneManager", null,
                ("m_InitPos", arrivalPoints ?? new Transform[0]),
                ("m_Image_Fade", fade),
                ("m_Slider_ProgressBar", progress),
                ("m_Text_GameOver", gameOver),
                ("m_EventArray", events ?? new GameEventController[0]));

            // UIテキストの翻訳
            parts.LanguageManager = Add<LanguageManager>("LanguageManager", null, ("m_TextAssets", PerLanguage("UiText.txt")));

            // 操作ガイド
            Image guideBack = Image("OperationGuideBack", parts.Canvas, new Vector2(960f, 30f));
            guideBack.raycastTarget = false;
            TextMeshProUGUI guide = Text("OperationGuide", parts.Canvas, new Vector2(960f, 30f));
            guide.raycastTarget = false;
            parts.OperationGuideManager = Add<OperationGuideManager>("OperationGuideManager", null,
                ("m_Image_OperationGuide", guideBack),
                ("m_Text_OperationGuide", guide),
                ("m_TextAssets_OperationGuide_MouseAndKeyboard", PerLanguage("OperationGuide_MouseAndKeyboard.txt")),
                ("m_TextAssets_OperationGuide_Gamepad", PerLanguage("OperationGuide_Gamepad.txt")));

            // 選択項目の説明
            Image explainBack = Image("UiExplanationBack", parts.Canvas, new Vector2(960f, 130f));
            explainBack.raycastTarget = false;
            TextMeshProUGUI explain = Text("UiExplanation", parts.Canvas, new Vector2(960f, 130f));
            explain.raycastTarget = false;
            parts.UiExplainer = Add<UiExplainer>("UiExplainer", null,
                ("m_Image_Guide", explainBack),
                ("m_Text_Guide", explain),
                ("m_TextAssets_Guide", PerLanguage("UiExplanation.txt")));

            // 実績(シーン読込時)
            parts.AchievementManager = Add<AchievementManager>("AchievementManager", null, ("m_Achievement", achievement));
            return parts;
        }
    }
}
