/*
 * Keeps one set of Animator state hashes in an object that survives scene loads. Enemy code passes
 * them to CrossFade or compares them with GetCurrentAnimatorStateInfo(0).shortNameHash. For
 * example, landing checks m_IdleHash, and the speed-controlled patrol checks m_RunHash to pick its
 * speed. Any code that reads these fields through instance has to run after this Awake.
 */
using UnityEngine;

namespace ZaldaLia
{
    /// <summary>
    /// 敵のアニメーションステートのハッシュ値を保持するクラス
    /// Each hash is Animator.StringToHash of the state its name gives, computed once for every
    /// enemy. Set in Awake, because enemies read them from their own Awake and Start.
    /// </summary>
    public class EnemyAnimationHashContainer : MonoBehaviour
    {
        /// <summary>
        /// Null until the first Awake runs. After that it points at the surviving object for the
        /// rest of the session.
        /// </summary>
        public static EnemyAnimationHashContainer instance;

        // 移動・待機
        [HideInInspector] public int m_IdleHash;
        /// <summary>
        /// Hidden from the Inspector because only Awake sets these values, so a value typed in the
        /// Inspector would be overwritten anyway.
        /// </summary>
        [HideInInspector] public int m_WalkHash;
        [HideInInspector] public int m_RunHash;
        [HideInInspector] public int m_CrawlingHash;

        // 怯み・転倒
        [HideInInspector] public int m_FalterHash;
        [HideInInspector] public int m_FallDownHash;
        [HideInInspector] public int m_StandUpHash;

        // 死亡・分離
        [HideInInspector] public int m_DeadHash;
        [HideInInspector] public int m_DeadForwardHash;
        [HideInInspector] public int m_DeadBackwardHash;
        [HideInInspector] public int m_SeparateHash;

        // 攻撃
        [HideInInspector] public int m_HitHash;
        [HideInInspector] public int m_SwingHash;
        [HideInInspector] public int m_StabHash;
        [HideInInspector] public int m_ThrowHash;
        [HideInInspector] public int m_PounceHash;
        [HideInInspector] public int m_SpoutHash;
        [HideInInspector] public int m_TentacleSwingingWalkHash;
        [HideInInspector] public int m_ExtendingTentaclesHash;

        private void Awake()
        {
            // The first instance survives scene loads; later copies destroy themselves.
            if (instance != null)
            {
                // A copy returns before hashing, so its own fields stay zero. Callers read only
                // through instance, which already holds the values.
                Destroy(gameObject);
                return;
            }

            instance = this;
            DontDestroyOnLoad(gameObject);

            // A hash only matches a state whose name is exactly this string, so renaming a state
            // in an Animator means changing the string here too.
            m_IdleHash = Animator.StringToHash("Idle");
            m_WalkHash = Animator.StringToHash("Walk");
            m_RunHash = Animator.StringToHash("Run");
            m_CrawlingHash = Animator.StringToHash("Crawling");

            m_FalterHash = Animator.StringToHash("Falter");
            m_FallDownHash = Animator.StringToHash("FallDown");
            m_StandUpHash = Animator.StringToHash("StandUp");

            // These three death states are hashed separately, so each can be played by its own
            // hash.
            m_DeadHash = Animator.StringToHash("Dead");
            m_DeadForwardHash = Animator.StringToHash("DeadForward");
            m_DeadBackwardHash = Animator.StringToHash("DeadBackward");
            m_SeparateHash = Animator.StringToHash("Separate");

            m_HitHash = Animator.StringToHash("Hit");
            m_SwingHash = Animator.StringToHash("Swing");
            m_StabHash = Animator.StringToHash("Stab");
            m_ThrowHash = Animator.StringToHash("Throw");
            m_PounceHash = Animator.StringToHash("Pounce");
            m_SpoutHash = Animator.StringToHash("Spout");
            m_TentacleSwingingWalkHash = Animator.StringToHash("TentacleSwingingWalk");
            m_ExtendingTentaclesHash = Animator.StringToHash("ExtendingTentacles");
        }
    }
}
