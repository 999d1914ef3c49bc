// Stand-in for UnityEngine's audio types (the real engine is not available here): silent sources that report
// playing for the length of their clip, a listener, and a mixer that keeps its snapshot weights.
using System;

namespace UnityEngine
{
    public class AudioClip : Object
    {
        [SerializeField] float m_Length = 1f;

        public float length => m_Length;
    }

    // Nothing is heard. Play and PlayOneShot make isPlaying true until the clip's length has passed (at the
    // source's pitch, in unscaled time), or for as long as Stop is not called when the source loops.
    public class AudioSource : Behaviour
    {
        [SerializeField] AudioClip m_Clip;
        [SerializeField] bool m_Loop;
        [SerializeField] float m_Pitch = 1f;
        [SerializeField] float m_Volume = 1f;
        bool m_Playing;
        float m_Time;
        float m_OneShotLeft;

        public AudioClip clip { get => m_Clip; set => m_Clip = value; }
        public bool loop { get => m_Loop; set => m_Loop = value; }
        public float pitch { get => m_Pitch; set => m_Pitch = value; }
        public float volume { get => m_Volume; set => m_Volume = Math.Clamp(value, 0f, 1f); }
        public bool isPlaying => isActiveAndEnabled && (m_Playing || m_OneShotLeft > 0f);

        public void Play()
        {
            if (!isActiveAndEnabled || m_Clip == null) return;
            m_Playing = true;
            m_Time = 0f;
        }

        public void PlayOneShot(AudioClip clip)
        {
            if (!isActiveAndEnabled || clip == null) return;
            m_OneShotLeft = Math.Max(m_OneShotLeft, clip.length);
        }

        public void Stop()
        {
            m_Playing = false;
            m_OneShotLeft = 0f;
        }

        internal override void EngineUpdate()
        {
            float step = Time.unscaledDeltaTime * Math.Abs(m_Pitch);
            m_OneShotLeft -= step;
            if (!m_Playing || m_Loop) return;
            m_Time += step;
            if (m_Clip == null || m_Time >= m_Clip.length) m_Playing = false;
        }
    }

    public class AudioListener : Behaviour { }
}

namespace UnityEngine.Audio
{
    public class AudioMixerSnapshot : Object { }

    public class AudioMixer : Object
    {
        internal AudioMixerSnapshot[] m_Snapshots = new AudioMixerSnapshot[0];
        internal float[] m_Weights = new float[0];

        // The weights take effect at once; the placeholder mixer has nothing to blend over time.
        public void TransitionToSnapshots(AudioMixerSnapshot[] snapshots, float[] weights, float timeToReach)
        {
            m_Snapshots = (AudioMixerSnapshot[])snapshots.Clone();
            m_Weights = (float[])weights.Clone();
        }
    }
}
