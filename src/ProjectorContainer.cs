/*
 * Keeps pools of blood and bullet-mark projectors and places one at a hit point on request. Awake
 * publishes the instance statically for callers. Each request takes the first idle controller in
 * its pool, or reuses the first entry when none is idle.
 */
using UnityEngine;

namespace ZaldaLia
{
    public class ProjectorContainer : MonoBehaviour
    {
        public static ProjectorContainer instance;

        public ProjectorController[] m_Bloods;
        public ProjectorController[] m_Bullets;

        void Awake()
        {
            instance = this;
        }

        public void Blood(Vector3 hitPos, Vector3 vecToObject, Transform parent)
        {
            for (int i = 0; i < m_Bloods.Length; i++)
            {
                if (m_Bloods[i].GetAvailability())
                {
                    SetProjector(m_Bloods[i], hitPos, vecToObject, parent);
                    return;
                }
            }

            // With no idle entry the first one is restarted at the new spot, and an empty array
            // makes this index throw.
            SetProjector(m_Bloods[0], hitPos, vecToObject, parent);
        }

        public void Bullet(Vector3 hitPos, Vector3 vecToObject, Transform parent)
        {
            for (int i = 0; i < m_Bullets.Length; i++)
            {
                if (m_Bullets[i].GetAvailability())
                {
                    SetProjector(m_Bullets[i], hitPos, vecToObject, parent);
                    return;
                }
            }

            SetProjector(m_Bullets[0], hitPos, vecToObject, parent);
        }

        /// <summary>
        /// プロジェクター設置
        /// </summary>
        void SetProjector(ProjectorController pc, Vector3 hitPos, Vector3 vecToObject, Transform parent)
        {
            // Backs off by 0.1 of vecToObject so the projector sits in front of the surface: a hit
            // at (0,0,5) with direction (0,0,1) gives (0,0,4.9).
            Vector3 pos = hitPos - (vecToObject * 0.1f);
            pc.Set(pos, vecToObject);
            pc.SetParent(parent);
        }
    }
}
