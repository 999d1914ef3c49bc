/*
 * Handles the how-to-play screen of the pause menu as a plain serializable class whose Awake,
 * OnEnable, Update and OnDisable are called by PauseMenuController. Open waits a frame in the
 * transition state, places the highlight, shows the guide and the first page, and then switches
 * the controller to this screen. On the first page, the player can move over the selection targets
 * with the mouse or a gamepad to see a supplementary explanation. Any decision press cycles
 * through the pages. Cancel hides everything and opens the main pause screen.
 */
using UnityEngine;
using System.Collections;

namespace ZaldaLia
{
    /// <summary>
    /// 制御はPauseMenuControllerから
    /// </summary>
    [System.Serializable]
    public class PauseMenu_HowToPlay
    {
        public static PauseMenu_HowToPlay instance;

        [Header("操作説明画面")] [SerializeField] private GameObject m_Menu;
        [Header("画面配列")] [SerializeField] private GameObject[] m_PageArray;
        /// <summary>
        /// Index of the page currently shown; 0 is the page where supplementary explanations are
        /// available.
        /// </summary>
        private int m_PageIndex;

        [Header("選択対象の親オブジェクト")] [SerializeField] private Transform m_SelectTargetParent;
        private GameObject[] m_SelectTargets;
        /// <summary>
        /// Gamepad cursor over m_SelectTargets. The four direction methods keep it within 0 to 16,
        /// and OnDisable resets it to 0.
        /// </summary>
        private int m_Index;

        [Header("ハイライト")] [SerializeField] private HighlightController m_Highlight;

        public void Awake()
        {
            instance = this;
        }

        public void OnEnable()
        {
            // 選択対象配列を取得
            m_SelectTargets = UiHelper_GetArrayFromParent.GetGameObjectArray(m_SelectTargetParent);
        }

        /// <summary>
        /// 開く
        /// </summary>
        public IEnumerator Open()
        {
            // 現在の状態を遷移中へ
            PauseMenuController.instance.ChangeState(PauseMenuController.State.遷移中);

            // この処理では演出効果の都合で1フレーム送りたい
            yield return null;

            // ターゲットの強調ステータスを更新を許容
            TargetChangeObserver.Initialize(m_Index);

            // ハイライトを最初の場所に移動
            m_Highlight.Move(m_SelectTargets[m_Index].transform.position);

            // 操作説明表示
            OperationGuideManager.instance.Display(OperationGuide.操作説明画面);

            // ページ配列の最初のページを開く
            m_PageIndex = 0;
            // PageUpdate activates only page 0 before the menu root is turned on.
            PageUpdate();

            // UIを有効化
            m_Menu.SetActive(true);

            // 現在の状態を変更
            PauseMenuController.instance.ChangeState(PauseMenuController.State.操作説明);
        }

        /// <summary>
        /// 更新
        /// </summary>
        public void Update()
        {
            // 補足説明
            SupplementaryExplanation();

            // ページ変更
            ChangePage();

            // キャンセルで復帰
            if (InputManager.instance.m_InputAction.UI.CANCEL.WasPressedThisFrame())
            {
                Close();
            }
        }

        private void SupplementaryExplanation()
        {
            // 個別説明ページを開いていない時のみ補足説明をできるようにする
            if (m_PageIndex != 0)
            {
                // On every other page, neither mouse hover nor gamepad movement changes the
                // selection or the explanation.
                return;
            }

            // マウス&キーボードでの操作
            if (TargetChangeObserver.CheckForMK(m_SelectTargets, out var curStatus, out var index, out var isOut))
            {
                // 強調始まった場合
                if (curStatus)
                {
                    // ハイライトを移動
                    m_Highlight.Move(m_SelectTargets[index].transform.position);

                    // 補足説明を表示
                    UiExplainer.instance.Display(m_SelectTargets[index]);

                    // SEを再生
                    SoundManager.instance.PlaySE(SE.選択);
                }

                // オブジェクトから視線が外れた場合，ハイライトを消す
                if (isOut)
                {
                    m_Highlight.Erase();

                    // 補足説明を消去
                    UiExplainer.instance.Erase();
                }
            }

            // ゲームパッドでの操作
            UiGamePadController.UiEvent(Up, Down, Left, Right, () => { });

            // ターゲットが変わった際の処理
            if (TargetChangeObserver.CheckForGamepad(m_Index, out curStatus))
            {
                // 強調始まった場合
                if (curStatus)
                {
                    // ハイライトを移動
                    m_Highlight.Move(m_SelectTargets[m_Index].transform.position);

                    // 補足説明を表示
                    UiExplainer.instance.Display(m_SelectTargets[m_Index]);

                    // SEを再生
                    SoundManager.instance.PlaySE(SE.選択);
                }
            }
        }

        /// <summary>
        /// Any decision press advances the page, including one made while hovering over a target on
        /// page 0. With three pages, the order is 0, 1, 2, 0.
        /// </summary>
        private void ChangePage()
        {
            // ボタンにパター上のオブジェクトを登録しているため，決定操作でのみ処理を行う
            if (InputManager.instance.m_InputAction.UI.DECISION_MOUSE.WasPressedThisFrame() ||
                InputManager.instance.m_InputAction.UI.DECISION_GAMEPAD.WasPressedThisFrame())
            {
                // ページ番号を増やす
                if (m_PageIndex < m_PageArray.Length - 1)
                {
                    m_PageIndex++;
                }
                // 最大ページ番号なら0に
                else
                {
                    m_PageIndex = 0;
                }

                // SEを再生
                SoundManager.instance.PlaySE(SE.選択);

                // ページを更新
                PageUpdate();
            }
        }

        private void PageUpdate()
        {
            // After this loop, exactly the page at m_PageIndex is active.
            for (int i = 0; i < m_PageArray.Length; i++)
            {
                if (i == m_PageIndex)
                {
                    m_PageArray[i].SetActive(true);
                }
                else
                {
                    m_PageArray[i].SetActive(false);
                }
            }
        }

        /// <summary>
        /// This class has no MonoBehaviour base, so it cannot start coroutines; the main screen's
        /// Open runs on PauseMenuController instead.
        /// </summary>
        private void Close()
        {
            // 説明文を消去
            UiExplainer.instance.Erase();

            // 操作説明を消去
            OperationGuideManager.instance.Erase();

            // 表示UIを消去
            m_Menu.SetActive(false);

            // 有効ページをオフに
            for (int i = 0; i < m_PageArray.Length; i++)
            {
                m_PageArray[i].SetActive(false);
            }

            // 操作説明画面を最初のページに
            m_PageIndex = 0;

            // メイン画面を開く
            PauseMenuController.instance.StartCoroutine(PauseMenu_Main.instance.Open());
        }

        /// <summary>
        /// Clearing the array makes the next OnEnable fetch a fresh target list, and resetting
        /// m_Index puts the gamepad cursor back on the first target.
        /// </summary>
        public void OnDisable()
        {
            // 配列を消去
            m_SelectTargets = null;

            // 選択対象の添え字を初期化
            m_Index = 0;
        }

        private void Up()
        {
            // The targets form rows of three (0-2, 3-5, 6-8, 9-11, 12-14) and a final row of two
            // (15-16). Up from the top row wraps to the bottom (0→15, 1→16, 2→14); any other
            // target moves up one row, for example 16→13.
            switch (m_Index)
            {
                // 一カ所目
                case 0:
                    m_Index = 15;
                    break;
                // 二カ所目
                case 1:
                    m_Index = 16;
                    break;
                // 三カ所目
                case 2:
                    m_Index = 14;
                    break;
                default:
                    m_Index -= 3;
                    break;
            }
        }

        private void Down()
        {
            // Inverse of Up: 15→0, 16→1 and 14→2 wrap to the top row, and every other target moves
            // down three, for example 12→15 and 13→16.
            switch (m_Index)
            {
                // 十五カ所目
                case 15:
                    m_Index = 0;
                    break;
                // 十六カ所目
                case 16:
                    m_Index = 1;
                    break;
                // 十四カ所目
                case 14:
                    m_Index = 2;
                    break;
                default:
                    m_Index += 3;
                    break;
            }
        }

        private void Left()
        {
            // Moving left from the first column wraps to the end of the same row (0→2, 3→5,
            // 12→14), and 15→16 in the two-target row.
            switch (m_Index)
            {
                case 0:
                    m_Index = 2;
                    break;
                case 3:
                    m_Index = 5;
                    break;
                case 6:
                    m_Index = 8;
                    break;
                case 9:
                    m_Index = 11;
                    break;
                case 12:
                    m_Index = 14;
                    break;
                case 15:
                    m_Index = 16;
                    break;
                default:
                    m_Index--;
                    break;
            }
        }

        private void Right()
        {
            // Mirror of Left: the last target of each row wraps to the first one, for example 2→0,
            // 14→12 and 16→15.
            switch (m_Index)
            {
                case 2:
                    m_Index = 0;
                    break;
                case 5:
                    m_Index = 3;
                    break;
                case 8:
                    m_Index = 6;
                    break;
                case 11:
                    m_Index = 9;
                    break;
                case 14:
                    m_Index = 12;
                    break;
                case 16:
                    m_Index = 15;
                    break;
                default:
                    m_Index++;
                    break;
            }
        }
    }
}
