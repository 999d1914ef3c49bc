/*
 * Shows the Atk, Spd, Ran, Cri and Cap parameters of the gun chosen in ReinforcementMenu_GunSelect
 * as rows of coloured level images, each with a cost text, and lets the player pick one row to
 * upgrade by mouse, keyboard or gamepad. The class is plain serializable, not a MonoBehaviour, so
 * its Awake, OnEnable, Update and OnDisable run only when its owner calls them. OnEnable rebuilds
 * the UI arrays from their parent transforms and fills in the images and costs. Update tracks the
 * highlighted row and plays the select sound, and a valid choice opens ReinforcementMenu_Confirm.
 * Rows are numbered 0 to 4 in that parameter order, and LevelCheck, SetCost, Next and Prev all
 * rely on that numbering.
 */
using TMPro;
using UnityEngine;
using UnityEngine.UI;

namespace ZaldaLia
{
    [System.Serializable]
    public class ReinforcementMenu_ParameterSelect
    {
        /// <summary>
        /// Set in Awake, so this field holds whichever instance's Awake ran last.
        /// </summary>
        public static ReinforcementMenu_ParameterSelect instance;

        [Header("選択対象の親オブジェクト")]
        [SerializeField]
        private Transform m_SelectTargetParent;
        /// <summary>
        /// Rebuilt from m_SelectTargetParent's children on every OnEnable and cleared on OnDisable;
        /// its child order must match the 0–4 parameter order used by LevelCheck and Costs.
        /// </summary>
        private GameObject[] m_SelectTargets;
        [Header("攻撃力パラメーター親オブジェクト")]
        [SerializeField]
        private Transform m_AtkParamsParent;
        private Image[] m_AtkParameterImages;
        [Header("連射速度パラメーター親オブジェクト")]
        [SerializeField]
        private Transform m_SpdParamsParent;
        private Image[] m_SpdParameterImages;
        [Header("射程距離パラメーター親オブジェクト")]
        [SerializeField]
        private Transform m_RanParamsParent;
        private Image[] m_RanParameterImages;
        [Header("クリティカル率パラメーター親オブジェクト")]
        [SerializeField]
        private Transform m_CriParamsParent;
        private Image[] m_CriParameterImages;
        [Header("最大装弾数パラメーター親オブジェクト")]
        [SerializeField]
        private Transform m_CapParamsParent;
        private Image[] m_CapParameterImages;
        [Header("コスト表示用テキストの親オブジェクト")]
        [SerializeField]
        private Transform m_CostTextParent;
        private TextMeshProUGUI[] m_CostTexts;
        /// <summary>
        /// Filled by SetCost with one entry per parameter in LevelCheck's order; it stays null
        /// while no guns are owned, because OnEnable then skips SetCost.
        /// </summary>
        public int[] Costs { get; private set; }
        /// <summary>
        /// The selected parameter row; Next and Prev keep it within 0–4, and it is reset to 0 on
        /// both enable and disable.
        /// </summary>
        public int Index { get; private set; }
        [Header("ハイライト")]
        [SerializeField]
        private HighlightController m_Highlight;

        public void Awake()
        {
            instance = this;
        }

        public void OnEnable()
        {
            Index = 0;
            m_SelectTargets = UiHelper_GetArrayFromParent.GetGameObjectArray(m_SelectTargetParent);
            m_AtkParameterImages = UiHelper_GetArrayFromParent.GetImageArray(m_AtkParamsParent);
            m_SpdParameterImages = UiHelper_GetArrayFromParent.GetImageArray(m_SpdParamsParent);
            m_RanParameterImages = UiHelper_GetArrayFromParent.GetImageArray(m_RanParamsParent);
            m_CriParameterImages = UiHelper_GetArrayFromParent.GetImageArray(m_CriParamsParent);
            m_CapParameterImages = UiHelper_GetArrayFromParent.GetImageArray(m_CapParamsParent);
            m_CostTexts = UiHelper_GetArrayFromParent.GetTextArray(m_CostTextParent);

            // With no gun to read, every bar is drawn at level 0, which makes them all blue, and
            // each cost shows a placeholder without touching Costs.
            if (ReinforcementMenuController.instance.m_GunList.Count == 0) // 所持銃器なし状態
            {
                SetParameterImageHelper(0, m_AtkParameterImages);
                SetParameterImageHelper(0, m_SpdParameterImages);
                SetParameterImageHelper(0, m_RanParameterImages);
                SetParameterImageHelper(0, m_CriParameterImages);
                SetParameterImageHelper(0, m_CapParameterImages);
                for (int i = 0; i < m_CostTexts.Length; i++)
                {
                    m_CostTexts[i].text = "---";
                }
                m_Highlight.Erase();
            }
            else
            {
                // Costs must be computed before SetCostText, which reads it.
                SetParameterImage();
                SetCost();
                SetCostText();
                m_Highlight.Move(m_SelectTargets[Index].transform.position);
            }

            TargetChangeObserver.Initialize(Index);
        }

        public void Update()
        {
            // A mouse or keyboard decision goes straight to EventForMouseAndKeyboard with the
            // target's index. When the observer reports a change, it either moves the highlight
            // and plays the select sound or erases the highlight.
            UiMouseAndKeyboardController.UiEvent(m_SelectTargetParent, EventForMouseAndKeyboard);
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
            // Gamepad up and down call Prev and Next to move Index, and decide calls
            // EventForGamepad; when doNotRun is set, the rest of the frame is skipped and the
            // highlight is not moved.
            UiGamePadController.UiEventUpAndDownAndDecide(Prev, Next, EventForGamepad, out bool doNotRun);
            if (doNotRun)
            {
                return;
            }
            if (TargetChangeObserver.CheckForGamepad(Index, out bool isSound2))
            {
                if (isSound2)
                {
                    m_Highlight.Move(m_SelectTargets[Index].transform.position);
                    SoundManager.instance.PlaySE(SE.選択);
                }
            }
        }

        /// <summary>
        /// Restores the highlight on the current row, resets the observer to it and puts the
        /// controller back into the 銃器及びパラメーター選択モード state.
        /// </summary>
        public void Init()
        {
            m_Highlight.Move(m_SelectTargets[Index].transform.position);
            TargetChangeObserver.Initialize(Index);
            ReinforcementMenuController.instance.ChangeState(ReinforcementMenuController.State.銃器及びパラメーター選択モード);
        }

        /// <summary>
        /// Drops the arrays so that the next OnEnable rebuilds them from the hierarchy, and resets
        /// the selection to the first row.
        /// </summary>
        public void OnDisable()
        {
            m_SelectTargets = null;
            m_AtkParameterImages = null;
            m_SpdParameterImages = null;
            m_RanParameterImages = null;
            m_CriParameterImages = null;
            m_CapParameterImages = null;
            m_CostTexts = null;
            Costs = null;
            Index = 0;
        }

        /// <summary>
        /// The max-level check runs first, then the funds check; only when both pass is the clicked
        /// row stored in Index, so Index names the chosen parameter when ReinforcementMenu_Confirm
        /// opens. With Costs[2] = 187 and 150 money, the funds check fails and Index is left
        /// unchanged.
        /// </summary>
        private void EventForMouseAndKeyboard(int index)
        {
            if (LevelCheck(index)) // 選択した対象のレベルが最大
            {
                GameMessageManager.instance.Display(GameMessage.最大レベル, true);
                SoundManager.instance.PlaySE(SE.システムエラー);
                return;
            }
            if (Costs[index] > GManager.instance.m_GameData.m_Money) // 所持金不足
            {
                GameMessageManager.instance.Display(GameMessage.所持金不足, true);
                SoundManager.instance.PlaySE(SE.システムエラー);
                return;
            }
            Index = index;
            ReinforcementMenu_Confirm.instance.Open();
            SoundManager.instance.PlaySE(SE.決定);
        }
        /// <summary>
        /// Runs the same checks as the mouse path, but against Index, which Prev and Next already
        /// keep on the highlighted row.
        /// </summary>
        private void EventForGamepad()
        {
            if (LevelCheck(Index)) // 選択した対象のレベルが最大
            {
                GameMessageManager.instance.Display(GameMessage.最大レベル, true);
                SoundManager.instance.PlaySE(SE.システムエラー);
                return;
            }
            if (Costs[Index] > GManager.instance.m_GameData.m_Money) // 所持金不足
            {
                GameMessageManager.instance.Display(GameMessage.所持金不足, true);
                SoundManager.instance.PlaySE(SE.システムエラー);
                return;
            }
            ReinforcementMenu_Confirm.instance.Open();
            SoundManager.instance.PlaySE(SE.決定);
        }
        /// <summary>
        /// Maps rows 0–4 to the Atk, Spd, Ran, Cri and Cap level of the gun at
        /// ReinforcementMenu_GunSelect's Index and treats level 5 as the maximum; any other index
        /// returns false.
        /// </summary>
        private bool LevelCheck(int index)
        {
            return index switch
            {
                0 => ReinforcementMenuController.instance.m_GunList[ReinforcementMenu_GunSelect.instance.Index].GetAtkLevel() == 5,
                1 => ReinforcementMenuController.instance.m_GunList[ReinforcementMenu_GunSelect.instance.Index].GetSpdLevel() == 5,
                2 => ReinforcementMenuController.instance.m_GunList[ReinforcementMenu_GunSelect.instance.Index].GetRanLevel() == 5,
                3 => ReinforcementMenuController.instance.m_GunList[ReinforcementMenu_GunSelect.instance.Index].GetCriLevel() == 5,
                4 => ReinforcementMenuController.instance.m_GunList[ReinforcementMenu_GunSelect.instance.Index].GetCapLevel() == 5,
                _ => false,
            };
        }
        /// <summary>
        /// Wraps around: Next moves row 2 to row 3, and row 4 to row 0.
        /// </summary>
        private void Next()
        {
            if (Index < 4)
            {
                Index++;
            }
            else
            {
                Index = 0;
            }
        }
        /// <summary>
        /// Wraps the other way: Prev moves row 0 to row 4.
        /// </summary>
        private void Prev()
        {
            if (Index > 0)
            {
                Index--;
            }
            else
            {
                Index = 4;
            }
        }

        /// <summary>
        /// Reads each level of the currently selected gun and recolours the matching row; because
        /// it is public, the rows can be redrawn without re-enabling.
        /// </summary>
        public void SetParameterImage()
        {
            SetParameterImageHelper((int)ReinforcementMenuController.instance.m_GunList[ReinforcementMenu_GunSelect.instance.Index].m_AtkLv, m_AtkParameterImages);
            SetParameterImageHelper((int)ReinforcementMenuController.instance.m_GunList[ReinforcementMenu_GunSelect.instance.Index].m_SpdLv, m_SpdParameterImages);
            SetParameterImageHelper((int)ReinforcementMenuController.instance.m_GunList[ReinforcementMenu_GunSelect.instance.Index].m_RanLv, m_RanParameterImages);
            SetParameterImageHelper((int)ReinforcementMenuController.instance.m_GunList[ReinforcementMenu_GunSelect.instance.Index].m_CriLv, m_CriParameterImages);
            SetParameterImageHelper((int)ReinforcementMenuController.instance.m_GunList[ReinforcementMenu_GunSelect.instance.Index].m_CapLv, m_CapParameterImages);
        }
        /// <summary>
        /// Colours the first lv images red and the rest blue. With five images and lv 3, images 0–2
        /// turn red and images 3–4 blue; lv 0 makes them all blue.
        /// </summary>
        private void SetParameterImageHelper(int lv, Image[] parameterImages)
        {
            for (int i = 0; i < parameterImages.Length; i++)
            {
                if (i < lv)
                {
                    parameterImages[i].color = Color.red;
                }
                else
                {
                    parameterImages[i].color = Color.blue;
                }
            }
        }

        /// <summary>
        /// Allocates a fresh five-entry array, takes each parameter's base cost from
        /// ItemInformation and scales it by the controller's m_Multiplier. The int cast truncates
        /// toward zero, so a base of 150 with multiplier 1.25 gives 187.5, stored as 187.
        /// </summary>
        public void SetCost()
        {
            Costs = new int[5];
            Costs[0] = ItemInformation.GetGunReinforcementCost(ReinforcementMenuController.instance.m_GunList[ReinforcementMenu_GunSelect.instance.Index], ItemInformation.GunParameterName.攻撃力);
            Costs[1] = ItemInformation.GetGunReinforcementCost(ReinforcementMenuController.instance.m_GunList[ReinforcementMenu_GunSelect.instance.Index], ItemInformation.GunParameterName.連射速度);
            Costs[2] = ItemInformation.GetGunReinforcementCost(ReinforcementMenuController.instance.m_GunList[ReinforcementMenu_GunSelect.instance.Index], ItemInformation.GunParameterName.射程距離);
            Costs[3] = ItemInformation.GetGunReinforcementCost(ReinforcementMenuController.instance.m_GunList[ReinforcementMenu_GunSelect.instance.Index], ItemInformation.GunParameterName.クリティカル率);
            Costs[4] = ItemInformation.GetGunReinforcementCost(ReinforcementMenuController.instance.m_GunList[ReinforcementMenu_GunSelect.instance.Index], ItemInformation.GunParameterName.最大装弾数);

            for (int i = 0; i < Costs.Length; i++)
            {
                Costs[i] = (int)(Costs[i] * ReinforcementMenuController.instance.m_Multiplier);
            }
        }

        /// <summary>
        /// Writes Costs[i] as text such as "187 Karma"; Costs must already be set and hold at least
        /// as many entries as there are cost texts.
        /// </summary>
        public void SetCostText()
        {
            for (int i = 0; i < m_CostTexts.Length; i++)
            {
                m_CostTexts[i].text = string.Format("{0} Karma", Costs[i]);
            }
        }
    }
}
