/*
 * Runs a single dial that counts as solved when released within 10 degrees of zero yaw. Each
 * Execute call turns the dial about its local Y axis while a rotate input is held. On release it
 * stops the turning sound and tests the yaw; success sets m_Flag and returns true, and cancel also
 * returns true. Start resets the dial to identity when the flag is already on.
 */
using UnityEngine;

namespace ZaldaLia
{
    public class Dial2 : Gimmick
    {
        /// <summary>
        /// Degrees per second of unscaled time.
        /// </summary>
        private const float m_Speed=50;
        [Header("フラグ")]
        public Flag m_Flag;
        private const int m_Tolerance=10;//誤差
        [Header("ダイヤル")]
        [SerializeField]private Transform m_Dial;
        [Header("オーディオソース(クリップには予めダイヤル音をアタッチしておくこと)")]
        [SerializeField]private AudioSource m_AudioSource;//回転音用
        private void Start()
        {
            if(BitCalculator.FlagCheck(m_Flag))//フラグオンなら
            {
                m_Dial.rotation=Quaternion.identity;
            }
        }
        public override bool Execute()
        {
            Rotate();
            if(Check())
            {
                BitCalculator.FlagChange(m_Flag);
                return true;
            }
            if(Exit())
            {
                return true;
            }
            return false;
        }
        private void Rotate()
        {
            // Left wins when both inputs are held, so only one direction moves per frame.
            if(InputManager.instance.m_InputAction.Dial.LeftRotation.IsPressed())
            {
                m_Dial.rotation*=Quaternion.Euler(0,-Time.unscaledDeltaTime*m_Speed,0);
                if(!m_AudioSource.isPlaying)
                {
                    m_AudioSource.PlayOneShot(m_AudioSource.clip);//回転音を鳴らす
                }
            }
            else if(InputManager.instance.m_InputAction.Dial.RightRotation.IsPressed())
            {
                m_Dial.rotation*=Quaternion.Euler(0,Time.unscaledDeltaTime*m_Speed,0);
                if(!m_AudioSource.isPlaying)
                {
                    m_AudioSource.PlayOneShot(m_AudioSource.clip);//回転音を鳴らす
                }
            }
        }
        private bool Check()
        {
            // The angle is tested only on the frame an input is released, never while the dial is
            // turning.
            if(InputManager.instance.m_InputAction.Dial.LeftRotation.WasReleasedThisFrame()||InputManager.instance.m_InputAction.Dial.RightRotation.WasReleasedThisFrame())//回し終わったなら
            {
                if(m_AudioSource.isPlaying)//回転音が鳴っているなら
                {
                    m_AudioSource.Stop();//回転音を止める
                }
                // eulerAngles.y lies between 0 and 360, so zero can be reached from either side: 5
                // and 355 pass, while 10 and 350 do not.
                if(m_Dial.rotation.eulerAngles.y<m_Tolerance||m_Dial.rotation.eulerAngles.y>360-m_Tolerance)//誤差の範囲内である
                {
                    return true;
                }
            }
            return false;
        }
        private bool Exit()
        {
            if(InputManager.instance.m_InputAction.Dial.Cancel.WasPressedThisFrame())
            {
                return true;
            }
            return false;
        }
    }
}
