/*
 * Drives the weapon reinforcement menu; its enabled flag is the open/closed switch, toggled by
 * Open and Close. OnEnable sets the mode and state, shows the menu and money, builds the gun list
 * from held items and starts the three sub-screens. These are plain serializable classes it drives
 * through Awake, OnEnable, Update and OnDisable. Update sends frames by state: gun and parameter
 * screens in selection mode, the confirm screen in confirm mode. OnDisable hides the menu,
 * releases the list, sets the closed state and reopens shop selection.
 */
using System.Collections.Generic;
using UnityEngine;
using TMPro;

namespace ZaldaLia
{
    /// <summary>
    /// 強化メニュー画面を統括する
    /// </summary>
    public class ReinforcementMenuController : MonoBehaviour
    {
        public static ReinforcementMenuController instance;

        /// <summary>
        /// シーケンス
        /// </summary>
        public enum State
        {
            閉じた状態,
            銃器及びパラメーター選択モード,
            確認モード,
        }

        [Header("現在の状態")]
        [SerializeField]
        State m_CurState = default;                        // 現在のシーケンス

        [Header("強化メニューのメイン画面")]
        [SerializeField]
        GameObject m_Menu = default;

        [Header("銃器選択")]
        [SerializeField]
        ReinforcementMenu_GunSelect m_Gun = default;

        [Header("パラメーター選択")]
        [SerializeField]
        ReinforcementMenu_ParameterSelect m_Parameter = default;

        [Header("確認画面制御")]
        [SerializeField]
        ReinforcementMenu_Confirm m_Confirm = default;

        public TextMeshProUGUI m_MoneyText = default;

        [HideInInspector]
        public List<GunItemVariableData> m_GunList;        // 現在の銃器リスト

        [HideInInspector]
        public float m_Multiplier = 1f;                   // 強化倍率

        private void Awake()
        {
            instance = this;
            // The sub-screens are not MonoBehaviours, so their Awake must be called here to set
            // their static instance fields.
            m_Gun.Awake();
            m_Parameter.Awake();
            m_Confirm.Awake();
        }

        private void OnEnable()
        {
            ModeManager.SetMode(ModeManager.Mode.強化画面);
            ChangeState(State.銃器及びパラメーター選択モード);
            OperationGuideManager.instance.Display(OperationGuide.武器強化画面_メイン);                    // 操作説明文

            m_Menu.SetActive(true);

            MoneyDisplay.Display(m_MoneyText);
            // Built before m_Gun.OnEnable because the gun screen reads m_GunList for its first
            // sprite and name.
            CreateGunList();
            m_Gun.OnEnable();
            m_Parameter.OnEnable();
            m_Confirm.OnEnable();
        }

        private void Update()
        {
            // With no guns the sub-screens that index m_GunList are not updated; only cancel
            // works, and it closes the menu.
            if (m_GunList.Count == 0)
            {
                if (InputManager.instance.m_InputAction.UI.CANCEL.WasPressedThisFrame())
                {
                    Close();
                    return;
                }
            }
            else
            {
                // 銃器及びパラメーター選択モード
                if (m_CurState == State.銃器及びパラメーター選択モード)
                {
                    m_Gun.Update();
                    m_Parameter.Update();

                    // 制御
                    if (InputManager.instance.m_InputAction.UI.CANCEL.WasPressedThisFrame())
                    {
                        // Cancel in selection mode closes the whole menu. In confirm mode cancel
                        // is left to the confirm screen.
                        Close();
                        return;
                    }
                }
                // 確認モード
                else if (m_CurState == State.確認モード)
                {
                    m_Confirm.Update();
                }
            }
        }

        private void OnDisable()
        {
            m_Menu.SetActive(false);
            // Cleared here; it is rebuilt on the next enable before any Update runs.
            m_GunList = null;
            m_Parameter.OnDisable();
            m_Confirm.OnDisable();

            ChangeState(State.閉じた状態);
            // Disabling always hands control back to shop selection, however the menu was turned
            // off.
            ShopSelectMenuController.instance.Open();
        }

        public void Open()
        {
            enabled = true;
        }

        public void Close()
        {
            // Setting enabled to false makes Unity call OnDisable, which does the teardown.
            enabled = false;
        }

        /// <summary>
        /// 現在の銃器リストを作る
        /// </summary>
        private void CreateGunList()
        {
            m_GunList = new List<GunItemVariableData>();

            for (int i = 0; i < GManager.instance.m_GameData.m_ItemsInPossession.Length; i++)
            {
                if (ItemInformation.CheckGunType(GManager.instance.m_GameData.m_ItemsInPossession[i].m_ItemName))
                {
                    // Items that pass CheckGunType must actually be GunItemVariableData, or this
                    // cast throws InvalidCastException.
                    m_GunList.Add((GunItemVariableData)GManager.instance.m_GameData.m_ItemsInPossession[i]);
                }
            }
        }
        
        public void Setting(float multiplier)
        {
            m_Multiplier = multiplier;
        }

        public void ChangeState(State state)
        {
            m_CurState = state;
        }
    }
}
