/*
 * Runs a numeric keypad dialog for entering a password. Open stores the digit limit, the correct
 * word, the flag and the events, then enables the component. OnEnable shows the menu, collects the
 * panels from their parent, resets the input and the gamepad controller, and shows the guide;
 * OnDisable hides all of this again. Update routes mouse-and-keyboard and gamepad presses to
 * PasswordInputEvent, moves the highlight when the target changes, and closes the dialog on
 * cancel. A correct word sets the flag and runs every event before closing, while a wrong word
 * clears the input.
 */
using TMPro;
using UnityEngine;

namespace ZaldaLia
{
    public class PasswordInputManager : MonoBehaviour
    {
        public static PasswordInputManager instance;

        [Header("パスワード入力画面")] [SerializeField] private GameObject m_Menu;

        [Header("パスワード入力用パネル親オブジェクト")] [SerializeField]
        private Transform m_SelectTargetParent;

        private GameObject[] m_SelectTargets;
        private int m_Index;

        private string m_InputWord = "";

        /// <summary>
        /// Value of each panel by panel index: 0 to 9 append that digit, -1 clears the input and -2
        /// submits it.
        /// </summary>
        private readonly int[] m_Numbers = new int[] { 1, 2, 3, 4, 5, 6, 7, 8, 9, -1, 0, -2 };

        /// <summary>
        /// Defaults used until Open supplies the real limit and answer.
        /// </summary>
        private int m_Max = 4;
        private string m_CorrectWord = "0123";

        [Header("パスワード入力結果出力用テキスト")] [SerializeField]
        private TextMeshProUGUI m_Text;

        private Flag m_Flag;
        private FlagEventBase[] m_Events;

        [Header("ハイライト")] [SerializeField] private HighlightController m_Highlight;

        /// <summary>
        /// Replaced with a new instance each time the dialog is enabled, so no selection state
        /// carries over between openings.
        /// </summary>
        private UiGamePadController m_Gamepad = new UiGamePadController(4, 3);

        private void Awake()
        {
            instance = this;
        }

        private void OnEnable()
        {
            // UI表示
            m_Menu.SetActive(true);

            // パネル配列を取得
            m_SelectTargets = UiHelper_GetArrayFromParent.GetGameObjectArray(m_SelectTargetParent);

            // 選択状態を初期化
            m_Index = 0;

            // 文字列を初期化
            m_InputWord = "";

            // ゲームパッド用のコントローラ再生成
            m_Gamepad = new UiGamePadController(4, 3);

            // 操作説明を表示
            OperationGuideManager.instance.Display(OperationGuide.パスワード入力画面);

            // ハイライトを最初の場所に移動
            m_Highlight.Move(m_SelectTargets[m_Index].transform.position);

            // ターゲットの強調ステータスを更新を許容
            TargetChangeObserver.Initialize(m_Index);
        }

        private void Update()
        {
            // マウス&キーボードでの操作
            UiMouseAndKeyboardController.UiEvent(m_SelectTargetParent, PasswordInputEvent);

            // ターゲットが変わった際の処理
            if (TargetChangeObserver.CheckForMK(m_SelectTargets, out var curStatus, out var index, out var isOut))
            {
                // 強調始まった場合
                if (curStatus)
                {
                    // ハイライトを移動
                    m_Highlight.Move(m_SelectTargets[index].transform.position);

                    // SEを再生
                    SoundManager.instance.PlaySE(SE.選択);
                }

                // オブジェクトから視線が外れた場合，ハイライトを消す
                if (isOut)
                {
                    m_Highlight.Erase();
                }
            }

            // ゲームパッドでの操作
            if (m_Gamepad.UiEvent(PasswordInputEvent, out index, out var decision))
            {
                // 選択対象を更新
                m_Index = index;
            }

            // フラグをチェック
            if (decision)
            {
                // When the gamepad made a decision this frame, the rest of Update is skipped. If
                // that decision closed the dialog, OnDisable has already cleared the panel array.
                return;
            }

            // ターゲットが変わった際の処理
            if (TargetChangeObserver.CheckForGamepad(m_Index, out curStatus))
            {
                // 強調始まった場合
                if (curStatus)
                {
                    // ハイライトを移動
                    m_Highlight.Move(m_SelectTargets[m_Index].transform.position);

                    // SEを再生
                    SoundManager.instance.PlaySE(SE.選択);
                }
            }

            // キャンセルで操作終了
            if (InputManager.instance.m_InputAction.UI.CANCEL.WasPressedThisFrame())
            {
                Close();
            }
        }

        private void OnDisable()
        {
            // UI非表示
            m_Menu.SetActive(false);

            // パネル配列消去
            m_SelectTargets = null;

            // 操作説明を消去
            OperationGuideManager.instance.Erase();
        }

        /// <summary>
        /// 開放
        /// </summary>
        /// <param name="max"> 最大数値 </param>
        /// <param name="correctWord"> 正解のパスワード </param>
        /// <param name="flag"> 操作後に更新するフラグ </param>
        /// <param name="events"> 正解時に実行する処理 </param>
        public void Open(int max, string correctWord, Flag flag, FlagEventBase[] events)
        {
            m_Max = max;
            m_CorrectWord = correctWord;
            m_Flag = flag;
            m_Events = events;

            // Enabling the component fires OnEnable. The values above are set first because a
            // decision on a later frame reads them.
            enabled = true;
        }

        /// <summary>
        /// イベント処理
        /// </summary>
        /// <param name="index"> パネルの番号 </param>
        private void PasswordInputEvent(int index)
        {
            // 0~9が入力された時
            if (m_Numbers[index] >= 0)
            {
                // 入力文字数が最大に達していたら末尾を削る
                if (m_InputWord.Length >= m_Max)
                {
                    // At the limit, the last digit is replaced: with a maximum of 4, entering 5
                    // after "1234" gives "1235".
                    m_InputWord = m_InputWord.Remove(m_Max - 1);
                }

                // 入力
                m_InputWord += m_Numbers[index].ToString();

                // 出力
                m_Text.text = m_InputWord;

                // SEを再生
                SoundManager.instance.PlaySE(SE.決定);

                return;
            }

            // 削除操作
            if (m_Numbers[index] == -1)
            {
                // 入力文字を空に
                m_InputWord = "";

                // 出力
                m_Text.text = m_InputWord;

                // SEを再生
                SoundManager.instance.PlaySE(SE.キャンセル);

                return;
            }

            // 決定操作
            if (m_Numbers[index] == -2)
            {
                // 正解
                if (m_InputWord == m_CorrectWord)
                {
                    SoundManager.instance.PlaySE(SE.パスワード正解);

                    // フラグを更新
                    BitCalculator.FlagChange(m_Flag);

                    // イベントを実行
                    for (int i = 0; i < m_Events.Length; i++)
                    {
                        // The events run in array order after the flag is set, and the dialog
                        // closes only after all of them have run.
                        m_Events[i].Execute();
                    }

                    // 終了
                    Close();
                }
                // 不正解
                else
                {
                    // 入力文字を空に
                    m_InputWord = "";

                    // 出力
                    m_Text.text = m_InputWord;

                    // SEを再生
                    SoundManager.instance.PlaySE(SE.パスワード不正解);
                }
            }
        }

        /// <summary>
        /// Disabling the component fires OnDisable, which hides the menu, clears the panels and
        /// erases the guide.
        /// </summary>
        private void Close()
        {
            // Updateを回す必要がないのでオフに
            enabled = false;
        }
    }
}
