/*
 * Rotates a list of transforms, each by its own angle about one of its local axes, by multiplying
 * onto the current local rotation. Start applies the whole rotation at once when CheckFlag passes.
 * Execute, after the same check, runs a coroutine that blends every entry from its current to its
 * target rotation over one second of unscaled time, then sets the exact targets. Because each
 * rotation is relative, every run adds the angle again.
 */
using System.Collections;
using UnityEngine;

namespace ZaldaLia
{
    public class FlagEvent_ObjectRotation : FlagEventBase
    {
        #region Class - ObjAndRot

        [System.Serializable]
        public class ObjAndRot
        {
            [Header("回転対象")]
            public Transform m_Target;

            [Header("回転量")]
            public int m_Angle;

            [Header("軸")]
            public Axis m_Axis;

            public enum Axis
            {
                X軸,
                Y軸,
                Z軸,
            }
        }

        #endregion

        #region Head - オブジェクト回転配列

        [Header("オブジェクト回転配列")]
        [SerializeField] private ObjAndRot[] m_Array;

        #endregion

        private void Start()
        {
            if (CheckFlag())
            {
                for (int i = 0; i < m_Array.Length; i++)
                {
                    // X and Y are tested explicitly; any other value, that is Z, falls through to
                    // the last line.
                    if (m_Array[i].m_Axis == ObjAndRot.Axis.X軸)
                    {
                        m_Array[i].m_Target.localRotation *= Quaternion.Euler(m_Array[i].m_Angle, 0, 0);
                        continue;
                    }

                    if (m_Array[i].m_Axis == ObjAndRot.Axis.Y軸)
                    {
                        m_Array[i].m_Target.localRotation *= Quaternion.Euler(0, m_Array[i].m_Angle, 0);
                        continue;
                    }

                    m_Array[i].m_Target.localRotation *= Quaternion.Euler(0, 0, m_Array[i].m_Angle);
                }
            }
        }

        public override void Execute()
        {
            if (CheckFlag())
            {
                StartCoroutine(Event());
            }
        }

        private IEnumerator Event()
        {
            // All start and target rotations are computed before the loop, so every object starts
            // and finishes together.
            var originalRots = new Quaternion[m_Array.Length];
            var targetRots = new Quaternion[m_Array.Length];

            for (int i = 0; i < m_Array.Length; i++)
            {
                originalRots[i] = m_Array[i].m_Target.localRotation;

                if (m_Array[i].m_Axis == ObjAndRot.Axis.X軸)
                {
                    targetRots[i] = m_Array[i].m_Target.localRotation * Quaternion.Euler(m_Array[i].m_Angle, 0, 0);
                    continue;
                }

                if (m_Array[i].m_Axis == ObjAndRot.Axis.Y軸)
                {
                    targetRots[i] = m_Array[i].m_Target.localRotation * Quaternion.Euler(0, m_Array[i].m_Angle, 0);
                    continue;
                }

                targetRots[i] = m_Array[i].m_Target.localRotation * Quaternion.Euler(0, 0, m_Array[i].m_Angle);
            }

            float t = 0f;

            while (t < 1f)
            {
                // t is increased before the first lerp and may pass 1; Quaternion.Lerp clamps it.
                // Unscaled time keeps the turn going when the time scale is 0.
                t += Time.unscaledDeltaTime;

                for (int i = 0; i < targetRots.Length; i++)
                {
                    m_Array[i].m_Target.localRotation = Quaternion.Lerp(originalRots[i], targetRots[i], t);
                }

                yield return null;
            }

            // Sets the exact targets in case the last frame fell short of them.
            for (int i = 0; i < targetRots.Length; i++)
            {
                m_Array[i].m_Target.localRotation = targetRots[i];
            }
        }
    }
}
