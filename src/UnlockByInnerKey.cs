/*
 * Animates an inner key turning open, then runs the flag change, the unlock and any extra events.
 * At Start the key is snapped to its open rotation if the unlock flag already holds; otherwise the
 * Unlock coroutine turns it by m_OpenRot over about one second.
 */
using UnityEngine;
using System.Collections;

namespace ZaldaLia
{
    public class UnlockByInnerKey : MonoBehaviour
    {
        private bool m_OnEvent = false;

        [Header("施錠")]
        [SerializeField] private FurnitureLocked m_Locked = default;
        [Header("フラグ変更")]
        [SerializeField] private FlagChange m_Change = default;
        [Header("開錠")]
        [SerializeField] private FlagEvent_Unlock m_Unlock = default;
        [Header("内鍵")]
        [SerializeField] private Transform m_InnerKey = default;
        [Header("追加イベント")]
        [SerializeField] private FlagEventBase[] m_Events = default;

        [Header("開錠時回転")]
        public Quaternion m_OpenRot;

        private void Start()
        {
            if (m_Unlock.CheckFlag())
            {
                m_InnerKey.transform.rotation = m_OpenRot * m_InnerKey.transform.rotation;
            }
        }
        public IEnumerator Unlock()
        {
            // Guards against a second run; m_OnEvent is never cleared, so each instance unlocks
            // only once.
            if (m_OnEvent == false) m_OnEvent = true;
            else yield break;

            Quaternion closed = m_InnerKey.transform.rotation;
            Quaternion opened = m_OpenRot * closed;

            float t = 0;
            while (true)
            {
                t += Time.deltaTime;
                // t grows by frame time, so the turn takes about one second; Lerp clamps t above
                // 1, and the assignment after the loop snaps to the exact open rotation.
                m_InnerKey.transform.rotation = Quaternion.Lerp(closed, opened, t);

                if (t >= 1f) break;

                yield return null;
            }
            m_InnerKey.transform.rotation = opened;

            //施錠変更をなおす
            m_Change.Execute();
            //開錠する
            m_Unlock.Execute();
            //追加イベント
            for (int i = 0; i < m_Events.Length; i++)
            {
                m_Events[i].Execute();
            }
        }
    }
}
