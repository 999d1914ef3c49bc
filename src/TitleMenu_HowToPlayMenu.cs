/*
 * Shows a paged how-to-play screen. Page 0 is a menu of items: mouse hover and gamepad arrows move
 * the highlight and show an explanation. The gamepad confirm is given an empty callback, so it
 * selects nothing there. The decision button, from mouse or gamepad, moves to the next page and
 * wraps around, and cancel closes the screen and reopens the main menu. The arrow handlers treat
 * indices 0 to 16 as five rows of three plus a last row of two, wrapping within rows and columns.
 */
using System.Collections;
using UnityEngine;

namespace ZaldaLia
{
    /// <summary>
    /// 操作説明選択画面
    /// </summary>
    [System.Serializable] /* Unity用 */
    public class TitleMenu_HowToPlayMenu
    {
        /// <summary>
        /// インスタンス
        /// </summary>
        public static TitleMenu_HowToPlayMenu instance;

        /// <summary>
        /// Panel shown at the end of Open and hidden by Close.
        /// </summary>
        [Header("操作説明画面")]
        [SerializeField] GameObject m_Menu;

        /// <summary>
        /// Exactly one page is active at a time through PageUpdate; index 0 is the menu page with
        /// the selectable items.
        /// </summary>
        [Header("ページ配列")]
        [SerializeField] GameObject[] m_PageArray;
        /// <summary>
        /// Set to 0 in Open and Close, so the screen starts on the menu page.
        /// </summary>
        int m_PageIndex;        

        /// <summary>
        /// Its children are collected into m_SelectTargets in Open.
        /// </summary>
        [Header("項目親オブジェクト")]
        [SerializeField] Transform m_SelectTargetParent;
        /// <summary>
        /// Rebuilt from the parent in Open and set to null in Close, so it is valid only while the
        /// screen is open.
        /// </summary>
        GameObject[] m_SelectTargets;
        /// <summary>
        /// Changed only by the arrow handlers and not reset on Open, so the highlight returns to
        /// the last gamepad position.
        /// </summary>
        int m_Index;        

        /// <summary>
        /// Shown only on page 0, following the hovered or arrowed item.
        /// </summary>
        [Header("ハイライト")]
        [SerializeField] HighlightController m_Highlight;

        /// <summary>
        /// 初期化
        /// </summary>
        public void Awake()
        {
            // Lets other code reach this menu through the static field.
            instance = this;
        }

        /// <summary>
        /// 開く
        /// </summary>
        public IEnumerator Open()
        {
            // 状態遷移
            TitleMenuController_ForTrial.instance.ChangeMode(TitleMenuController_ForTrial.State.遷移中);

            // 配列
            m_SelectTargets = UiHelper_GetArrayFromParent.GetGameObjectArray(m_SelectTargetParent);

            // 入力反応の遅延
            yield return null;

            // 操作ガイド
            OperationGuideManager.instance.Display(OperationGuide.操作説明画面);

            // ページ初期化
            m_PageIndex = 0;
            // Activates page 0 and deactivates every other page before the panel becomes visible.
            PageUpdate();

            // 差分確認の初期化
            TargetChangeObserver.Initialize(m_Index);

            // ハイライト
            m_Highlight.Move(m_SelectTargets[m_Index].transform.position);

            // 表示
            m_Menu.SetActive(true);

            // 状態遷移
            TitleMenuController_ForTrial.instance.ChangeMode(TitleMenuController_ForTrial.State.操作説明画面);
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

            // タイトルメニューに戻る
            if (InputManager.instance.m_InputAction.UI.CANCEL.WasPressedThisFrame())
            {
                // 閉じる
                Close();
            }
        }

        /// <summary>
        /// 補足説明
        /// </summary>
        void SupplementaryExplanation()
        {
            // メニュー画面である場合
            if (m_PageIndex == 0)
            { 
                // マウスとキーボード確定確認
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
                UiGamePadController.UiEvent(Up, Down, Left, Right, delegate { });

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
            }            
        }

        /// <summary>
        /// ページ変更
        /// </summary>
        void ChangePage()
        {
            // 決定ボタンを押したら
            if (InputManager.instance.m_InputAction.UI.DECISION_MOUSE.WasPressedThisFrame() ||
                InputManager.instance.m_InputAction.UI.DECISION_GAMEPAD.WasPressedThisFrame())
            {
                // カウントアップ
                if (m_PageIndex < m_PageArray.Length - 1)
                {
                    // With four pages the decision button cycles 0 → 1 → 2 → 3 and then back to 0.
                    m_PageIndex++;
                }

                // 初期値に戻す
                else
                {
                    // Wraps from the last page back to the menu page.
                    m_PageIndex = 0;
                }
                
                // ページ更新
                PageUpdate();

                // 効果音
                SoundManager.instance.PlaySE(SE.選択);
            }
        }

        /// <summary>
        /// ページ更新
        /// </summary>
        void PageUpdate()
        {
            // Turns on the page at m_PageIndex and turns off every other page.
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
        /// 閉じる
        /// </summary>
        void Close()
        {
            // 遷移
            TitleMenuController_ForTrial.instance.StartCoroutine(TitleMenu_MainMenu_ForTrial.instance.Open());

            // 非表示
            m_Menu.SetActive(false);

            // ページ初期化
            for (int i = 0; i < m_PageArray.Length; i++)
            {
                // Unlike PageUpdate, this leaves every page inactive.
                m_PageArray[i].SetActive(false);
            }
            // Reset here as well as in Open, so no other page is left selected while the screen is
            // closed.
            m_PageIndex = 0;

            // 配列
            m_SelectTargets = null;

            // 補足説明削除
            UiExplainer.instance.Erase();

            // 効果音
            SoundManager.instance.PlaySE(SE.キャンセル);
        }

        /// <summary>
        /// 『Up』ボタンを押したとき
        /// </summary>
        void Up()
        {
            // カウントバックまたは折り返し
            switch (m_Index)
            {
                // From the top row, Up wraps to the bottom of the same column: 0 → 15, 1 → 16, and
                // 2 → 14 because the last row has no third column.
                case 0: m_Index = 15; break;
                case 1: m_Index = 16; break;
                case 2: m_Index = 14; break;
                // Any other row moves up one row, for example 7 → 4.
                default: m_Index -= 3; break;
            }
        }

        /// <summary>
        /// 『Down』ボタンを押したとき
        /// </summary>
        void Down()
        {
            // カウントアップまたは折り返し
            switch (m_Index)
            {
                // From the bottom of each column, Down wraps to the top row: 15 → 0, 16 → 1, 14 →
                // 2.
                case 15: m_Index = 0; break;
                case 16: m_Index = 1; break;
                case 14: m_Index = 2; break;
                // Otherwise moves down one row, for example 12 → 15 or 13 → 16.
                default: m_Index += 3; break;
            }
        }

        /// <summary>
        /// 『Left』ボタンを押したとき
        /// </summary>
        void Left()
        {
            // カウントバックまたは折り返し
            switch (m_Index)
            {
                // From the first item of a row, Left wraps to that row's last item; the two-item
                // row wraps 15 → 16.
                case 0: m_Index = 2; break;
                case 3: m_Index = 5; break;
                case 6: m_Index = 8; break;
                case 9: m_Index = 11; break;
                case 12: m_Index = 14; break;
                case 15: m_Index = 16; break;
                // Otherwise moves one item left, for example 4 → 3.
                default: m_Index--; break;
            }
        }

        /// <summary>
        /// 『Right』ボタンを押したとき
        /// </summary>
        void Right()
        {
            // カウントアップまたは折り返し
            switch (m_Index)
            {
                // From the last item of a row, Right wraps to that row's first item; the two-item
                // row wraps 16 → 15.
                case 2: m_Index = 0; break;
                case 5: m_Index = 3; break;
                case 8: m_Index = 6; break;
                case 11: m_Index = 9; break;
                case 14: m_Index = 12; break;
                case 16: m_Index = 15; break;
                // Otherwise moves one item right, for example 3 → 4.
                default: m_Index++; break;
            }
        }
    }
}
