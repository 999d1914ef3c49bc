/*
 * Yes/no dialog for the repair screen. Open shows the dialog, moves the highlight to the first
 * choice and switches the controller to 確認, after which the controller calls Update each frame.
 * Choosing index 0 re-checks funds, then pays, starts the slider animation and repairs the entry
 * at RepairMenu_Select's m_Index; any other choice, or the cancel input, just closes the dialog.
 * Closing hides the panel, re-highlights the selection list and returns the controller to 修理対象選択.
 */
using UnityEngine;

namespace ZaldaLia
{
    [System.Serializable]
    public class RepairMenu_Confirm
    {
        public static RepairMenu_Confirm instance;

        [Header("修理メニューの確認画面")]
        [SerializeField]
        private GameObject m_Menu;

        [Header("選択対象の親オブジェクト")]
        [SerializeField]
        private Transform m_SelectTargetsParent;
        private GameObject[] m_SelectTargets;

        [Header("ハイライト")]
        [SerializeField]
        private HighlightController m_Highlight;

        /// <summary>
        /// Replaced by a new instance every time Open runs.
        /// </summary>
        private UiGamePadController m_Gamepad = new UiGamePadController(1, 2);

        public void Awake()
        {
            instance = this;
        }

        public void OnEnable()
        {
            m_SelectTargets = UiHelper_GetArrayFromParent.GetGameObjectArray(m_SelectTargetsParent);
            TargetChangeObserver.Initialize(m_Gamepad.GetIndex());
        }

        public void Update()
        {
            UiMouseAndKeyboardController.UiEvent(m_SelectTargetsParent, Event);
            if (TargetChangeObserver.CheckForMK(m_SelectTargets, out bool isSound, out int index, out bool highlightErase))
            {
                if (isSound)
                {
                    m_Highlight.Move(m_SelectTargets[index].transform.position);
                    SoundManager.instance.PlaySE(SE.選択);
                }
                if (highlightErase)
                {
                    m_Highlight.Erase();
                }
            }

            // The gamepad result overwrites index from the mouse check. After a gamepad decision
            // the frame ends here, so the cancel check cannot fire in the same frame.
            m_Gamepad.UiEvent(Event, out index, out bool decision);
            if (decision)
            {
                return;
            }
            if (TargetChangeObserver.CheckForGamepad(index, out bool isSound2))
            {
                if (isSound2)
                {
                    m_Highlight.Move(m_SelectTargets[index].transform.position);
                    SoundManager.instance.PlaySE(SE.選択);
                }
            }

            if (InputManager.instance.m_InputAction.UI.CANCEL.WasPressedThisFrame())
            {
                SoundManager.instance.PlaySE(SE.キャンセル);
                Close();
            }
        }

        public void OnDisable()
        {
            if (m_Menu.activeSelf)
            {
                m_Menu.SetActive(false);
            }
            m_SelectTargets = null;
        }

        public void Open()
        {
            RepairMenuController.instance.ChangeState(RepairMenuController.State.確認);
            RepairMenuController.instance.StartCoroutine(SubMenuController.Open(m_Menu));
            // A new gamepad controller and an observer reset to 0 make every opening start on the
            // first choice, matching the highlight placed on m_SelectTargets[0].
            m_Gamepad = new UiGamePadController(1, 2);
            TargetChangeObserver.Initialize(0);
            m_Highlight.Move(m_SelectTargets[0].transform.position);
            OperationGuideManager.instance.Display(OperationGuide.修理画面_確認);
        }

        private void Event(int index)
        {
            if (index == 0)
            {
                // If funds fall short at this point, nothing is paid and the dialog closes with no
                // sound.
                if (RepairMenuController.instance.GetRepairCost(RepairMenuController.instance.m_RepairTargetList[RepairMenu_Select.instance.m_Index].m_ItemName) <= GManager.instance.m_GameData.m_Money) // 所持金が足りている場合処理
                {
                    PayCost();
                    // Started before Repair because Unity runs a coroutine up to its first yield
                    // at once; SliderUpdate therefore captures the old durability as its start and
                    // animates from there to the maximum.
                    RepairMenuController.instance.StartCoroutine(RepairMenu_Select.instance.SliderUpdate());
                    RepairMenuController.instance.m_RepairTargetList[RepairMenu_Select.instance.m_Index].Repair();
                    if (RepairMenuController.instance.m_RepairTargetList[RepairMenu_Select.instance.m_Index] == GManager.instance.m_GameData.m_CurWeapon)
                    {
                        WeaponPropertyDisplay.instance.MeleePropDisp();
                    }
                }
            }
            else
            {
                SoundManager.instance.PlaySE(SE.キャンセル);
            }
            // Reached on every path, so any choice closes the dialog.
            Close();
        }

        private void Close()
        {
            RepairMenuController.instance.StartCoroutine(SubMenuController.Close(m_Menu));
            RepairMenu_Select.instance.Initialize();
            RepairMenuController.instance.ChangeState(RepairMenuController.State.修理対象選択);
        }

        /// <summary>
        /// The money value is written at once and only the display animates: with 300 money and a
        /// cost of 120, the text runs from 300 to 180 while m_Money already holds 180.
        /// </summary>
        private void PayCost()
        {
            var bef = GManager.instance.m_GameData.m_Money;
            var aft = bef - RepairMenuController.instance.GetRepairCost(RepairMenuController.instance.m_RepairTargetList[RepairMenu_Select.instance.m_Index].m_ItemName);
            RepairMenuController.instance.StartCoroutine(MoneyDisplay.Change(RepairMenuController.instance.m_MoneyText, bef, aft, 5f, false));
            GManager.instance.m_GameData.m_Money = aft;
            SoundManager.instance.PlaySE(SE.所持金);
        }
    }
}
