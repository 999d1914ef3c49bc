/*
 * Runs the opening sequence as a state machine that Update advances once per frame. On a first
 * launch it shows the language menu and waits for an initial input to learn whether mouse and
 * keyboard or a gamepad is in use. The player's language choice is saved before the movie starts;
 * on later launches the sequence goes straight to the movie. The movie plays until it ends or a
 * decision button is pressed, then the operation guide is erased and the title scene load is
 * started once. StartEvent waits for the manager singletons before enabling the component.
 */
using System.Collections;
using UnityEngine;

namespace ZaldaLia
{
    public class OpeningController : MonoBehaviour
    {
        /// <summary>
        /// Current step of the sequence; Start picks the first step, and Update and Setting move it
        /// forward.
        /// </summary>
        private State m_CurState;

        [Header("言語選択画面")] [SerializeField] private GameObject m_LanguageSelectMenu;
        /// <summary>
        /// These targets must follow the order of the Language enum, because Setting casts the
        /// chosen index straight to Language.
        /// </summary>
        [Header("選択対象配列")] [SerializeField] private GameObject[] m_SelectTargetArray;
        /// <summary>
        /// Selected language target; -1 means the mouse pointer is over no target, and Setting
        /// ignores that value.
        /// </summary>
        private int m_Index;
        [Header("ハイライト")] [SerializeField] private HighlightController m_Highlight;
        [Header("ムービー用キャンバス")] [SerializeField] private GameObject m_MovieCanvas;
        private UiGamePadController m_Gamepad = new UiGamePadController(6, 2);

        private enum State
        {
            入力検知,
            言語選択,
            ムービー開始,
            ムービー再生準備中,
            ムービー再生中,
            ムービー終了,
            タイトル読込開始,
            タイトル読込中
        }

        private void Awake()
        {
            StartCoroutine(StartEvent());
        }

        private IEnumerator StartEvent()
        {
            // 各マネージャーのインスタンスが生成されるまで待たせる
            while (GManager.instance == null || LanguageManager.instance == null || ScreenManager.instance == null
                                              || InputManager.instance == null || SoundManager.instance == null
                                              || PostProcessManager.instance == null || SpriteContainer.instance == null
                                              || PlayTimeManager.instance == null || ModeManager.instance == null)
            {
                yield return null;
            }

            // Turns the component on only after every manager listed above exists, so Update can
            // use them.
            enabled = true;
        }

        private void Start()
        {
            // 初期化済みでなければ
            if (!GManager.instance.m_SettingData.m_Initialized)
            {
                // First launch: the language menu is shown in place of the movie canvas.
                m_LanguageSelectMenu.SetActive(true);
                m_MovieCanvas.SetActive(false);

                // ターゲットの強調ステータスを更新を許容
                TargetChangeObserver.Initialize(m_Index);

                m_CurState = State.入力検知;
                return;
            }

            m_LanguageSelectMenu.SetActive(false);
            m_MovieCanvas.SetActive(true);

            m_CurState = State.ムービー開始;
        }

        private void Update()
        {
            switch (m_CurState)
            {
                // マウス&キーボードを使ったか，ゲームパッドを使ったか
                case State.入力検知:
                    // With a gamepad, the highlight appears at once on the current target because
                    // no pointer hover will place it; with a mouse, LanguageSelect places it on
                    // hover.
                    if (InputManager.instance.InitialInput())
                    {
                        if (InputManager.instance.m_CurInputMode == InputManager.InputMode.ゲームパッド)
                        {
                            m_Highlight.Move(m_SelectTargetArray[m_Index].transform.position);
                            SoundManager.instance.PlaySE(SE.選択);
                        }

                        m_CurState = State.言語選択;
                    }

                    break;
                // 言語選択
                case State.言語選択:
                    LanguageSelect();
                    break;
                // ムービー開始
                case State.ムービー開始:
                    MovieManager.instance.Play();
                    OperationGuideManager.instance.Display(OperationGuide.オープニング);
                    // Play and the guide are issued once; the next state only polls until the
                    // movie reports that it is prepared.
                    m_CurState = State.ムービー再生準備中;
                    break;
                // ムービー再生準備中
                case State.ムービー再生準備中:
                    // 準備完了したら再生
                    if (MovieManager.instance.CheckPrepared())
                    {
                        m_CurState = State.ムービー再生中;
                    }

                    break;
                // ムービー再生中
                case State.ムービー再生中:
                    PlayMovie();
                    break;
                // ムービー終了
                case State.ムービー終了:
                    OperationGuideManager.instance.Erase();

                    m_CurState = State.タイトル読込開始;
                    break;
                // タイトル読込開始
                case State.タイトル読込開始:
                    // Moving to the loading state right after starting Load ensures the coroutine
                    // starts only once; that state does nothing afterwards.
                    StartCoroutine(Load());
                    m_CurState = State.タイトル読込中;
                    break;
                // タイトル読込中
                case State.タイトル読込中:
                    break;
            }
        }

        private void LanguageSelect()
        {
            // マウスが使われていたら
            if (InputManager.instance.m_CurInputMode == InputManager.InputMode.マウスとキーボード)
            {
                // Hovering over a new target moves the highlight and plays the select sound once.
                // A click applies only while the pointer is over a target.
                if (GetObjByMousePointer.Get(m_SelectTargetArray, out var index))
                {
                    if (m_Index != index)
                    {
                        m_Index = index;
                        m_Highlight.Move(m_SelectTargetArray[m_Index].transform.position);
                        SoundManager.instance.PlaySE(SE.選択);
                    }

                    // 決定したら設定
                    if (InputManager.instance.m_InputAction.UI.DECISION_MOUSE.WasPressedThisFrame())
                    {
                        Setting(m_Index);
                    }
                }
                // ポインタがオブジェクト上になければハイライト消去
                else
                {
                    m_Index = -1;
                    m_Highlight.Erase();
                }
            }
            // ゲームパッドが使われたら
            else
            {
                // The gamepad controller reports the current index and whether a decision called
                // Setting this frame; after a decision, the highlight update is skipped.
                m_Gamepad.UiEvent(Setting, out var index, out var decision);

                // フラグをチェック
                if (decision) return;

                if (m_Index != index)
                {
                    m_Index = index;
                    m_Highlight.Move(m_SelectTargetArray[m_Index].transform.position);
                    SoundManager.instance.PlaySE(SE.選択);
                }
            }
        }

        private void Setting(int index)
        {
            // Ignores the index the mouse path leaves when the pointer is over no target.
            if (index == -1) return;

            GManager.instance.m_SettingData.m_Initialized = true;
            GManager.instance.m_SettingData.m_Language = (Language)index;
            // The initialised flag and the language are saved before the language is applied, so a
            // later launch skips the menu and goes to the movie.
            DataManager.Save(DataManager.Data.設定データ);

            LanguageManager.instance.Apply(false);
            OperationGuideManager.instance.LanguageChange();

            m_LanguageSelectMenu.SetActive(false);
            m_MovieCanvas.SetActive(true);

            // ムービー開始へ
            m_CurState = State.ムービー開始;
        }

        private void PlayMovie()
        {
            // 再生が終了したか
            if (!MovieManager.instance.CheckPlaying())
            {
                // Either end condition moves to ムービー終了, and both firing in the same frame gives
                // the same result.
                m_CurState = State.ムービー終了;
            }

            // 決定操作でもムービー終了
            if (InputManager.instance.m_InputAction.UI.DECISION_MOUSE.WasPressedThisFrame() ||
                InputManager.instance.m_InputAction.UI.DECISION_GAMEPAD.WasPressedThisFrame())
            {
                m_CurState = State.ムービー終了;
            }
        }

        /// <summary>
        /// 読み込み
        /// </summary>

        private IEnumerator Load()
        {
            // シーンマネージャーのインスタンスが生成されるまで待たせる
            while (SceneManager.instance == null)
            {
                yield return null;
            }

            // The load runs as a coroutine on the SceneManager instance, so it belongs to that
            // object rather than to this one.
            SceneManager.instance.StartCoroutine(SceneManager.instance.LoadScene(SceneName.タイトル画面, 0, true, false));
        }
    }
}
