/*
 * Each Update copies the current and maximum HP from the game data into the text and into the
 * slider's range and value. It then picks one colour from the HP ratio and applies it to both the
 * text and the image.
 */
using UnityEngine;
using TMPro;
using UnityEngine.UI;

namespace ZaldaLia
{
    /// <summary>
    /// HP表示を制御するクラス
    /// </summary>
    [System.Serializable]
    public class HpGauge
    {
        [Header("HP表示用テキスト")]
        [SerializeField] private TextMeshProUGUI m_Text;

        [Header("HP表示用スライダー")]
        [SerializeField] private Slider m_Slider;

        [Header("HP表示用イメージ")]
        [SerializeField] private Image m_Image;


        public void Update()
        {
            // テキスト表示の更新
            m_Text.text = $"HP:{GManager.instance.m_GameData.m_CurHp}/{GManager.instance.m_GameData.m_CurMaxHp}";
            m_Text.color = GetColor();

            // スライダーの更新
            m_Slider.maxValue = GManager.instance.m_GameData.m_CurMaxHp;
            m_Slider.value = GManager.instance.m_GameData.m_CurHp;

            // イメージカラーを更新
            m_Image.color = GetColor();
        }

        private Color GetColor()
        {
            // A rate above 0.75 is green, above 0.5 yellow and above 0.25 orange; anything else is
            // red. Each bound is exclusive, so a rate of exactly 0.5 gives orange.
            float rate = GManager.instance.m_GameData.m_CurHp / GManager.instance.m_GameData.m_CurMaxHp;

            if (rate > 0.75f)
            {
                return Color.green;
            }
            else if (rate > 0.5f)
            {
                return Color.yellow;
            }
            else if (rate > 0.25f)
            {
                return new Color(1f, 0.5f, 0f);
            }
            else
            {
                return Color.red;
            }
        }
    }
}
