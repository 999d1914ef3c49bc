/*
 * Runs the trial title screen's difficulty selection. Mouse hover and gamepad moves shift the
 * highlight, show an explanation for the target and play a sound. A confirm from either calls
 * Event, which closes the menu and starts either a trial or a normal new game, depending on the
 * scene chosen in the version select menu. Event then stores the difficulty by index, loads that
 * scene and disables the title controller. Cancel closes the menu and reopens the main menu. Open
 * waits one frame before showing the guide, highlight and panel, and only then sets the difficulty
 * state.
 */
using ZaldaLia;
using System.Collections;
using UnityEngine;
using UnityEngine.InputSystem;

namespace ZaldaLia
{
    /// <summary>
    /// 難易度選択画面
    /// </summary>
    [System.Serializable] /* Unity用 */
    public class TitleMenu_DifficultySelectMenu_ForTrial
    {
        /// <summary>
        /// インスタンス
        /// </summary>
        public static TitleMenu_DifficultySelectMenu_ForTrial instance;

        /// <summary>
        /// Panel shown at the end of Open and hidden by Close.
        /// </summary>
        [Header("タイトルメニューの難易度選択画面")]
        [SerializeField] GameObject m_Menu;

        /// <summary>
        /// Mouse and keyboard confirms under this transform call Event with the chosen target's
        /// index.
        /// </summary>
        [Header("選択対象の親オブジェクト")]
        [SerializeField] Transform m_SelectTargetsParent;

        /// <summary>
        /// Serialized in selection order; Event maps index 0, 1 and 2 to easy, normal and hard.
        /// </summary>
        [Header("選択対象配列")]
        [SerializeField] GameObject[] m_SelectTargets;
        /// <summary>
        /// Not reset in Open, so the highlight reopens on the last gamepad position.
        /// </summary>
        int m_Index;
        /// <summary>
        /// Created once in Awake with (3, 1) and never replaced, unlike the exit menu, which builds
        /// a new one on each Open.
        /// </summary>
        UiGamePadController m_Gamepad;

        /// <summary>
        /// Moved onto the current target and erased on mouse leave or Close.
        /// </summary>
        [Header("ハイライト")]
        [SerializeField] HighlightController m_Highlight;

        /// <summary>
        /// 初期化
        /// </summary>
        public void Awake()
        {
            // インスタンス
            instance = this;

            // UIゲームパッド制御の初期化
            m_Gamepad = new UiGamePadController(3, 1);
        }

        /// <summary>
        /// 更新
        /// </summary>
        public void Update()
        {
            // マウスとキーボード確定確認
            UiMouseAndKeyboardController.UiEvent(m_SelectTargetsParent, Event);

            // 差分確認
            if (TargetChangeObserver.CheckForMK(m_SelectTargets, out bool active, out int index, out bool inactive))
            {
                // アクティブ
                if (active)
                {
                    // ハイライト
                    m_Highlight.Move(m_SelectTargets[index].transform.position);

                    // 補足説明
                    UiExplainer.instance.Display(m_SelectTargets[index]);

                    // 効果音
                    SoundManager.instance.PlaySE(SE.選択);
                }

                // 非アクティブ
                if (inactive)
                {
                    // ハイライト
                    m_Highlight.Erase();

                    // 補足説明
                    UiExplainer.instance.Erase();
                }
            }

            // ゲームパッド確定確認
            if (m_Gamepad.UiEvent(Event, out index, out bool decision))
            {
                // 添え字
                m_Index = index;
            }

            // マウスとキーボード操作中はスキップ
            if (decision)
            {
                // When the gamepad call reports decision, the gamepad change check is skipped for
                // this frame, so the highlight and explanation are not moved in that frame.
                return;
            }

            // 差分確認
            if (TargetChangeObserver.CheckForGamepad(m_Index, out active))
            {
                // アクティブ
                if (active)
                {
                    // ハイライト
                    m_Highlight.Move(m_SelectTargets[m_Index].transform.position);

                    // 補足説明
                    UiExplainer.instance.Display(m_SelectTargets[m_Index]);

                    // 効果音
                    SoundManager.instance.PlaySE(SE.選択);
                }
            }

            // 戻る
            if (InputManager.instance.m_InputAction.UI.CANCEL.WasPressedThisFrame())
            {
                // 集約メソッド
                Close();

                // 遷移
                TitleMenuController_ForTrial.instance.StartCoroutine(TitleMenu_MainMenu_ForTrial.instance.Open());
            }
        }

        /// <summary>
        /// 開く
        /// </summary>
        public IEnumerator Open()
        {
            // 状態遷移
            TitleMenuController_ForTrial.instance.ChangeMode(TitleMenuController_ForTrial.State.遷移中);

            // 入力反応の遅延
            yield return null;

            // 操作ガイド表示(前回の左右が下方向に反映されて一人でに表示されることも回避できる)
            OperationGuideManager.instance.Display(OperationGuide.タイトル画面_難易度選択);

            // 差分確認の初期化
            TargetChangeObserver.Initialize(m_Index);

            // ハイライト
            m_Highlight.Move(m_SelectTargets[m_Index].transform.position);

            // 補足説明
            UiExplainer.instance.Display(m_SelectTargets[m_Index]);

            // 表示
            m_Menu.SetActive(true);

            // 状態遷移
            TitleMenuController_ForTrial.instance.ChangeMode(TitleMenuController_ForTrial.State.難易度選択画面);
        }

        /// <summary>
        /// 閉じる
        /// </summary>
        void Close()
        {
            // 非表示
            m_Menu.SetActive(false);

            // ハイライト解除
            m_Highlight.Erase();

            // 補足説明
            UiExplainer.instance.Erase();

            // 効果音
            SoundManager.instance.PlaySE(SE.キャンセル);
        }

        /// <summary>
        /// 項目が選ばれたとき
        /// </summary>
        void Event(int index)
        {
            // 効果音
            SoundManager.instance.PlaySE(SE.決定);

            // 難易度選択メニューを閉じる
            Close();

            // 通常世界エリア以外を選択している場合
            if (TitleMenu_TrialVersionSelectMenu.instance.SceneName != SceneName.駅_通常世界)
            {
                // 体験版用の新規ゲーム
                GManager.instance.NewGameForTrial();
            }

            // 通常世界エリアを選択している場合
            else
            {
                // 新規ゲーム
                GManager.instance.NewGame();
            }
            

            // 難易度
            switch (index)
            {
                // Set after the new-game call, so it is written into GManager.instance.m_GameData
                // as that call leaves it. An index other than 0 to 2 leaves the difficulty
                // untouched.
                case 0: GManager.instance.m_GameData.m_Difficulty = Difficulty.イージー; break;
                case 1: GManager.instance.m_GameData.m_Difficulty = Difficulty.ノーマル; break;
                case 2: GManager.instance.m_GameData.m_Difficulty = Difficulty.ハード; break;
            }

            // シーン移動
            TitleMenuController_ForTrial.instance.StartCoroutine(SceneManager.instance.LoadScene(TitleMenu_TrialVersionSelectMenu.instance.SceneName, 0, true, false));

            // 終了
            TitleMenuController_ForTrial.instance.Exit();
        }
    }
}
