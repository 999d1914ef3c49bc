/*
 * Manages the player's flashlight. Init shows the light object only once the game flag for
 * obtaining the flashlight is set. Switch toggles the Light component on each press of the
 * flashlight input. Switch does nothing while the light object is hidden.
 */
using UnityEngine;

namespace ZaldaLia
{
    // プレイヤーが持つ懐中電灯の処理をする
    [System.Serializable]
    public class PlayerFlashLight
    {
        /////////////////////////
        // シリアライズ変数     //
        /////////////////////////

        [Header("ライト")]
        [SerializeField] Light m_Light = default;

        /////////////////////////
        // シリアライズ変数（ここまで）  //
        /////////////////////////

        // 初期化
        public void Init()
        {
            // フラグが立っていない場合
            if (!BitCalculator.FlagCheck(Flag.駅事務室にて懐中電灯を入手した))
            {
                // Until the flag is set, the light object is hidden, and Switch then ignores
                // input.
                m_Light.gameObject.SetActive(false);
                return;
            }
            m_Light.gameObject.SetActive(true);
        }

        // ON/OFF
        public void Switch()
        {
            // 懐中電灯スイッチが押されたら
            if (InputManager.instance.m_InputAction.Game.FlashLight.WasPressedThisFrame())
            {
                // 非表示なら
                if (!m_Light.gameObject.activeSelf)
                {
                    // Presses are ignored while the object is inactive, so the light cannot be
                    // turned on before Init shows it.
                    return;
                }

                // 点灯していない場合は
                if (!m_Light.enabled)
                {
                    m_Light.enabled = true;
                }
                // 点灯している場合は
                else
                {
                    m_Light.enabled = false;
                }
            }
        }
    }
}
