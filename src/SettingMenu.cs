using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using TMPro;

namespace ZaldaLia
{
    /// <summary>
    /// 設定画面（タイトルとポーズメニューで共有）
    /// Each row is a child of m_SelectTargetsParent named as UiExplainer knows it ("Resolution",
    /// "BGM", ...), so a scene may leave rows out: the pause menu has no "Language" row. A value
    /// row holds three children: 0 lowers the value, 1 raises it, 2 shows it (a Slider for the
    /// brightness, volumes and sensitivities, a text for the rest). The values are written into
    /// the settings at once and saved and applied when the screen is left.
    /// </summary>
    [Serializable]
    public class SettingMenu
    {
        /// <summary>
        /// 設定項目
        /// </summary>
        private enum Item
        {
            言語,
            解像度,
            フルスクリーンモード,
            垂直同期,
            明るさ,
            BGM音量,
            SE音量,
            ムービー音量,
            マウス感度,
            ゲームパッド感度,
            アンビエントオクルージョン,
            ブルーム,
            ボリュームフォグ,
            白い点,
            ガイド表示,
            リセット,
            なし,
        }

        [Header("設定画面")]
        [SerializeField] private GameObject m_Menu;

        [Header("選択対象の親オブジェクト")]
        [SerializeField] private Transform m_SelectTargetsParent;
        private GameObject[] m_SelectTargets;
        private Item[] m_Items;
        private int m_Index;

        [Header("ハイライト")]
        [SerializeField] private HighlightController m_Highlight;

        [Header("解像度の候補(幅,高さ)")]
        [SerializeField] private Vector2[] m_Resolutions = { new Vector2(1280f, 720f), new Vector2(1600f, 900f), new Vector2(1920f, 1080f), new Vector2(2560f, 1440f), new Vector2(3840f, 2160f) };

        /// <summary>
        /// One press moves a slider by its range divided by this, e.g. 0.05 for a 0..1 volume.
        /// </summary>
        [Header("スライダーの段階数")]
        [SerializeField] private int m_SliderSteps = 20;

        /// <summary>
        /// フルスクリーンモードの候補（切替順）
        /// </summary>
        private static readonly FullScreenMode[] m_FullScreenModes = { FullScreenMode.FullScreenWindow, FullScreenMode.ExclusiveFullScreen, FullScreenMode.Windowed };

        /// <summary>
        /// Rebuilt in OnEnable with one column and a row per setting, so the cursor starts at the
        /// top each time the owning menu opens.
        /// </summary>
        private UiGamePadController m_Gamepad = new UiGamePadController(1, 1);

        public void Awake()
        {
            // The rows do not change, so they are read once.
            m_SelectTargets = UiHelper_GetArrayFromParent.GetGameObjectArray(m_SelectTargetsParent);
            m_Items = new Item[m_SelectTargets.Length];
            for (int i = 0; i < m_SelectTargets.Length; i++)
            {
                m_Items[i] = GetItem(m_SelectTargets[i].name);
            }
        }

        public void OnEnable()
        {
            m_Index = 0;
            m_Gamepad = new UiGamePadController(m_SelectTargets.Length, 1);
        }

        public void OnDisable()
        {
            // The owner closing while the settings are open hides them at once.
            if (m_Menu.activeSelf)
            {
                Close();
            }
        }

        public void Update(Action onBack)
        {
            // [マウス＆キーボード操作]
            MouseEvent();

            if (TargetChangeObserver.CheckForMK(m_SelectTargets, out bool targetChanged, out int newIndex, out bool outOfSelectTargets))
            {
                if (targetChanged)
                {
                    m_Highlight.Move(m_SelectTargets[newIndex].transform.position);
                    UiExplainer.instance.Display(m_SelectTargets[newIndex]);
                    SoundManager.instance.PlaySE(SE.選択);
                }
                if (outOfSelectTargets)
                {
                    m_Highlight.Erase();
                    UiExplainer.instance.Erase();
                }
            }

            // [ゲームパッド操作]
            // Up and down pick the row, left and right change its value.
            if (m_Gamepad.UiEvent(Decide, out newIndex, out bool decision))
            {
                m_Index = newIndex;
            }

            // The decision may have left this screen (language select).
            if (decision) return;

            UiGamePadController.UiEventLeftAndRight(() => Change(m_Index, -1), () => Change(m_Index, 1));

            if (TargetChangeObserver.CheckForGamepad(m_Index, out targetChanged))
            {
                if (targetChanged)
                {
                    m_Highlight.Move(m_SelectTargets[m_Index].transform.position);
                    UiExplainer.instance.Display(m_SelectTargets[m_Index]);
                    SoundManager.instance.PlaySE(SE.選択);
                }
            }

            // [共通制御]
            if (InputManager.instance.m_InputAction.UI.CANCEL.WasPressedThisFrame())
            {
                Close();

                // 保存して適用する
                DataManager.Save(DataManager.Data.設定データ);
                Apply();

                SoundManager.instance.PlaySE(SE.キャンセル);
                onBack();
            }
        }

        /// <summary>
        /// 開く
        /// </summary>
        public IEnumerator Open(Action onOpened)
        {
            // One frame passes before input is accepted, so the press that opened this screen is
            // not reused.
            yield return null;

            for (int i = 0; i < m_SelectTargets.Length; i++)
            {
                Display(i);
            }

            TargetChangeObserver.Initialize(m_Index);
            m_Highlight.Move(m_SelectTargets[m_Index].transform.position);
            UiExplainer.instance.Display(m_SelectTargets[m_Index]);
            OperationGuideManager.instance.Display(OperationGuide.設定画面);
            m_Menu.SetActive(true);

            onOpened();
        }

        private void Close()
        {
            m_Menu.SetActive(false);
            m_Highlight.Erase();
            UiExplainer.instance.Erase();
        }

        /// <summary>
        /// 各マネージャーに設定を適用する
        /// </summary>
        private void Apply()
        {
            SettingData setting = GManager.instance.m_SettingData;

            ScreenManager.instance.Apply();
            PostProcessManager.instance.Apply();
            SoundManager.instance.SetBgmVolume(setting.m_BgmVolume);
            SoundManager.instance.SetSeVolume(setting.m_SeVolume);

            // Movies, fog and the white dot exist only in some scenes.
            if (MovieManager.instance != null)
            {
                MovieManager.instance.SetVolume(setting.m_MovieVolume);
            }
            if (VolumeFogController.instance != null)
            {
                VolumeFogController.instance.Apply();
            }
            if (WhiteDotManager.instance != null)
            {
                WhiteDotManager.instance.Apply();
            }
        }

        /// <summary>
        /// マウス操作: a click on a row's first or second child lowers or raises its value, a click
        /// elsewhere on the row picks it.
        /// </summary>
        private void MouseEvent()
        {
            if (InputManager.instance.m_CurInputMode == InputManager.InputMode.ゲームパッド)
                return;

            if (!InputManager.instance.m_InputAction.UI.DECISION_MOUSE.WasPressedThisFrame())
                return;

            List<RaycastResult> results = UiMouseAndKeyboardController.GetResultList();
            if (UiMouseAndKeyboardController.GetChildNumbers(results, m_SelectTargetsParent, out int row, out int content))
            {
                if (content == 0)
                {
                    Change(row, -1);
                }
                else if (content == 1)
                {
                    Change(row, 1);
                }
            }
            else if (UiMouseAndKeyboardController.GetChildNumber(results, m_SelectTargetsParent, out row))
            {
                Decide(row);
            }
        }

        /// <summary>
        /// 決定: language and reset act, a slider does nothing, any other value moves to the next.
        /// </summary>
        private void Decide(int row)
        {
            switch (m_Items[row])
            {
                // 言語選択画面へ（タイトルのみ）
                case Item.言語:
                    SoundManager.instance.PlaySE(SE.決定);
                    Close();
                    TitleMenuController_ForTrial.instance.StartCoroutine(TitleMenu_LanguageSelectMenu.instance.Open());
                    break;

                // 初期値に戻す（言語と初期化済みは残す）
                case Item.リセット:
                    SettingData setting = new SettingData();
                    setting.m_Initialized = GManager.instance.m_SettingData.m_Initialized;
                    setting.m_Language = GManager.instance.m_SettingData.m_Language;
                    GManager.instance.m_SettingData = setting;
                    for (int i = 0; i < m_SelectTargets.Length; i++)
                    {
                        Display(i);
                    }
                    SoundManager.instance.PlaySE(SE.決定);
                    break;

                case Item.明るさ:
                case Item.BGM音量:
                case Item.SE音量:
                case Item.ムービー音量:
                case Item.マウス感度:
                case Item.ゲームパッド感度:
                case Item.なし:
                    break;

                default:
                    Change(row, 1);
                    break;
            }
        }

        /// <summary>
        /// 値を変更する（dir = -1 で下げる、1 で上げる）
        /// </summary>
        private void Change(int row, int dir)
        {
            SettingData setting = GManager.instance.m_SettingData;

            switch (m_Items[row])
            {
                case Item.解像度:
                    // A resolution not in the list counts as the first one.
                    int cur = Math.Max(0, Array.IndexOf(m_Resolutions, setting.m_Resolution));
                    setting.m_Resolution = m_Resolutions[(cur + dir + m_Resolutions.Length) % m_Resolutions.Length];
                    break;

                case Item.フルスクリーンモード:
                    int mode = Math.Max(0, Array.IndexOf(m_FullScreenModes, setting.m_FullScreenMode));
                    setting.m_FullScreenMode = m_FullScreenModes[(mode + dir + m_FullScreenModes.Length) % m_FullScreenModes.Length];
                    break;

                case Item.垂直同期: setting.m_Vsync = !setting.m_Vsync; break;
                case Item.アンビエントオクルージョン: setting.m_AmbientOcclusion = !setting.m_AmbientOcclusion; break;
                case Item.ブルーム: setting.m_Bloom = !setting.m_Bloom; break;
                case Item.ボリュームフォグ: setting.m_VolumeFog = !setting.m_VolumeFog; break;
                case Item.白い点: setting.m_WhiteDot = !setting.m_WhiteDot; break;
                case Item.ガイド表示: setting.m_Guide = !setting.m_Guide; break;

                case Item.明るさ:
                case Item.BGM音量:
                case Item.SE音量:
                case Item.ムービー音量:
                case Item.マウス感度:
                case Item.ゲームパッド感度:
                    // The slider's range bounds the value; it moves in whole steps from its
                    // minimum.
                    Slider slider = GetSlider(row);
                    float step = (slider.maxValue - slider.minValue) / m_SliderSteps;
                    slider.value = slider.minValue + (Mathf.RoundToInt((slider.value - slider.minValue) / step) + dir) * step;
                    SetSliderValue(m_Items[row], slider.value);
                    break;

                default:
                    return;
            }

            Display(row);
            SoundManager.instance.PlaySE(SE.選択);
        }

        /// <summary>
        /// 行の値を表示する
        /// </summary>
        private void Display(int row)
        {
            SettingData setting = GManager.instance.m_SettingData;

            switch (m_Items[row])
            {
                case Item.解像度: GetText(row).text = string.Format("{0} x {1}", (int)setting.m_Resolution.x, (int)setting.m_Resolution.y); break;
                case Item.フルスクリーンモード: GetText(row).text = setting.m_FullScreenMode.ToString(); break;
                case Item.垂直同期: GetText(row).text = GetOnOffStr(setting.m_Vsync); break;
                case Item.アンビエントオクルージョン: GetText(row).text = GetOnOffStr(setting.m_AmbientOcclusion); break;
                case Item.ブルーム: GetText(row).text = GetOnOffStr(setting.m_Bloom); break;
                case Item.ボリュームフォグ: GetText(row).text = GetOnOffStr(setting.m_VolumeFog); break;
                case Item.白い点: GetText(row).text = GetOnOffStr(setting.m_WhiteDot); break;
                case Item.ガイド表示: GetText(row).text = GetOnOffStr(setting.m_Guide); break;

                case Item.明るさ: GetSlider(row).value = setting.m_Brightness; break;
                case Item.BGM音量: GetSlider(row).value = setting.m_BgmVolume; break;
                case Item.SE音量: GetSlider(row).value = setting.m_SeVolume; break;
                case Item.ムービー音量: GetSlider(row).value = setting.m_MovieVolume; break;
                case Item.マウス感度: GetSlider(row).value = setting.m_MouseSensitivity; break;
                case Item.ゲームパッド感度: GetSlider(row).value = setting.m_GamepadSensitivity; break;

                default:
                    break;
            }
        }

        private void SetSliderValue(Item item, float value)
        {
            SettingData setting = GManager.instance.m_SettingData;

            switch (item)
            {
                case Item.明るさ: setting.m_Brightness = value; break;
                case Item.BGM音量: setting.m_BgmVolume = value; break;
                case Item.SE音量: setting.m_SeVolume = value; break;
                case Item.ムービー音量: setting.m_MovieVolume = value; break;
                case Item.マウス感度: setting.m_MouseSensitivity = value; break;
                case Item.ゲームパッド感度: setting.m_GamepadSensitivity = value; break;
            }
        }

        private Slider GetSlider(int row) => m_SelectTargets[row].transform.GetChild(2).GetComponent<Slider>();

        private TextMeshProUGUI GetText(int row) => m_SelectTargets[row].transform.GetChild(2).GetComponent<TextMeshProUGUI>();

        private static string GetOnOffStr(bool on) => on ? "ON" : "OFF";

        /// <summary>
        /// 行のオブジェクト名から設定項目へ（UiExplainer と同じ名前）
        /// </summary>
        private static Item GetItem(string rowName)
        {
            switch (rowName)
            {
                case "Language": return Item.言語;
                case "Resolution": return Item.解像度;
                case "FullScreen": return Item.フルスクリーンモード;
                case "Vsync": return Item.垂直同期;
                case "Brightness": return Item.明るさ;
                case "BGM": return Item.BGM音量;
                case "SE": return Item.SE音量;
                case "MovieVolume": return Item.ムービー音量;
                case "Sensitivity(Mouse)": return Item.マウス感度;
                case "Sensitivity(Gamepad)": return Item.ゲームパッド感度;
                case "AmbientOcclusion": return Item.アンビエントオクルージョン;
                case "Bloom": return Item.ブルーム;
                case "VolumeFog": return Item.ボリュームフォグ;
                case "WhiteDot": return Item.白い点;
                case "GuideDisplay": return Item.ガイド表示;
                case "Reset": return Item.リセット;
                default: return Item.なし;
            }
        }
    }
}
