// Stand-in for UnityEngine's Animator and parent constraints (the real engine is not available here): keeps
// parameters and the current state, whose normalized time runs from 0 to 1 over one second of scaled time.
using System;
using System.Collections.Generic;
using System.Text;

namespace UnityEngine
{
    public struct AnimatorStateInfo
    {
        internal int m_ShortNameHash;
        internal float m_NormalizedTime;

        public int shortNameHash => m_ShortNameHash;
        public float normalizedTime => m_NormalizedTime;
    }

    // Each state stands for a one-second clip. A state with an exit transition (the controller asset's, set
    // by the scene) moves on to its next state when its clip ends; any other state plays until it is told
    // to change, and its normalized time keeps counting past 1. Play and CrossFade start the state from its
    // beginning at once; a cross-fade leaves IsInTransition true for its duration.
    public class Animator : Behaviour
    {
        readonly Dictionary<int, float> m_Floats = new Dictionary<int, float>();
        readonly Dictionary<int, bool> m_Bools = new Dictionary<int, bool>();
        int m_State;
        float m_Time;
        float m_FadeLeft;
        Vector3? m_LastPosition;
        Vector3 m_Velocity;

        // The controller's exit transitions by state name, "From>To".
        [SerializeField] string[] m_ExitTransitions = new string[0];

        public float speed { get; set; } = 1f;
        // The stand-in has no root motion: the velocity is how fast the object moved over the last frame.
        public Vector3 velocity => m_Velocity;

        // CRC-32 of the name's UTF-8 bytes: stable across runs, as Unity's hash is.
        public static int StringToHash(string name)
        {
            uint crc = 0xFFFFFFFFu;
            foreach (byte b in Encoding.UTF8.GetBytes(name))
            {
                crc ^= b;
                for (int k = 0; k < 8; k++) crc = (crc & 1) != 0 ? (crc >> 1) ^ 0xEDB88320u : crc >> 1;
            }
            return (int)~crc;
        }

        public void Play(int stateNameHash) => CrossFade(stateNameHash, 0f);

        // A name may carry its layer ("Base Layer.Open"); the state's short name is the last part.
        public void Play(string stateName) => Play(StringToHash(stateName.Substring(stateName.LastIndexOf('.') + 1)));

        public void CrossFade(int stateHashName, float normalizedTransitionDuration) => CrossFade(stateHashName, normalizedTransitionDuration, -1);

        public void CrossFade(int stateHashName, float normalizedTransitionDuration, int layer)
        {
            m_State = stateHashName;
            m_Time = 0f;
            m_FadeLeft = normalizedTransitionDuration;
        }

        public bool IsInTransition(int layerIndex) => m_FadeLeft > 0f;

        public AnimatorStateInfo GetCurrentAnimatorStateInfo(int layerIndex) =>
            new AnimatorStateInfo { m_ShortNameHash = m_State, m_NormalizedTime = m_Time };

        public void SetBool(string name, bool value) => m_Bools[StringToHash(name)] = value;
        public bool GetBool(string name) => m_Bools.TryGetValue(StringToHash(name), out bool value) && value;
        public void SetTrigger(int id) => m_Bools[id] = true;
        public void SetFloat(int id, float value) => m_Floats[id] = value;
        public void SetFloat(string name, float value) => m_Floats[StringToHash(name)] = value;
        public float GetFloat(string name) => m_Floats.TryGetValue(StringToHash(name), out float value) ? value : 0f;

        // Moves the parameter toward value, closing the gap at a rate set by dampTime.
        public void SetFloat(string name, float value, float dampTime, float deltaTime)
        {
            float current = GetFloat(name);
            float step = dampTime > 0f ? Math.Min(1f, deltaTime / dampTime) : 1f;
            SetFloat(name, current + (value - current) * step);
        }

        internal override void EngineUpdate()
        {
            float step = Time.deltaTime * speed;
            m_Time += step;
            m_FadeLeft -= step;
            Vector3 position = transform.position;
            m_Velocity = m_LastPosition.HasValue && Time.deltaTime > 0f ? (position - m_LastPosition.Value) / Time.deltaTime : Vector3.zero;
            m_LastPosition = position;
            if (m_Time < 1f) return;
            foreach (string transition in m_ExitTransitions)
            {
                int arrow = transition.IndexOf('>');
                if (StringToHash(transition.Substring(0, arrow)) != m_State) continue;
                Play(StringToHash(transition.Substring(arrow + 1)));
                return;
            }
        }
    }
}

namespace UnityEngine.Animations
{
    [Serializable]
    public struct ConstraintSource
    {
        [SerializeField] float m_Weight;

        public float weight { get => m_Weight; set => m_Weight = value; }
    }

    public class ParentConstraint : Behaviour
    {
        [SerializeField] List<ConstraintSource> m_Sources = new List<ConstraintSource>();

        public void GetSources(List<ConstraintSource> sources)
        {
            sources.Clear();
            sources.AddRange(m_Sources);
        }

        public void SetSources(List<ConstraintSource> sources) => m_Sources = new List<ConstraintSource>(sources);
    }
}
