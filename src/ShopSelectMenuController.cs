/*
 * Runs the shop's top menu, whose four entries open the purchase, sell, reinforcement and repair
 * screens. The component's enabled flag is its open state: Open sets it, and Close clears it after
 * any choice or a cancel. OnEnable therefore sets up the mode, the slots, the money text, the
 * highlight and the guide, and OnDisable hides the menu and the explainer. Update feeds mouse,
 * keyboard and gamepad input into Event, which starts the chosen sub menu before this screen
 * closes.
 */
using UnityEngine;
using UnityEngine.UI;
using TMPro;

namespace ZaldaLia
{
    /// <summary>
    /// ショップ選択画面メニューを制御するクラス
    /// </summary>
    public class ShopSelectMenuController : MonoBehaviour
    {
        // インスタンス
        public static ShopSelectMenuController instance;

        [Header("ショップ選択画面")]
        [SerializeField] private GameObject m_Menu;

        [Header("選択対象の親オブジェクト")]
        [SerializeField] private Transform m_SelectTargetsParent;
        /// <summary>
        /// Rebuilt from the children of m_SelectTargetsParent on every enable and dropped on
        /// disable. At least one child is needed, because OnEnable moves the highlight to slot 0.
        /// </summary>
        private GameObject[] m_SelectTargets; // 選択対象
        private int m_Index;

        [Header("所持金表示用テキスト")]
        [SerializeField] private TextMeshProUGUI m_MoneyText;

        [Header("ハイライト")]
        [SerializeField] private HighlightController m_Highlight;

        /// <summary>
        /// Replaced with a new controller on each enable, alongside setting m_Index to 0.
        /// </summary>
        private UiGamePadController m_Gamepad = new UiGamePadController(4, 1);


        private void Awake()
        {
            // インスタンス設定
            instance = this;
        }

        /// <summary>
        /// Sets the mode first, and fills the slot array before the highlight is placed at slot 0.
        /// </summary>
        private void OnEnable()
        {
            // モード変更
            ModeManager.SetMode(ModeManager.Mode.ショップ選択画面);

            // 選択対象を処理
            m_SelectTargets = new GameObject[m_SelectTargetsParent.childCount];

            for (int i = 0; i < m_SelectTargets.Length; i++)
            {
                m_SelectTargets[i] = m_SelectTargetsParent.GetChild(i).gameObject;
            }

            // 初期化
            m_Index = 0;
            m_Gamepad = new UiGamePadController(4, 1);

            // 選択対象を有効化
            m_Menu.SetActive(true);

            // 所持金を初期化
            MoneyDisplay.Display(m_MoneyText);

            // ターゲットの変更の監視を初期化
            TargetChangeObserver.Initialize(m_Index);

            // ハイライトを移動
            m_Highlight.Move(m_SelectTargets[m_Index].transform.position);

            // 操作ガイドを表示
            OperationGuideManager.instance.Display(OperationGuide.ショップ選択画面);

            // ロック強制解除
            PlayerWeaponManager.instance.ForcedReleaseHold();
        }

        /// <summary>
        /// When the cancel check is reached, cancel returns the mode to the game, hides the guide,
        /// clears the purchase screen and closes without opening any sub menu.
        /// </summary>
        private void Update()
        {
            // UIイベント(マウス＆キーボード)
            UiMouseAndKeyboardController.UiEvent(m_SelectTargetsParent, Event);

            // 対象が変化したかを調べる
            if (TargetChangeObserver.CheckForMK(m_SelectTargets, out bool isEnter, out int index, out bool isExit))
            {
                // マウスカーソルが入ったのならハイライト、UIエクスプレイナを表示
                if (isEnter)
                {
                    // Hovering moves the highlight and the explanation but leaves m_Index
                    // unchanged.
                    m_Highlight.Move(m_SelectTargets[index].transform.position);

                    // SE再生
                    SoundManager.instance.PlaySE(SE.選択);

                    // 解説
                    UiExplainer.instance.Display(m_SelectTargets[index]);
                }

                // マウスカーソルが外れた場合ハイライト、UIエクスプレイナを非表示
                if (isExit)
                {
                    m_Highlight.Erase();
                    UiExplainer.instance.Erase();
                }
            }

            // UIイベント(ゲームパッド)
            if (m_Gamepad.UiEvent(Event, out int selectIndex, out bool decision))
            {
                // This screen's gamepad call also reports decision.
                m_Index = selectIndex;
            }

            // 離して終了
            if (decision)
            {
                // When decision is set, the rest of this frame is skipped, including the highlight
                // update and the cancel check.
                return;
            }

            // 対象が変化したかを調べる
            if (TargetChangeObserver.CheckForGamepad(m_Index, out bool isChange))
            {
                if (isChange)
                {
                    // The gamepad path shows the explanation for the newly selected slot as well
                    // as moving the highlight.
                    m_Highlight.Move(m_SelectTargets[m_Index].transform.position);

                    // SE再生
                    SoundManager.instance.PlaySE(SE.選択);

                    // 解説
                    UiExplainer.instance.Display(m_SelectTargets[selectIndex]);
                }
            }

            // キャンセル
            if (InputManager.instance.m_InputAction.UI.CANCEL.WasPressedThisFrame())
            {
                // モード終了
                ModeManager.SetMode(ModeManager.Mode.ゲーム);

                // 操作ガイドを非表示
                OperationGuideManager.instance.Erase();

                // SE再生
                SoundManager.instance.PlaySE(SE.キャンセル);

                // 購入画面の初期化
                PurchaseMenuController.instance.Clear();

                // 終了
                Close();
            }
        }

        /// <summary>
        /// Also runs through Close, whether after a choice or a cancel, so the menu object and the
        /// explanation are hidden either way.
        /// </summary>
        private void OnDisable()
        {
            // 選択対象解除
            m_SelectTargets = null;

            // 選択対象を無効化
            m_Menu.SetActive(false);

            // UIエクスプレイナを非表示
            UiExplainer.instance.Erase();
        }

        /// <summary>
        /// 開く
        /// </summary>
        public void Open()
        {
            // アクティブ化で0フレーム目に検知が出来る
            enabled = true;
        }

        /// <summary>
        /// 閉じる
        /// </summary>
        private void Close()
        {
            // Turning the component off stops its Update and triggers OnDisable.
            enabled = false;
        }


        /// <summary>
        /// The index is the child position of the chosen entry. Each case plays the decision sound
        /// and opens its sub menu. Close then runs for every index, so even an index outside 0 to 3
        /// closes this screen without opening anything.
        /// </summary>
        private void Event(int index)
        {
            switch (index)
            {
                // 購入
                case 0:
                    // SE再生
                    SoundManager.instance.PlaySE(SE.決定);

                    PurchaseMenuController.instance.Open();
                    break;

                // 売却
                case 1:
                    // SE再生
                    SoundManager.instance.PlaySE(SE.決定);

                    SellMenuController.instance.Open();
                    break;

                // 強化
                case 2:
                    // SE再生
                    SoundManager.instance.PlaySE(SE.決定);

                    ReinforcementMenuController.instance.Open();
                    break;

                // 修理
                case 3:
                    // SE再生
                    SoundManager.instance.PlaySE(SE.決定);

                    RepairMenuController.instance.Open();
                    break;

                default:
                    break;
            }

            Close();
        }
    }
}
