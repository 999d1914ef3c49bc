/*
 * Passes trigger-volume events on to a set of sliding doors. When a collider tagged Player or
 * Enemy enters or leaves this trigger, Execute is called once on each door in m_Doors.
 */
using UnityEngine;

namespace ZaldaLia
{

public class AutoDoorController : MonoBehaviour
{
    [Header("スライドドア")]
    [SerializeField] private SlideDoorController[] m_Doors;

    private void OnTriggerEnter(Collider other)
    {
        if (other.CompareTag("Player") || other.CompareTag("Enemy"))
        {
            for (int i = 0; i < m_Doors.Length; ++i)
            {
                m_Doors[i].Execute();
            }
        }
    }

    /// <summary>
    /// Leaving calls the same Execute as entering. No count of the colliders inside is kept, so two
    /// tagged colliders each cause both calls.
    /// </summary>
    private void OnTriggerExit(Collider other)
    {
        if (other.CompareTag("Player") || other.CompareTag("Enemy"))
        {
            for (int i = 0; i < m_Doors.Length; ++i)
            {
                m_Doors[i].Execute();
            }
        }
    }
}

}
