/*
 * Shows the yes/no confirmation for a reinforcement. Open shows the panel, puts the cursor on
 * option 0 and switches the controller to confirm mode, so the controller starts calling Update.
 * Choosing option 0 runs Reinforce, which checks the selected parameter's cost against money,
 * raises that level on the gun at ReinforcementMenu_GunSelect.Index and takes the money. The
 * parameter screen then redraws. Every choice, and cancel, ends in Close, which hides the panel,
 * calls ReinforcementMenu_ParameterSelect.Init and restores the main guide text.
 */
using UnityEngine;

namespace ZaldaLia
{
    /// <summary>
    /// 強化メニューの確認画面
    /// </summary>
    [System.Serializable]
    public class ReinforcementMenu_Confirm
    {
        public static ReinforcementMenu_Confirm instance;

        [Header("確認画面")]
        [SerializeField]
        GameObject m_Menu = default;

        [Header("選択対象の親オブジェクト")]
        [SerializeField]
        Transform m_SelectTargetParent = default;

        /// <summary>
        /// Filled on every enable from the children of m_SelectTargetParent, and cleared on
        /// disable.
        /// </summary>
        GameObject[] m_SelectTargets = default;

        int m_Index; // 選択している対象

        [Header("ハイライト")]
        [SerializeField]
        HighlightController m_Highlight = default;

        /// <summary>
        /// Recreated on every enable, so gamepad navigation starts fresh.
        /// </summary>
        UiGamePadController m_Gamepad = new UiGamePadController(1, 2);

        public void Awake()
        {
            instance = this;
        }

        public void OnEnable()
        {
            // Ensures the panel starts hidden whenever the reinforcement menu opens.
            if (m_Menu.activeSelf)
            {
                m_Menu.SetActive(false);
            }

            m_SelectTargets = UiHelper_GetArrayFromParent.GetGameObjectArray(m_SelectTargetParent);
            m_Index = 0;
            m_Gamepad = new UiGamePadController(1, 2);
            // The highlight is placed on option 0 here and again in Open.
            m_Highlight.Move(m_SelectTargets[m_Index].transform.position);
        }

        public void Update()
        {
            // [マウス＆キーボード操作]
            // 本メニューのUiの操作
            UiMouseAndKeyboardController.UiEvent(m_SelectTargetParent, ConfirmEvent);

            // [マウス＆キーボード操作]
            // 次にハイライトすべき対象、今のタイミングでハイライトを外すべきかを調べる
            if (TargetChangeObserver.CheckForMK(m_SelectTargets, out bool isChanged, out int next, out bool isExitPointerHover))
            {
                if (isChanged)
                {
                    // next indexes m_SelectTargets, as reported by the change observer.
                    m_Highlight.Move(m_SelectTargets[next].transform.position);
                    SoundManager.instance.PlaySE(SE.選択);
                }

                if (isExitPointerHover)
                {
                    m_Highlight.Erase();
                }
            }

            // [ゲームパッド操作]
            // 本メニューのUiの操作
            if (m_Gamepad.UiEvent(ConfirmEvent, out int current, out bool decision))
            {
                // The gamepad's current index becomes the cursor used by the highlight check
                // below.
                m_Index = current;
            }

            // [ゲームパッド操作]
            if (decision)
            {
                // On a decision frame ConfirmEvent has already closed the panel, so highlight and
                // cancel handling are skipped.
                return;
            }

            // [ゲームパッド操作]
            // ハイライトの更新
            if (TargetChangeObserver.CheckForGamepad(m_Index, out bool isChanged2))
            {
                if (isChanged2)
                {
                    m_Highlight.Move(m_SelectTargets[m_Index].transform.position);
                    SoundManager.instance.PlaySE(SE.選択);
                }
            }

            // [共通制御]
            if (InputManager.instance.m_InputAction.UI.CANCEL.WasPressedThisFrame())
            {
                // Cancel takes the same path as choosing an option other than 0: close without
                // reinforcing.
                Close();
                return;
            }
        }

        public void OnDisable()
        {
            if (m_Menu.activeSelf)
            {
                m_Menu.SetActive(false);
            }

            m_SelectTargets = default;
        }

        /// <summary>
        /// 開く
        /// </summary>
        public void Open()
        {
            // This class is not a MonoBehaviour, so the open animation runs as a coroutine on the
            // reinforcement controller.
            ReinforcementMenuController.instance.StartCoroutine(SubMenuController.Open(m_Menu));
            // The cursor restarts on option 0, the option that triggers Reinforce.
            m_Index = 0;
            m_Highlight.Move(m_SelectTargets[m_Index].transform.position);
            TargetChangeObserver.Initialize(m_Index);

            // 操作説明文
            OperationGuideManager.instance.Display(OperationGuide.武器強化画面_確認);

            // Switching to confirm mode makes the controller run this screen's Update instead of
            // the gun and parameter screens from the next frame on.
            ReinforcementMenuController.instance.ChangeState(ReinforcementMenuController.State.確認モード);
        }

        /// <summary>
        /// 閉じる
        /// </summary>
        private void Close()
        {
            ReinforcementMenuController.instance.StartCoroutine(SubMenuController.Close(m_Menu));
            // Called on every close, whether or not a reinforcement took place.
            ReinforcementMenu_ParameterSelect.instance.Init();

            // 操作説明文
            OperationGuideManager.instance.Display(OperationGuide.武器強化画面_メイン);

            m_Highlight.Erase();
        }

        private void ConfirmEvent(int index)
        {
            // Only index 0 reinforces; any other index just closes.
            if (index == 0)
            {
                Reinforce();

                // The parameter display and costs are refreshed after Reinforce, even when money
                // was short and nothing changed.
                ReinforcementMenu_ParameterSelect.instance.SetParameterImage();
                ReinforcementMenu_ParameterSelect.instance.SetCost();
                ReinforcementMenu_ParameterSelect.instance.SetCostText();
            }

            Close();
        }

        /// <summary>
        /// 強化
        /// </summary>
        private void Reinforce()
        {
            // 攻撃力UP
            if (ReinforcementMenu_ParameterSelect.instance.Index == 0)
            {
                // A cost equal to the money held is accepted. For example, a cost of 500 with 500
                // held leaves 0.
                if (ReinforcementMenu_ParameterSelect.instance.Costs[0] <= GManager.instance.m_GameData.m_Money)
                {
                    SoundManager.instance.PlaySE(SE.決定);

                    // The level rises before money is taken; the index picks the gun currently
                    // shown on the gun screen.
                    ReinforcementMenuController.instance.m_GunList[ReinforcementMenu_GunSelect.instance.Index].AtkLvUp();

                    int last = GManager.instance.m_GameData.m_Money;
                    // Both values are taken before the subtraction so the text animates from the
                    // old total to the new one. For example, 1200 held and a cost of 300 counts
                    // from 1200 to 900.
                    int cur = GManager.instance.m_GameData.m_Money - ReinforcementMenu_ParameterSelect.instance.Costs[0];

                    ReinforcementMenuController.instance.StartCoroutine(MoneyDisplay.Change(ReinforcementMenuController.instance.m_MoneyText, last, cur, 5f, false));           // 金額は時間差で減らす

                    GManager.instance.m_GameData.m_Money -= ReinforcementMenu_ParameterSelect.instance.Costs[0];
                }
                else
                {
                    // When money is short, the level stays the same and no money changes; only a
                    // message and an error sound play.
                    GameMessageManager.instance.Display(GameMessage.所持金不足, true);
                    SoundManager.instance.PlaySE(SE.システムエラー);
                }
            }
            // 射速UP
            else if (ReinforcementMenu_ParameterSelect.instance.Index == 1)
            {
                // Index 1 follows the same pattern as index 0, using Costs[1] and SpdLvUp.
                if (ReinforcementMenu_ParameterSelect.instance.Costs[1] <= GManager.instance.m_GameData.m_Money)
                {
                    SoundManager.instance.PlaySE(SE.決定);

                    ReinforcementMenuController.instance.m_GunList[ReinforcementMenu_GunSelect.instance.Index].SpdLvUp();

                    int last = GManager.instance.m_GameData.m_Money;
                    int cur = GManager.instance.m_GameData.m_Money - ReinforcementMenu_ParameterSelect.instance.Costs[1];

                    ReinforcementMenuController.instance.StartCoroutine(MoneyDisplay.Change(ReinforcementMenuController.instance.m_MoneyText, last, cur, 5f, false));           // 金額は時間差で減らす

                    GManager.instance.m_GameData.m_Money -= ReinforcementMenu_ParameterSelect.instance.Costs[1];

                }
                else
                {
                    GameMessageManager.instance.Display(GameMessage.所持金不足, true);
                    SoundManager.instance.PlaySE(SE.システムエラー);
                }
            }
            // ブレ抑制UP
            else if (ReinforcementMenu_ParameterSelect.instance.Index == 2)
            {
                // Index 2 follows the same pattern, using Costs[2] and RanLvUp.
                if (ReinforcementMenu_ParameterSelect.instance.Costs[2] <= GManager.instance.m_GameData.m_Money)
                {
                    SoundManager.instance.PlaySE(SE.決定);

                    ReinforcementMenuController.instance.m_GunList[ReinforcementMenu_GunSelect.instance.Index].RanLvUp();


                    int last = GManager.instance.m_GameData.m_Money;
                    int cur = GManager.instance.m_GameData.m_Money - ReinforcementMenu_ParameterSelect.instance.Costs[2];

                    ReinforcementMenuController.instance.StartCoroutine(MoneyDisplay.Change(ReinforcementMenuController.instance.m_MoneyText, last, cur, 5f, false));           // 金額は時間差で減らす

                    GManager.instance.m_GameData.m_Money -= ReinforcementMenu_ParameterSelect.instance.Costs[2];
                }
                else
                {
                    GameMessageManager.instance.Display(GameMessage.所持金不足, true);
                    SoundManager.instance.PlaySE(SE.システムエラー);
                }
            }
            // クリティカルダメージUP
            else if (ReinforcementMenu_ParameterSelect.instance.Index == 3)
            {
                // Index 3 follows the same pattern, using Costs[3] and CriLvUp.
                if (ReinforcementMenu_ParameterSelect.instance.Costs[3] <= GManager.instance.m_GameData.m_Money)
                {
                    SoundManager.instance.PlaySE(SE.決定);

                    ReinforcementMenuController.instance.m_GunList[ReinforcementMenu_GunSelect.instance.Index].CriLvUp();

                    int last = GManager.instance.m_GameData.m_Money;
                    int cur = GManager.instance.m_GameData.m_Money - ReinforcementMenu_ParameterSelect.instance.Costs[3];

                    ReinforcementMenuController.instance.StartCoroutine(MoneyDisplay.Change(ReinforcementMenuController.instance.m_MoneyText, last, cur, 5f, false));           // 金額は時間差で減らす

                    GManager.instance.m_GameData.m_Money -= ReinforcementMenu_ParameterSelect.instance.Costs[3];
                }
                else
                {
                    GameMessageManager.instance.Display(GameMessage.所持金不足, true);
                    SoundManager.instance.PlaySE(SE.システムエラー);
                }
            }
            // 装弾数UP
            else if (ReinforcementMenu_ParameterSelect.instance.Index == 4)
            {
                // Index 4 follows the same pattern, using Costs[4] and CapLvUp.
                if (ReinforcementMenu_ParameterSelect.instance.Costs[4] <= GManager.instance.m_GameData.m_Money)
                {
                    SoundManager.instance.PlaySE(SE.決定);

                    ReinforcementMenuController.instance.m_GunList[ReinforcementMenu_GunSelect.instance.Index].CapLvUp();

                    int last = GManager.instance.m_GameData.m_Money;
                    int cur = GManager.instance.m_GameData.m_Money - ReinforcementMenu_ParameterSelect.instance.Costs[4];

                    ReinforcementMenuController.instance.StartCoroutine(MoneyDisplay.Change(ReinforcementMenuController.instance.m_MoneyText, last, cur, 5f, false));           // 金額は時間差で減らす

                    GManager.instance.m_GameData.m_Money -= ReinforcementMenu_ParameterSelect.instance.Costs[4];
                }
                else
                {
                    GameMessageManager.instance.Display(GameMessage.所持金不足, true);
                    SoundManager.instance.PlaySE(SE.システムエラー);
                }
            }

            // Runs at the end of every Reinforce call, whether or not a level was raised.
            PlayerWeaponManager.instance.InitialEquip();
        }
    }
}
