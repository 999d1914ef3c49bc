using UnityEngine;

namespace ZaldaLia
{
    /// <summary>
    /// スカイボックスを制御するクラス
    /// Turns the sky a little every frame and moves its tint toward the colour last asked for.
    /// </summary>
    public class SkyboxController : MonoBehaviour
    {
        public static SkyboxController instance;

        [Header("スカイボックスのマテリアル")]
        [SerializeField] private Material m_Skybox;

        [Header("回転速度(度/秒)")]
        [SerializeField] private float m_Speed = 1f;

        [Header("回転方向を反転させるか?")]
        [SerializeField] private bool m_Reverse;

        // 現在の回転角度
        private float m_Rotation;

        // 色彩変化(開始色、目標色、進行度、速度)
        private Color m_OriginColor;
        private Color m_TargetColor;
        private float m_TintProgress = 1f;
        private float m_TintSpeed;

        private void Awake()
        {
            // The sky belongs to the scene, so the controller of the latest scene is the one
            // callers reach; the flag events call it from their Start.
            instance = this;

            m_Rotation = m_Skybox.GetFloat("_Rotation");
        }

        private void Update()
        {
            // 回転
            float direction = m_Reverse ? -1f : 1f;
            m_Rotation = Mathf.Repeat(m_Rotation + direction * m_Speed * Time.deltaTime, 360f);
            m_Skybox.SetFloat("_Rotation", m_Rotation);

            // 色彩変化(速度1で1秒)
            if (m_TintProgress < 1f)
            {
                m_TintProgress += Time.deltaTime * m_TintSpeed;
                m_Skybox.SetColor("_Tint", Color.Lerp(m_OriginColor, m_TargetColor, m_TintProgress));
            }
        }

        /// <summary>
        /// 回転方向を反転させるか
        /// </summary>
        public void Reverse(bool b)
        {
            m_Reverse = b;
        }

        /// <summary>
        /// 回転速度を変更
        /// </summary>
        public void ChangeSpeed(float speed)
        {
            m_Speed = speed;
        }

        /// <summary>
        /// 色彩を徐々に変更(現在の色から)
        /// </summary>
        public void ChangeTintColor(Color target, float speed)
        {
            m_OriginColor = m_Skybox.GetColor("_Tint");
            m_TargetColor = target;
            m_TintSpeed = speed;
            m_TintProgress = 0f;
        }

        /// <summary>
        /// 色彩を即時変更(進行中の変化は止める)
        /// </summary>
        public void ChangeTintColorImmediately(Color color)
        {
            m_TintProgress = 1f;
            m_Skybox.SetColor("_Tint", color);
        }
    }
}
