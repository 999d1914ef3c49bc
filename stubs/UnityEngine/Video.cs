// Stand-in for UnityEngine.Video (the real engine is not available here): a placeholder clip that plays
// silently, frame by frame in game time, and ends on its last frame.
using System;

namespace UnityEngine.Video
{
    public class VideoClip : Object
    {
        [SerializeField] ulong m_FrameCount = 60;
        [SerializeField] double m_FrameRate = 30;

        public ulong frameCount => m_FrameCount;
        public double frameRate => m_FrameRate;
    }

    // frame is -1 until the player has prepared (the first update after Play), then counts up with clockTime
    // and stops at frameCount - 1, where playback ends.
    public class VideoPlayer : Behaviour
    {
        [SerializeField] VideoClip m_Clip;
        internal float[] m_DirectAudioVolumes = { 1f };
        bool m_Playing;
        long m_Frame = -1;
        double m_Time;

        public VideoClip clip { get => m_Clip; set { m_Clip = value; Stop(); } }
        public long frame => m_Frame;
        public double clockTime => m_Time;
        public bool isPlaying => m_Playing;

        public void Play()
        {
            if (m_Clip == null) return;
            if (m_Frame >= LastFrame) Stop();
            m_Playing = true;
        }

        public void Pause() => m_Playing = false;

        public void Stop()
        {
            m_Playing = false;
            m_Frame = -1;
            m_Time = 0;
        }

        public void SetDirectAudioVolume(ushort trackIndex, float volume)
        {
            if (trackIndex >= m_DirectAudioVolumes.Length) Array.Resize(ref m_DirectAudioVolumes, trackIndex + 1);
            m_DirectAudioVolumes[trackIndex] = Math.Clamp(volume, 0f, 1f);
        }

        long LastFrame => m_Clip == null ? 0 : (long)m_Clip.frameCount - 1;

        internal override void EngineUpdate()
        {
            if (!m_Playing || m_Clip == null) return;
            if (m_Frame < 0) { m_Frame = 0; return; }
            m_Time += Time.deltaTime;
            m_Frame = Math.Min((long)(m_Time * m_Clip.frameRate), LastFrame);
            if (m_Frame >= LastFrame) m_Playing = false;
        }
    }
}
