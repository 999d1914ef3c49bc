/*
 * Drives the trial build's title screen. One MonoBehaviour owns each title sub-menu as a
 * serialized plain object and forwards Unity's Awake, Start and Update to them. m_CurState decides
 * which single sub-menu runs Update each frame. Sub-menus change it through ChangeMode: their Open
 * coroutines first set 遷移中, which pauses all sub-menu updates, then set their own state once
 * ready. Sub-menus start their coroutines on this instance, and Exit disables the component so no
 * sub-menu updates at all.
 */
using ZaldaLia;
using System.Collections;
using UnityEngine;

namespace ZaldaLia
{
    /// <summary>
    /// タイトルメニューを制御する
    /// </summary>
    public class TitleMenuController_ForTrial : MonoBehaviour
    {
        /// <summary>
        /// インスタンス
        /// </summary>
        public static TitleMenuController_ForTrial instance;

        /// <summary>
        /// 画面列挙
        /// </summary>
        public enum State
        {
            /// <summary>
            /// As the first member this has value 0, so m_CurState starts on the main screen before
            /// any ChangeMode call.
            /// </summary>
            メイン画面,
            難易度選択画面,
            レコード画面,
            クリアタイムレコード画面,
            設定画面,
            言語選択画面,
            操作説明画面,
            ガイドライン画面,
            紹介画面,
            クレジット表記画面,
            終了画面,
            /// <summary>
            /// Update does nothing in this state, so no sub-menu reads input while a screen is
            /// opening.
            /// </summary>
            遷移中,
            バージョン選択画面,
            ロード画面
        }

        /// <summary>
        /// 画面状態
        /// </summary>
        State m_CurState;

        [Header("メイン")]
        [SerializeField] TitleMenu_MainMenu_ForTrial m_Main;
        [Header("体験版バージョン選択")]
        [SerializeField] TitleMenu_TrialVersionSelectMenu m_TrialVersionSelect;
        [Header("難易度選択")]
        [SerializeField] TitleMenu_DifficultySelectMenu_ForTrial m_DifficultySelect;
        [Header("ロード画面")]
        [SerializeField] TitleMenu_LoadMenu m_LoadMenu;
        [Header("レコード")]
        [SerializeField] TitleMenu_RecordMenu m_Record;
        [Header("クリアタイムレコード")]
        [SerializeField] ClearTimeRecordMenu m_ClearTimeRecord;
        [Header("設定")]
        [SerializeField] TitleMenu_SettingMenu m_Setting;
        [Header("言語選択")]
        [SerializeField] TitleMenu_LanguageSelectMenu m_LanguageSelect;
        [Header("操作説明")]
        [SerializeField] TitleMenu_HowToPlayMenu m_HowToPlay;
        [Header("ガイドライン")]
        [SerializeField] TitleMenu_GuidelineMenu m_Guideline;
        [Header("紹介")]
        [SerializeField] TitleMenu_IntroductionMenu m_Introduction;
        [Header("クレジット表記")]
        [SerializeField] TitleMenu_CreditMenu m_Credit;
        [Header("終了")]
        [SerializeField] TitleMenu_ExitMenu m_Exit;

        /// <summary>
        /// 初期化
        /// </summary>
        void Awake()
        {
            // インスタンス
            instance = this;

            // 初期化処理
            m_Main.Awake();
            // Every sub-menu's Awake runs here so each one sets its static instance before any
            // Start or Open uses another menu's instance.
            m_TrialVersionSelect.Awake();
            m_DifficultySelect.Awake();
            m_LoadMenu.Awake();
            m_Record.Awake();
            m_ClearTimeRecord.Awake();
            m_Setting.Awake();
            m_LanguageSelect.Awake();
            m_HowToPlay.Awake();
            m_Guideline.Awake();
            m_Introduction.Awake();
            m_Credit.Awake();
            m_Exit.Awake();
        }

        /// <summary>
        /// 開始
        /// </summary>
        void Start()
        {
            // 初期化
            StartCoroutine(Initialize());

            // 初期化(入力反応後に初期化するメソッドもある)
            StartCoroutine(m_Main.Start());
            // m_Main.Start runs as a coroutine while the load menu's Start is a plain call that
            // finishes at once.
            m_LoadMenu.Start();
        }

        /// <summary>
        /// 初期化
        /// </summary>
        IEnumerator Initialize()
        {
            // タイミングを待つ
            while (ModeManager.instance == null || UiExplainer.instance == null)
            {
                // Polls once per frame until both ModeManager and UiExplainer have set their
                // instances, which may happen after this Start runs.
                yield return null;
            }

            // モード
            ModeManager.SetMode(ModeManager.Mode.タイトル画面);

            // 起動時の言語を反映させるのに必要
            UiExplainer.instance.LanguageChange();
        }

        /// <summary>
        /// 更新(状態ごと)
        /// </summary>
        void Update()
        {
            // Exactly one sub-menu updates per frame; every member of State has a case here.
            switch (m_CurState)
            {
                case State.メイン画面: m_Main.Update(); break;
                case State.バージョン選択画面: m_TrialVersionSelect.Update(); break;
                case State.難易度選択画面: m_DifficultySelect.Update(); break;
                case State.ロード画面: m_LoadMenu.Update(); break;
                case State.レコード画面: m_Record.Update(); break;
                case State.クリアタイムレコード画面: m_ClearTimeRecord.Update(); break;
                case State.設定画面: m_Setting.Update(); break;
                case State.言語選択画面: m_LanguageSelect.Update(); break;
                case State.操作説明画面: m_HowToPlay.Update(); break;
                case State.ガイドライン画面: m_Guideline.Update(); break;
                case State.紹介画面: m_Introduction.Update(); break;
                case State.クレジット表記画面: m_Credit.Update(); break;
                case State.終了画面: m_Exit.Update(); break;
                // Transition state: nothing updates until the opening menu sets its own state.
                case State.遷移中: break;
            }
        }

        /// <summary>
        /// モード変更
        /// </summary>
        public void ChangeMode(State state)
        {
            // 反映
            this.m_CurState = state;
        }

        /// <summary>
        /// 終了
        /// </summary>
        public void Exit()
        {
            // 更新無効化
            this.enabled = false;
        }

    }
}
