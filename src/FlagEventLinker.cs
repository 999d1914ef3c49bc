/*
 * Only holds a list of flag events; any code that uses it fails to compile.
 */
using UnityEngine;

namespace ZaldaLia
{
    [System.Obsolete("廃止", true)]
    public class FlagEventLinker : MonoBehaviour
    {
        [Header("フラグイベント")]
        public FlagEventBase[] m_FlagEvents;
    }
}
