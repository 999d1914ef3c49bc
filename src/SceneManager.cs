/*
 * Drives a scene's start-up and the switch to the next scene, using a full-screen fade image, a
 * progress slider and a game-over caption. On Start, StartScene waits for the global managers. It
 * then either runs the scene's event list, post-processing, player placement and a fade-in before
 * entering game mode, or simply fades in to the title mode. LoadScene is the way out: it records
 * the target scene and spawn index in the shared game data and starts an async load with
 * activation held back. It runs the fade-out, progress and game-over coroutines alongside, and
 * activates the scene only once loading is ready and, unless told not to wait, a confirm press
 * arrives.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;
using TMPro;
using UnityEngine.UI;

namespace ZaldaLia
{
    /// <summary>
    ///　シーンマネージャークラス
    /// </summary>
    public class SceneManager : MonoBehaviour
    {
        /// <summary>
        /// インスタンス保持用静的変数
        /// </summary>
        public static SceneManager instance;

        // 非同期読込中フラグ
        static bool m_Loading = false;

        /// <summary>
        /// Spawn points indexed by the saved position number: PlayerInitialize reads
        /// m_InitPos[m_CurPosNum], so every position number passed to LoadScene for this scene must
        /// be a valid index here.
        /// </summary>
        [Header("初期位置座標配列")]
        [SerializeField] Transform[] m_InitPos;

        /// <summary>
        /// Alpha change per second for both fades and the game-over text; at 0.5 a full fade from 0
        /// to 1 takes about two seconds of unscaled time.
        /// </summary>
        [Header("フェードスピード")]
        [SerializeField] float m_FadeSpeed = 0.5f;

        /// <summary>
        /// FadeIn and FadeOut keep this image's current RGB and only drive its alpha, so the image
        /// colour decides the fade colour.
        /// </summary>
        [Header("フェード用イメージ")]
        [SerializeField] Image m_Image_Fade;

        [Header("進行バー表示用スライダー")]
        [SerializeField] Slider m_Slider_ProgressBar;

        [Header("ゲームオーバー表示用テキスト")]
        [SerializeField] TextMeshProUGUI m_Text_GameOver;

        /// <summary>
        /// Run one after another in array order, each awaited to completion, and only on the
        /// gameplay start path.
        /// </summary>
        [Header("シーン読込時に実行するゲームイベントコントローラー配列")]
        [SerializeField] GameEventController[] m_EventArray;

        // Awakeメソッド
        private void Awake()
        {
            // There is no duplicate check: each loaded scene's SceneManager overwrites the static
            // reference, so callers reach the most recently awakened instance.
            instance = this;
        }

        // Startメソッド
        private void Start()
        {
            StartCoroutine(StartScene());
        }

        // アプリケーション初回起動、及びリセット時にシーンを初期化する処理
        private IEnumerator StartScene()
        {
            // Polls once per frame until both managers exist, since the branch below reads
            // GManager's game data and switches modes through ModeManager.
            while (GManager.instance == null || ModeManager.instance == null)
            {
                yield return null;
            }
            // 0 is the enum's default value, so both an unset scene and オープニング take the title path
            // below; every other saved scene takes the gameplay path.
            if (GManager.instance.m_GameData.m_CurScene != SceneName.オープニング && GManager.instance.m_GameData.m_CurScene != 0)
            {
                while (PlayerManager.instance == null)
                {
                    yield return null;
                }
                // Loading mode covers the events, post-processing, player placement and fade-in;
                // game mode is set only after all of them finish.
                ModeManager.SetMode(ModeManager.Mode.ローディング);

                if (m_EventArray != null && m_EventArray.Length > 0)
                {
                    for (int i = 0; i < m_EventArray.Length; i++)
                    {
                        yield return m_EventArray[i].Execute();
                    }
                }

                // Post-processing is applied before the player is placed and before the screen is
                // revealed.
                PostProcessManager.instance.Apply();
                yield return PlayerInitialize();
                yield return FadeIn();
                ModeManager.SetMode(ModeManager.Mode.ゲーム);
            }
            else
            {
                // Fresh launch or reset path: no player or events are waited for, only the fade-in
                // between loading mode and title mode.
                ModeManager.SetMode(ModeManager.Mode.ローディング);
                yield return FadeIn();
                ModeManager.SetMode(ModeManager.Mode.タイトル画面);
            }
        }

        // プレイヤーを初期化する処理
        private IEnumerator PlayerInitialize()
        {
            while (PlayerManager.instance == null)
            {
                yield return null;
            }

            // m_CurPosNum was written by LoadScene from its posNum argument in the scene that
            // started this load.
            int num = GManager.instance.m_GameData.m_CurPosNum;

            // With no spawn points set, the player is not repositioned; otherwise num is used as
            // is, e.g. posNum 2 needs at least three entries.
            if (m_InitPos.Length > 0)
            {
                yield return PlayerManager.instance.SetInitPos(m_InitPos[num]); // プレイヤー初期化
            }
        }

        //シーン切り換え
        public IEnumerator LoadScene(SceneName sceneName, int posNum, bool fadeOutDisabled, bool noWait)
        {
            // 処理の重複防止
            if (m_Loading)
            {
                // A second call while a load is running ends at once, so a caller yielding on it
                // resumes immediately with no scene change.
                yield break;
            }
            // m_Loading is static, so the guard also holds across SceneManager instances from
            // different scenes.
            m_Loading = true;

            ModeManager.SetMode(ModeManager.Mode.ローディング); // モード設定
            // Stored before loading starts so that the incoming scene's StartScene, and anything
            // else reading m_CurScene, sees the destination.
            GManager.instance.m_GameData.m_CurScene = sceneName; // シーン番号保存

            AsyncOperation ao = UnityEngine.SceneManagement.SceneManager.LoadSceneAsync(GetSceneNameStr(sceneName)); // シーン遷移準備
            // With activation held back, Unity holds progress at 0.9 once loading is done, which
            // is what the wait loop below tests for.
            ao.allowSceneActivation = false; // 自動遷移無効
            GManager.instance.m_GameData.m_CurPosNum = posNum; // プレイヤー位置番号保存

            // Runs after both the scene and the position number have been written to the game
            // data.
            ContinueEvent.Save(); // Saveフラグが設定されている場合、セーブを実行する。
            // These coroutines are started, not awaited, so the fade, progress bar and game-over
            // text run alongside the load wait.
            StartCoroutine(FadeOut(fadeOutDisabled)); // フェードアウト
            StartCoroutine(ProgressBar(ao)); // 進行バー
            StartCoroutine(GameOverText()); // ゲームオーバーテキスト

            // 進行度が0.9(ロード完了)になるまで進行
            do
            {
                // The do-while yields at least one frame, so the coroutines above get a frame even
                // if the load has already reached 0.9.
                yield return null;
            }
            while (ao.progress < 0.9f);

            // 操作方法表示画面表示
            if (!noWait)
            {
                // With noWait false, the guide is shown and the loop below blocks until a mouse or
                // gamepad decision press; with noWait true both are skipped and activation follows
                // straight after loading.
                OperationGuideManager.instance.Display(OperationGuide.ロード画面);
            }

            // 何かボタンが押されるかクリックされるのを待つ
            while (noWait == false)
            {
                if (InputManager.instance.m_InputAction.UI.DECISION_MOUSE.WasPressedThisFrame()) break;
                if (InputManager.instance.m_InputAction.UI.DECISION_GAMEPAD.WasPressedThisFrame()) break;
                yield return null;
            }

            // Cleared just before activation, so a LoadScene call from the incoming scene is no
            // longer blocked.
            m_Loading = false;
            ao.allowSceneActivation = true;
        }

        // シーン読込時の名前を取得
        public string GetSceneNameStr(SceneName sceneName)
        {
            // 列挙型から文字列に変換
            switch (sceneName)
            {
                // Each returned string is passed to LoadSceneAsync as a scene name, so it must
                // match a scene name in the build.
                case SceneName.タイトル画面:
                    return "Title";

                case SceneName.駅_通常世界:
                    return "Station_Normal";

                case SceneName.駅_異界:
                    return "Station_Strange";

                case SceneName.市街地:
                    return "Town";

                case SceneName.交番:
                    return "PoliceBox";

                case SceneName.コンビニ1:
                    return "ConvenienceStore1";

                case SceneName.コンビニ2:
                    return "ConvenienceStore2";

                case SceneName.コンビニ3:
                    return "ConvenienceStore3";

                case SceneName.法律事務所1:
                    return "LawFirm1";

                case SceneName.法律事務所2:
                    return "LawFirm2";

                case SceneName.法律事務所3:
                    return "LawFirm3";

                case SceneName.法律事務所4:
                    return "LawFirm4";

                case SceneName.ホテル1F:
                    return "Hotel_1F";

                case SceneName.ホテル最上階:
                    return "Hotel_TopFloor";

                case SceneName.弁護士会館前広場:
                    return "LawyersHall_Square";

                case SceneName.警察署地下1階:
                    return "PoliceStation_B1F";

                case SceneName.警察署1階:
                    return "PoliceStation_1F";

                case SceneName.警察署2階:
                    return "PoliceStation_2F";

                case SceneName.検察庁1階:
                    return "PublicProsecutorsOffice_1F";

                case SceneName.検察庁3階:
                    return "PublicProsecutorsOffice_3F";

                case SceneName.検察庁7階:
                    return "PublicProsecutorsOffice_7F";

                case SceneName.林道:
                    return "ForestRoad";

                case SceneName.刑務所前広場:
                    return "Prison_Square";

                case SceneName.刑務所管理棟:
                    return "Prison_AdministrationBuilding";

                case SceneName.刑務所管理棟コア:
                    return "Prison_AdministrationBuildingCore";

                case SceneName.刑務所入浴棟:
                    return "Prison_BathingBuilding";

                case SceneName.刑務所収容棟:
                    return "Prison_ContainmentBuilding";

                case SceneName.刑務所教育棟:
                    return "Prison_EducationBuilding";

                case SceneName.刑務所体育館:
                    return "Prison_Gym";

                case SceneName.刑務所炊事棟:
                    return "Prison_KitchenBuilding";

                case SceneName.刑務所洗濯棟:
                    return "Prison_LaundryBuilding";

                case SceneName.刑務所メイン通路:
                    return "Prison_MainAisle";

                case SceneName.刑務所医療棟:
                    return "Prison_MedicalBuilding";

                case SceneName.刑務所運動場:
                    return "Prison_Playground";

                case SceneName.刑務所刑場:
                    return "Prison_Prison";

                case SceneName.刑務所静穏室:
                    return "Prison_QuietRoom";

                case SceneName.刑務所監視塔:
                    return "Prison_Watchtower";

                case SceneName.刑務所作業場:
                    return "Prison_Workshop";

                case SceneName.刑務所地下処刑場:
                    return "Prison_ExecutionPlace";

                case SceneName.裁判所地下1階:
                    return "Court_B1F";

                case SceneName.裁判所1階:
                    return "Court_1F";

                case SceneName.裁判所2階:
                    return "Court_2F";

                case SceneName.裁判所3階:
                    return "Court_3F";

                case SceneName.裁判所大法廷_崩壊前:
                    return "Court_GrandCourt_BeforeCollapse";

                case SceneName.裁判所大法廷_崩壊後:
                    return "Court_GrandCourt_AfterCollapse";

                case SceneName.弁護士会館1階:
                    return "LawyersHall_1F";

                case SceneName.弁護士会館2階:
                    return "LawyersHall_2F";

                case SceneName.弁護士会館6階:
                    return "LawyersHall_6F";

                case SceneName.弁護士会館7階:
                    return "LawyersHall_7F";

                case SceneName.弁護士会館屋上_崩壊前:
                    return "LawyersHall_Rooftop_BeforeCollapse";

                case SceneName.弁護士会館屋上_崩壊後:
                    return "LawyersHall_Rooftop_AfterCollapse";

                case SceneName.法律事務所1_体験版:
                    return "LawFirm1_Trial";

                default:
                    // Any enum value without a case, such as オープニング, falls through to this string.
                    return "タイトル画面";
            }
        }

        private IEnumerator ProgressBar(AsyncOperation ao)
        {
            // DisableSlider turns the slider off, which makes this coroutine skip all updates.
            if (!m_Slider_ProgressBar.enabled)
            {
                yield break;
            }
            // While activation is held back progress stops at 0.9, so the bar shows at most 0.9
            // until the scene is activated.
            while (ao.progress < 1f)
            {
                m_Slider_ProgressBar.value = ao.progress;
                yield return null;
            }
        }

        // フェードイン
        private IEnumerator FadeIn()
        {
            m_Image_Fade.enabled = true; // フェードイメージ有効化
            float r = m_Image_Fade.color.r; // フェードイメージの赤要素
            float g = m_Image_Fade.color.g; // フェードイメージの緑要素
            float b = m_Image_Fade.color.b; // フェードイメージの青要素
            // The fade always starts fully opaque in the image's current colour, whatever alpha
            // the image had before.
            float alpha = 1f;

            // フェードイメージの透過度を不透明に設定
            m_Image_Fade.color = new Color(r, g, b, alpha);

            // フェードイメージを適用
            while (alpha > 0) // 透過度が0まで処理を繰り返す。
            {
                // Unscaled time keeps the fade moving even when Time.timeScale is 0; e.g. at 60
                // fps and speed 0.5, alpha drops by about 0.0083 per frame.
                alpha -= Time.unscaledDeltaTime * m_FadeSpeed;
                m_Image_Fade.color = new Color(r, g, b, alpha);
                // A decision press cuts the fade short; the null checks let the fade run before
                // InputManager is ready.
                if (InputManager.instance != null && InputManager.instance.m_InputAction != null)
                {
                    if (InputManager.instance.m_InputAction.UI.DECISION_MOUSE.WasPressedThisFrame()) break;
                    if (InputManager.instance.m_InputAction.UI.DECISION_GAMEPAD.WasPressedThisFrame()) break;
                }
                yield return null;
            }

            // フェードイメージの透過度を最終値に設定する。
            m_Image_Fade.color = new Color(0, 0, 0, 0);
            // Because the colour has just been reset to black, the next FadeOut, which reads RGB
            // from the image, fades to black unless ChangeFadeImage sets another colour first.
            m_Image_Fade.enabled = false; // フェードイメージ無効化
        }

        // フェードアウト
        private IEnumerator FadeOut(bool disabled)
        {
            m_Image_Fade.enabled = true; // フェードイメージ有効化
            float r = m_Image_Fade.color.r; // フェードイメージの赤要素
            float g = m_Image_Fade.color.g; // フェードイメージの緑要素
            float b = m_Image_Fade.color.b; // フェードイメージの青要素
            float alpha = 0;

            // フェードなしの場合はフェードイメージを不透明に設定して処理終了
            if (disabled)
            {
                // Covers the screen at once with no visible fade.
                m_Image_Fade.color = new Color(r, g, b, 1);
                yield break;
            }

            // フェードイメージを適用
            while (alpha < 1) // 透過度が1まで処理を繰り返す。
            {
                // The loop ends with alpha at 1 or slightly above, and the image stays enabled.
                alpha += Time.unscaledDeltaTime * m_FadeSpeed;
                m_Image_Fade.color = new Color(r, g, b, alpha);
                yield return null;
            }
        }

        // Hpが0以下なら、ゲームオーバー表示
        private IEnumerator GameOverText()
        {
            // HP of zero or below counts as game over; otherwise this coroutine ends at once.
            if (GManager.instance.m_GameData.m_CurHp <= 0f)
            {
                m_Text_GameOver.enabled = true;
                float alpha = 0f;

                while (alpha < 1f)
                {
                    alpha += Time.unscaledDeltaTime * m_FadeSpeed;
                    // White text whose alpha rises at the same m_FadeSpeed rate as the fade-out.
                    m_Text_GameOver.color = new Color(1, 1, 1, alpha);
                    yield return null;
                }
            }
        }

        // フェード用イメージを変更
        public void ChangeFadeImage(Color color, Sprite sprite)
        {
            // The alpha set here is replaced by the next fade, but the RGB becomes that fade's
            // colour.
            m_Image_Fade.color = color;
            m_Image_Fade.sprite = sprite;
        }

        // ロード中スライダーを無効
        public void DisableSlider()
        {
            // Resetting the value and disabling the slider together make later ProgressBar runs
            // exit early, leaving the bar at 0.
            m_Slider_ProgressBar.value = 0;
            m_Slider_ProgressBar.enabled = false;
        }
    }
}
