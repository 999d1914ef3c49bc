/*
 * A rotary dial puzzle. While a rotate input is held, the dial turns about its local Z axis and a
 * clip plays, restarting whenever the source falls silent. When the input is released, the angle
 * is tested against a list of accepted angles. A match sets the fixed flag and runs the linked
 * event, and Execute returns true to leave the gimmick; cancel also returns true but sets nothing.
 * Start puts the dial at the identity rotation when the flag is already set.
 */
using UnityEngine;

namespace ZaldaLia
{
    public class Dial3 : Gimmick
    {
        #region Flag

        private readonly Flag m_Flag = Flag.弁護士会館6F備品保管室のギミックボックスを解錠した;

        #endregion

        #region Head - Event

        [Header("イベント")]
        [SerializeField] private FlagEventBase m_Event;

        #endregion

        #region Head - Dial

        [Header("ダイヤル")]
        [SerializeField] private Transform m_Dial;

        /// <summary>
        /// Degrees per second of unscaled time, so the dial still turns while the time scale is
        /// zero; holding for 3 s turns it 30 degrees.
        /// </summary>
        private const float m_Speed = 10f;

        /// <summary>
        /// Accepted Z angles in degrees. A reading strictly within 10 degrees of any entry counts
        /// as solved, so either of two opposite poses passes.
        /// </summary>
        private int[] m_CorrectAngles = new int[] { 0, 180, };

        #endregion

        #region Head - AudioSource

        [Header("オーディオソース(予めクリップにアタッチ)")]
        [SerializeField] private AudioSource m_AudioSource;

        #endregion

        private void Start()
        {
            if (BitCalculator.FlagCheck(m_Flag))
            {
                // Identity has Z = 0, which matches the first accepted angle.
                m_Dial.localRotation = Quaternion.identity;
            }
        }

        /// <summary>
        /// ギミックを実行する
        /// </summary>
        /// <returns>ギミックの完了の有無(抜けるかどうか)</returns>
        public override bool Execute()
        {
            // ====================
            //  ダイヤル左回転
            // ====================
            if (InputManager.instance.m_InputAction.Dial.LeftRotation.IsPressed())
            {
                // The left and right branches differ only in sign. Left is tested first, so
                // holding both turns the dial left.
                m_Dial.localRotation *= Quaternion.Euler(0, 0, -Time.unscaledDeltaTime * m_Speed);

                // The clip is restarted only after it has finished, so holding the input does not
                // stack a copy every frame.
                if (m_AudioSource.isPlaying) return false;
                m_AudioSource.PlayOneShot(m_AudioSource.clip);

                return false;
            }

            // ====================
            //  ダイヤル右回転
            // ====================
            if (InputManager.instance.m_InputAction.Dial.RightRotation.IsPressed())
            {
                m_Dial.localRotation *= Quaternion.Euler(0, 0, Time.unscaledDeltaTime * m_Speed);

                if (m_AudioSource.isPlaying) return false;
                m_AudioSource.PlayOneShot(m_AudioSource.clip);

                return false;
            }

            // ====================
            //  離した時に判定
            // ====================
            if (InputManager.instance.m_InputAction.Dial.LeftRotation.WasReleasedThisFrame() ||
                InputManager.instance.m_InputAction.Dial.RightRotation.WasReleasedThisFrame())
            {
                // Releasing cuts the sound before the angle test.
                if (m_AudioSource.isPlaying) m_AudioSource.Stop();

                // This returns true only on a match, which ends the gimmick; a miss keeps it
                // running so the player can try again.
                return Check();
            }

            // ====================
            //  キャンセル
            // ====================
            if (InputManager.instance.m_InputAction.Dial.Cancel.WasPressedThisFrame())
            {
                // Cancel exits without touching the flag or the event.
                return true;
            }

            return false;
        }

        /// <summary>
        /// ダイヤルが正しいか判定する
        /// </summary>
        /// <returns>ギミックの完了の有無(抜けるかどうか)</returns>
        private bool Check()
        {
            for (int i = 0; i < m_CorrectAngles.Length; i++)
            {
                // eulerAngles.z is reported in the range 0 to 360, so the difference is wrapped: 355
                // is 5 below the 0 entry.
                float diff = Mathf.Repeat(m_Dial.localRotation.eulerAngles.z - m_CorrectAngles[i] + 180, 360) - 180;
                // Both bounds are strict, so a difference of exactly 10 fails. Example: z = 172
                // against the 180 entry gives Repeat(172, 360) - 180 = -8, which passes.
                if (-10 < diff)
                {
                    if (diff < 10)
                    {
                        // The flag is set before the event runs. The method returns on the first
                        // match, so the event fires once per successful check.
                        BitCalculator.FlagChange(m_Flag);
                        m_Event.Execute();

                        return true;
                    }
                }
            }

            return false;
        }
    }
}
