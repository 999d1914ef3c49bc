/*
 * Runs the Yes/No dialog that confirms using the item selected in the main status menu. Open sets
 * the transition state, starts the open animation, resets the cursor to Yes and replaces the
 * gamepad controller. It then waits a frame, places the highlight and finally sets the 使用確認 state.
 * Update takes hover from mouse and keyboard and moves from the gamepad; a confirm from either
 * calls Event. Index 0 in Event looks up the possessed item at the main menu's index and
 * dispatches on its item type to the matching ItemUse call. Any other index only plays the cancel
 * sound, and both paths close the dialog and restart the main menu.
 */
using ZaldaLia;
using System.Collections;
using UnityEngine;
using UnityEngine.InputSystem;

namespace ZaldaLia
{
    /// <summary>
    /// アイテム使用確認画面
    /// </summary>
    [System.Serializable]/* Unity用 */
    public class StatusMenu_UseConfirm
    {
        /// <summary>
        /// インスタンス
        /// </summary>
        public static StatusMenu_UseConfirm instance;

        /// <summary>
        /// Panel shown by the SubMenuController open animation in Open and hidden by its close
        /// animation in Close.
        /// </summary>
        [Header("使用確認画面")]
        [SerializeField] GameObject m_Menu;

        /// <summary>
        /// The children of this transform become m_SelectTargets in OnEnable; mouse and keyboard
        /// confirms are reported against it.
        /// </summary>
        [Header("選択対象の親オブジェクト")]
        [SerializeField] Transform m_SelectTargetsParent;
        /// <summary>
        /// Not serialized: rebuilt from the parent's children on each enable and set to null on
        /// disable, so Open and Update can only index it while enabled.
        /// </summary>
        GameObject[] m_SelectTargets;

        /// <summary>
        /// Replaced with a new controller built with the same arguments every time Open runs, so
        /// each opening starts from fresh controller state.
        /// </summary>
        UiGamePadController m_Gamepad = new UiGamePadController(2, 1);
        /// <summary>
        /// Gamepad cursor, where 0 is Yes because Event treats index 0 as using the item. Open
        /// resets it to 0, so the dialog opens on Yes.
        /// </summary>
        int m_Index;

        /// <summary>
        /// Moved onto the hovered or gamepad-selected choice, and erased when the mouse leaves all
        /// choices.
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

            // 使用確認画面
            if (m_Menu.activeSelf)
            {
                // Hidden at startup so the dialog only shows once Open runs.
                m_Menu.SetActive(false);
            }
        }

        /// <summary>
        /// 有効化された時に呼ばれる                                            
        /// </summary>
        public void OnEnable()
        {
            // 初期化
            if (m_Menu.activeSelf)
            {
                // Hidden on enable so a dialog left open does not come back on its own.
                m_Menu.SetActive(false);
            }

            // 配列
            m_SelectTargets = UiHelper_GetArrayFromParent.GetGameObjectArray(m_SelectTargetsParent);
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

                    // 効果音
                    SoundManager.instance.PlaySE(SE.選択);
                }

                // 非アクティブ
                if (inactive)
                {
                    // ハイライト
                    m_Highlight.Erase();
                }
            }

            // ゲームパッド確定確認
            if (m_Gamepad.UiEvent(Event, out index, out bool decision))
            {
                // インデックス
                m_Index = index;
            }

            // マウスとキーボード操作中はスキップ
            if (decision)
            {
                // When the gamepad call reports decision, the gamepad change check below is
                // skipped for this frame. No highlight move or select sound then happens in that
                // frame.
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

                    // 効果音
                    SoundManager.instance.PlaySE(SE.選択);
                }
            }
        }

        /// <summary>
        /// 無効化された時に呼ばれる                                            
        /// </summary>
        public void OnDisable()
        {
            // 解除
            if (m_Menu.activeSelf)
            {
                m_Menu.SetActive(false);
            }

            // 配列解除
            m_SelectTargets = null;
        }

        /// <summary>
        /// 開く
        /// </summary>
        public IEnumerator Open()
        {
            // 状態遷移
            StatusMenuController.instance.ChangeState(StatusMenuController.State.遷移中);

            // 表示
            StatusMenuController.instance.StartCoroutine(SubMenuController.Open(m_Menu));

            // 初期化
            m_Index = 0;
            // Before the one-frame wait below, TargetChangeObserver is set from m_Index, and it is
            // set again after the operation guide is shown, just before the state switches to
            // 使用確認.
            m_Gamepad = new UiGamePadController(2, 1);

            // 入力反応の遅延
            yield return null;

            // 差分確認の初期化
            TargetChangeObserver.Initialize(m_Index);

            // ハイライト
            m_Highlight.Move(m_SelectTargets[m_Index].transform.position);

            // 操作ガイド表示（前回の左右が下方向に反映されて一人でに表示されることも回避できる）
            OperationGuideManager.instance.Display(OperationGuide.ステータス画面_使用確認);

            // 差分確認の初期化
            TargetChangeObserver.Initialize(m_Index);

            // 状態遷移：使用確認
            StatusMenuController.instance.ChangeState(StatusMenuController.State.使用確認);
        }

        /// <summary>
        /// 閉じる
        /// </summary>
        void Close()
        {
            //--- 遷移

            // 表示
            StatusMenuController.instance.StartCoroutine(SubMenuController.Close(m_Menu));

            // メニュー移動
            StatusMenuController.instance.StartCoroutine(StatusMenu_Main.instance.Initialize());
        }


        /// <summary>
        /// Yes or No
        /// </summary>
        /// <param name="index">左からの添え字</param>
        void Event(int index)
        {
            // Yes
            if (index == 0)
            {
                // 現在選択中の添え字
                int curSelIndex = StatusMenu_Main.instance.m_Index;

                // データ
                ItemVariableData data = GManager.instance.m_GameData.m_ItemsInPossession[curSelIndex];

                // 種類
                ItemType type = ItemInformation.GetItemType(data.m_ItemName);

                // 回復
                if (type == ItemType.HP回復)
                {
                    // HP回復アイテム使用
                    StatusMenuController.instance.StartCoroutine(ItemUse.Recovery(data, StatusMenuController.instance.m_ItemSlots[curSelIndex], StatusMenuController.instance.m_HpGauge));
                }

                // 増強
                else if (type == ItemType.HP増強)
                {
                    // HP増強アイテム使用
                    StatusMenuController.instance.StartCoroutine(ItemUse.Augmentation(data, StatusMenuController.instance.m_ItemSlots[curSelIndex], StatusMenuController.instance.m_HpGauge));
                }

                // 状態回復
                else if (type == ItemType.状態回復)
                {
                    // 状態回復アイテム使用
                    ItemUse.UseHealthItem(data, StatusMenuController.instance.m_ItemSlots[curSelIndex]);

                    // 初期化
                    StatusMenuController.instance.m_HealthDisp.Initialize();
                }

                // 鍵
                else if (type == ItemType.キー)
                {
                    // 鍵を使い切り
                    StatusMenuController.instance.StartCoroutine(ItemUse.UseKey(data, StatusMenuController.instance.m_ItemSlots[curSelIndex]));
                }

                // 効果音
                SoundManager.instance.PlaySE(SE.決定);
            }

            // No
            else
            {
                // 効果音
                SoundManager.instance.PlaySE(SE.キャンセル);
            }

            // 閉じる
            Close();
        }
    }
}
