/*
 * Runs the quit-confirmation screen on the trial title. Open saves the common data first, then
 * resets the cursor to 0 and the gamepad controller, and waits one frame before showing the
 * highlight, guide and panel. Selecting index 0 closes the panel and calls Application.Quit, which
 * has no effect inside the Unity editor. Any other choice, or cancel, closes the panel and reopens
 * the main menu.
 */
using ZaldaLia;
using System.Collections;
using UnityEngine;
using UnityEngine.InputSystem;

namespace ZaldaLia
{
    /// <summary>
    /// 終了画面
    /// </summary>
    [System.Serializable] /* Unity用 */
    public class TitleMenu_ExitMenu
    {
        /// <summary>
        /// インスタンス
        /// </summary>
        public static TitleMenu_ExitMenu instance;

        /// <summary>
        /// Panel shown at the end of Open and hidden by Close.
        /// </summary>
        [Header("タイトルメニューの終了画面")]
        [SerializeField] GameObject m_Menu;

        /// <summary>
        /// Mouse and keyboard confirms under this transform call Event with the chosen target's
        /// index.
        /// </summary>
        [Header("選択対象の親オブジェクト")]
        [SerializeField] Transform m_SelectTargetsParent;

        /// <summary>
        /// Order matters: Event treats index 0 as quit and every other index as going back.
        /// </summary>
        [Header("選択対象配列")]
        [SerializeField] GameObject[] m_SelectTargets;
        /// <summary>
        /// Reset to 0 on each Open, so the dialog opens on the quit option.
        /// </summary>
        int m_Index;
        /// <summary>
        /// Replaced by a new controller with the same arguments in Open, so held controller state
        /// does not carry over between openings.
        /// </summary>
        UiGamePadController m_Gamepad = new UiGamePadController(2, 1);

        /// <summary>
        /// Follows the current target and is erased on mouse leave or Close.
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

            // データ保存
            DataManager.Save(DataManager.Data.コモンデータ, 0);

            // 初期化
            m_Index = 0;
            // A fresh controller matches the reset m_Index, so the gamepad also starts on the
            // first option.
            m_Gamepad = new UiGamePadController(2, 1);

            // 入力反応の遅延
            yield return null;

            // ハイライト
            m_Highlight.Move(m_SelectTargets[m_Index].transform.position);

            // 操作ガイド表示
            OperationGuideManager.instance.Display(OperationGuide.タイトル画面_ゲーム終了);

            // 差分確認の初期化
            TargetChangeObserver.Initialize(m_Index);

            // 表示
            m_Menu.SetActive(true);

            // 状態遷移
            TitleMenuController_ForTrial.instance.ChangeMode(TitleMenuController_ForTrial.State.終了画面);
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
        }

        /// <summary>
        /// 項目が選ばれたとき
        /// </summary>
        void Event(int index)
        {
            // 終了選択の場合
            if (index == 0)
            {
                // 効果音
                SoundManager.instance.PlaySE(SE.決定);

                // 集約メソッド
                Close();

                //--- ゲーム終了
                Application.Quit();
            }

            // 戻る選択の場合
            else
            {
                // 効果音
                SoundManager.instance.PlaySE(SE.キャンセル);

                // 集約メソッド
                Close();

                // 遷移
                TitleMenuController_ForTrial.instance.StartCoroutine(TitleMenu_MainMenu_ForTrial.instance.Open());
            }
        }
    }
}
