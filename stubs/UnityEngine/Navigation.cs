// Stand-in for UnityEngine.AI's navigation (the real engine is not available here): the world is flat and
// walkable everywhere, and an agent walks straight toward its destination at its speed.
namespace UnityEngine.AI
{
    public struct NavMeshHit
    {
        internal Vector3 m_Position;

        public Vector3 position => m_Position;
    }

    public static class NavMesh
    {
        // Every point is on the walkable world, so the nearest one is the point itself.
        public static bool SamplePosition(Vector3 sourcePosition, out NavMeshHit hit, float maxDistance, int areaMask)
        {
            // The area mask is ignored and any non-negative maxDistance succeeds, unlike Unity,
            // which returns false when no NavMesh lies within range.
            hit = new NavMeshHit { m_Position = sourcePosition };
            return maxDistance >= 0f;
        }
    }

    public class NavMeshAgent : Behaviour
    {
        [SerializeField] float m_Speed = 3.5f;
        bool m_HasPath;
        Vector3 m_Destination;

        public float speed { get => m_Speed; set => m_Speed = value; }
        public bool isStopped { get; set; }
        public bool updateRotation { get; set; } = true;
        /// <summary>
        /// Any active, enabled agent counts, unlike Unity, which also needs the agent placed on a
        /// NavMesh.
        /// </summary>
        public bool isOnNavMesh => isActiveAndEnabled;
        public Vector3 destination { get => m_HasPath ? m_Destination : transform.position; set => SetDestination(value); }

        public Vector3 desiredVelocity
        {
            get
            {
                if (!m_HasPath || isStopped) return Vector3.zero;
                return (m_Destination - transform.position).normalized * m_Speed;
            }
        }

        public bool SetDestination(Vector3 target)
        {
            m_Destination = target;
            m_HasPath = true;
            return true;
        }

        public bool Warp(Vector3 newPosition)
        {
            transform.position = newPosition;
            m_HasPath = false;
            return true;
        }

        public void ResetPath() => m_HasPath = false;

        internal override void EngineUpdate()
        {
            if (!m_HasPath || isStopped) return;
            Vector3 position = transform.position;
            Vector3 toTarget = m_Destination - position;
            float distance = toTarget.magnitude;
            float step = m_Speed * Time.deltaTime;
            if (updateRotation && (toTarget.x != 0f || toTarget.z != 0f))
                transform.LookAt(position + new Vector3(toTarget.x, 0f, toTarget.z));
            if (distance <= step)
            {
                transform.position = m_Destination;
                m_HasPath = false;
            }
            else transform.position = position + toTarget * (step / distance);
        }
    }

    public class NavMeshObstacle : Behaviour { }
}
