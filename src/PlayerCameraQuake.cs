/*
 * Shakes the camera every frame while enabled by jittering its local x and y around the position
 * recorded in Start. Switch turns the shake on and off.
 */
using UnityEngine;

namespace ZaldaLia
{
    // プレイヤーの画面の揺れを表現
    public class PlayerCameraQuake : MonoBehaviour
    {
        public static PlayerCameraQuake instance;

        // 元の座標
        Vector3 m_OriginalPos;

        // x軸の揺れ幅
        const float m_SizeX = 0.1f;
        // y軸の揺れ幅
        const float m_SizeY = 0.2f;

        void Awake()
        {
            instance = this;
        }

        void Start()
        {
            // 元の座標を記録
            m_OriginalPos = transform.localPosition;
        }

        /// <summary>
        /// Each frame picks new random offsets within ±0.1 in x and ±0.2 in y around the recorded
        /// position. Disabling the component leaves the last offset in place.
        /// </summary>
        void Update()
        {
            // x軸方向の揺れ
            var quakeX = Random.Range(-1f, 1f) * m_SizeX;

            // y軸方向の揺れ
            var quakeY = Random.Range(-1f, 1f) * m_SizeY;

            // 座標に代入
            transform.localPosition = new Vector3(m_OriginalPos.x + quakeX, m_OriginalPos.y + quakeY, transform.localPosition.z);
        }

        // ON/OFF
        public void Switch(bool b) => enabled = b;
    }
}
