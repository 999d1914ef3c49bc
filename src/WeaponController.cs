/*
 * Base class for every weapon. It holds the shared raised flag and the animator hashes, computed
 * once in Start, that subclasses pass to their Animator. It also declares empty virtual hooks that
 * PlayerWeaponManager calls on the equipped weapon, so a subclass overrides only what it supports.
 * The hashes are 0 until Start runs, and the subclasses shown declare no Start of their own, which
 * would replace this one.
 */
using UnityEngine;

namespace ZaldaLia
{
    public class WeaponController : MonoBehaviour
    {
        // アニメーションの識別子
        [HideInInspector]public bool m_Hold;
        /// <summary>
        /// State hash for the hold clip, used to return from guard or empty states.
        /// </summary>
        [HideInInspector]public int m_HoldAnimHash;
        [HideInInspector]public int m_AttackAnimHash;
        [HideInInspector]public int m_EmptyAnimHash;
        [HideInInspector]public int m_GuardAnimHash;
        /// <summary>
        /// A parameter hash, not a state hash. Gun controllers set it to change the attack clip's
        /// speed.
        /// </summary>
        [HideInInspector]public int m_SpeedParamHash;

        private void Start()
        {
            // The state names passed here must match the names of the Animator's states.
            m_HoldAnimHash = Animator.StringToHash("Hold");
            m_AttackAnimHash = Animator.StringToHash("Attack");
            m_EmptyAnimHash = Animator.StringToHash("Empty");
            m_GuardAnimHash = Animator.StringToHash("Guard");
            m_SpeedParamHash = Animator.StringToHash("Speed");
        }

        /// <summary>
        /// Empty defaults, so a weapon without, for example, Zoom or Reload is safe to call from
        /// Action.
        /// </summary>
        public virtual void PropsUpdate() { }
        public virtual void Hold() { }
        public virtual void Zoom() { }
        public virtual void Attack() { }
        public virtual void Reload() { }
        public virtual void Guard() { }
        public virtual void ForcedReleaseHold() { }
        public virtual void ShortcutHold() { }
    }
}
