/*
 * Drives the grid of sellable items in the sell menu. OnEnable and Initialize fill the slots from
 * SellMenuController's item list, and Update turns mouse, keyboard and gamepad input into
 * highlight moves, opening the quantity window, or closing the menu. The chosen list position is
 * kept in m_Index, which SellMenu_TradingVolume reads to know which entry to price and sell. After
 * a sale or a cancel in that window, Initialize rebuilds the list and redraws the slots but keeps
 * m_Index, so the highlight returns to the same position.
 */
using UnityEngine;
using UnityEngine.UI;
using TMPro;

namespace ZaldaLia
{
    /// <summary>
    /// 売却メニューの商品選択画面を制御するクラス
    /// </summary>
    [System.Serializable]
    public class SellMenu_Select
    {
        // インスタンス
        public static SellMenu_Select instance;

        [Header("選択対象の親オブジェクト")]
        [SerializeField] private Transform m_SelectTargetParent;
        /// <summary>
        /// Filled from the children of m_SelectTargetParent on each enable and released on disable;
        /// slot i shows list entry i.
        /// </summary>
        private GameObject[] m_SelectTargets; // 選択対象

        [HideInInspector] public int m_Index;

        [Header("ハイライト")]
        [SerializeField] private HighlightController m_Highlight;

        private UiGamePadController m_Gamepad = new UiGamePadController(3, 5);


        public void Awake()
        {
            // インスタンス設定
            instance = this;
        }

        public void OnEnable()
        {
            // 選択対象を取得
            m_SelectTargets = UiHelper_GetArrayFromParent.GetGameObjectArray(m_SelectTargetParent);

            // 表示
            Display();

            // 初期化
            m_Index = 0;
            // A new controller each time the menu opens, together with m_Index = 0 and the
            // observer reset, starts every visit at the first slot.
            m_Gamepad = new UiGamePadController(3, 5);
            TargetChangeObserver.Initialize(m_Index);

            // 操作ガイドを表示
            OperationGuideManager.instance.Display(OperationGuide.売却画面_メイン);
        }

        public void Update()
        {
            // UIイベント(マウス＆キーボード)
            UiMouseAndKeyboardController.UiEvent(m_SelectTargetParent, OpenTradingVolumeMenu);

            // 対象が変化したかを調べる
            if (TargetChangeObserver.CheckForMK(m_SelectTargets, out bool isEnter, out int index, out bool isExit))
            {
                // マウスカーソルが入ったのなら
                if (isEnter)
                {
                    // The mouse path moves the highlight to the hovered slot but does not change
                    // m_Index.
                    m_Highlight.Move(m_SelectTargets[index].transform.position);

                    // SE再生
                    SoundManager.instance.PlaySE(SE.選択);
                }

                if (isExit)
                {
                    m_Highlight.Erase();
                }
            }

            // UIイベント(ゲームパッド)
            if (m_Gamepad.UiEvent(OpenTradingVolumeMenu, SellMenuController.instance.m_ItemVariableDataList.Count - 1, out int selectIndex, m_Index))
            {
                // The gamepad range is capped at the item count minus one, but a sale that
                // shortens the list leaves the cursor where it was.
                m_Index = selectIndex;
            }

            // 対象が変化したかを調べる
            if (TargetChangeObserver.CheckForGamepad(m_Index, out bool isChange))
            {
                if (isChange)
                {
                    m_Highlight.Move(m_SelectTargets[m_Index].transform.position);

                    // SE再生
                    SoundManager.instance.PlaySE(SE.選択);
                }
            }

            // キャンセル
            if (InputManager.instance.m_InputAction.UI.CANCEL.WasPressedThisFrame())
            {
                SellMenuController.instance.Close();
            }
        }

        public void OnDisable()
        {
            // 選択対象解除
            m_SelectTargets = null;
        }

        /// <summary>
        /// 初期化
        /// </summary>
        public void Initialize()
        {
            // ステータス変更
            SellMenuController.instance.ChangeState(SellMenuController.State.売却対象選択);

            // 売却するアイテム(持ち物基準の作成)
            SellMenuController.instance.CreateList();

            // 表示
            Display();

            // 初期化
            TargetChangeObserver.Initialize(m_Index);
            // This uses the m_Index that Initialize leaves unchanged, so the highlight stays on
            // the slot that was just sold from or cancelled on.
            m_Highlight.Move(m_SelectTargets[m_Index].transform.position);

            // 操作ガイドを表示
            OperationGuideManager.instance.Display(OperationGuide.売却画面_メイン);
        }

        /// <summary>
        /// 表示
        /// </summary>
        public void Display()
        {
            // Each slot needs an Image on itself, a count text as child 0 and a unit-price text as
            // child 1. Slots past the end of the list get the disabled sprite and lose
            // raycastTarget, so the mouse cannot pick them. With 3 entries, slots 0 to 2 show
            // items and the rest show "--- Karma".
            for (int i = 0; i < m_SelectTargets.Length; i++)
            {
                Image icon = m_SelectTargets[i].GetComponent<Image>();
                TextMeshProUGUI number = m_SelectTargets[i].transform.GetChild(0).GetComponent<TextMeshProUGUI>();
                TextMeshProUGUI unitPrice = m_SelectTargets[i].transform.GetChild(1).GetComponent<TextMeshProUGUI>();

                if (i < SellMenuController.instance.m_ItemVariableDataList.Count)
                {
                    // The item's enum value, cast to int, is the index into the icon array.
                    icon.sprite = SpriteContainer.instance.m_ItemIcons[(int)SellMenuController.instance.m_ItemVariableDataList[i].m_ItemName];
                    icon.color = Color.white;
                    icon.raycastTarget = true;

                    number.text = $"{SellMenuController.instance.m_ItemVariableDataList[i].m_Number}";

                    unitPrice.text = $"{SellMenuController.instance.GetUnitPrice(SellMenuController.instance.m_ItemVariableDataList[i].m_ItemName)} Karma";
                }
                else
                {
                    icon.sprite = SpriteContainer.instance.m_Disable;
                    icon.color = Color.white;
                    icon.raycastTarget = false;

                    number.text = null;

                    unitPrice.text = "--- Karma";
                }
            }
        }

        /// <summary>
        /// 数量指定ウィンドウを開く
        /// </summary>
        private void OpenTradingVolumeMenu(int index)
        {
            // The gamepad picks its cursor even past the list (nothing sellable, or a list shortened
            // by a sale); there is nothing to sell there.
            if (index >= SellMenuController.instance.m_ItemVariableDataList.Count) return;

            // This is set before Open because Open reads SellMenu_Select.instance.m_Index to fetch
            // the unit price.
            m_Index = index;

            // 数量指定ウィンドウを開く
            SellMenu_TradingVolume.instance.Open();

            // SE再生
            SoundManager.instance.PlaySE(SE.決定);
        }
    }
}
