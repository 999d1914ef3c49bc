/*
 * Controls the Gunman boss as a single-phase state machine. It alternates between patrolling and
 * waiting, switches to chasing when its eye search spots the player, attacks once in range, and
 * goes back to waiting after an attack or after losing the player. DamageEvent subtracts HP and
 * sets 死亡 at zero or below; otherwise it interrupts waiting, patrolling or attacking to force a
 * chase. OnEnable re-runs Initialize and always restarts in 巡回. On death an animation helper
 * plays, and then this component is disabled instead of the GameObject.
 */
namespace ZaldaLia
{
    using UnityEngine;
    using ZaldaLia;

    public class Gunman : EnemyControllerDerive_Boss
    {
        /// <summary>
        /// Assigned in Awake, so with more than one Gunman awake it refers to the last one.
        /// </summary>
        public static Gunman instance;

        // ステート管理
        private enum State
        {
            初期状態,
            待機,
            巡回,
            追跡,
            攻撃,
            怯み,
            転倒,
            死亡,
        }

        [Header("ステート")]
        [SerializeField] private State m_CurState;

        [Header("銃器")]
        [SerializeField] private EnemyWeaponObjectDerive_Ray m_Gun;

        [Header("巡回先配列")]
        [SerializeField] Transform[] m_PatrolTargets;

        [Header("視点")]
        [SerializeField] private Transform m_Eye;

        private void Awake()
        {
            instance = this;
        }

        private void OnEnable()
        {
            Initialize();
            // Set after Initialize so that a re-enabled Gunman always resumes patrolling, whatever
            // state it was in before.
            m_CurState = State.巡回;
        }

        private void Update()
        {
            switch (m_CurState)
            {
                case State.初期状態:
                    break;

                // 待機
                case State.待機:
                    // The search runs on every frame of waiting. When the wait helper returns
                    // true, the same result chooses between 追跡 and 巡回.
                    bool isSearchWait = EnemyEyeSearch.Execute(transform, m_Eye, m_SqrVisibleRange);

                    if (m_Wait.Execute(m_Agent, m_Anim, EnemyAnimationHashContainer.instance.m_IdleHash, isSearchWait))
                    {
                        // 待機時間が経過した
                        if (!isSearchWait)
                        {
                            // 通常のパターンでは巡回に移行
                            SetState(State.巡回);
                        }
                        else
                        {
                            // プレイヤー発見時は追跡に移行
                            SetState(State.追跡);
                        }
                    }
                    break;

                // 巡回
                case State.巡回:
                    bool isSearchPatrol = EnemyEyeSearch.Execute(transform, m_Eye, m_SqrVisibleRange);

                    if (m_Patrol.Execute(m_Agent, m_Anim, EnemyAnimationHashContainer.instance.m_WalkHash, isSearchPatrol))
                    {
                        // 通常のパターンでは待機に移行
                        if (!isSearchPatrol)
                        {
                            SetState(State.待機);
                        }
                        // プレイヤー発見時は追跡に移行
                        else
                        {
                            SetState(State.追跡);
                        }
                    }
                    break;

                // 追跡
                case State.追跡:
                    bool isNear = m_Attack.CheckSqrDist(transform);

                    // This chase gets m_Eye and reports isMiss, so losing the player ends the
                    // chase in 待機 instead of 攻撃. The walk animation is used here rather than a
                    // run.
                    if (m_Chase.Execute(m_Agent, m_Anim, EnemyAnimationHashContainer.instance.m_WalkHash, isNear, m_Eye, out bool isMiss))
                    {
                        if (!isMiss)
                        {
                            SetState(State.攻撃);
                        }
                        else
                        {
                            // プレイヤーを見失った場合は待機に移行
                            SetState(State.待機);
                        }
                    }
                    break;

                // 攻撃
                case State.攻撃:
                    if (m_Attack.Execute(m_Agent, m_Anim))
                    {
                        // After each attack the Gunman waits, and the next search then decides
                        // between patrolling and chasing.
                        SetState(State.待機);
                    }
                    break;

                // 死亡
                case State.死亡:
                    // Polled every frame until it returns true. Setting enabled to false then
                    // stops Update while the GameObject stays active.
                    if (m_Dead.Execute(m_Agent, m_Anim, -1, m_Attack, EnemyName.ガンマン, m_DeadFlag, m_DamageReceiver))
                    {
                        enabled = false;
                    }
                    break;

                // 怯んでいる時の処理
                case State.怯み:
                // 転倒している時の処理
                case State.転倒:
                // デフォルト(エラー)
                default:
                    // 何もしない
                    break;
            }
        }

        public override void InitWait()
        {
            // The Gunman always waits for the minimum of its wait time range.
            m_Wait = new EnemyWaitDerive_WaitForFixedTime(EnemyBaseData.GetWaitTimeRange(EnemyName.ガンマン).m_Min);
        }

        public override void InitPatrol()
        {
            m_Patrol = new EnemyPatrolDerive_SequentialOrder_SpeedControl(m_PatrolTargets, EnemyName.ガンマン);
        }

        public override void InitChase()
        {
            m_Chase = new EnemyChaseDerive_Miss(EnemyName.ガンマン);
        }

        public override void InitAttack()
        {
            m_Attack = new EnemyAttackDerive_Normal(EnemyName.ガンマン, 0, m_Gun);
        }

        public override void InitFalter()
        {
            // 怯まないので，何もしない
        }

        public override void InitFallDown()
        {
            // 転倒しないので，何もしない
        }

        public override void InitDead()
        {
            m_Dead = new EnemyDeadDerive_Boss_Animation(EnemyAnimationHashContainer.instance.m_DeadBackwardHash, EnemyAnimationHashContainer.instance.m_DeadForwardHash);
        }

        public override void InitDamageReceiver()
        {
            m_DamageReceiver.Initialize();
        }

        private void SetState(State state)
        {
            m_CurState = state;
        }

        public override void DamageEvent(int damage)
        {
            // Hits taken after death are ignored, so 死亡 is entered only once.
            if (m_CurState == State.死亡)
            {
                return;
            }

            m_CurHP -= damage;

            if (m_CurHP <= 0)
            {
                SetState(State.死亡);
            }
            else
            {
                // A hit that does not kill makes the Gunman chase, and the running wait, patrol or
                // attack helper is exited first. A hit taken while already chasing changes
                // nothing.
                switch (m_CurState)
                {
                    case State.待機:
                        m_Wait.Exit();
                        SetState(State.追跡);
                        break;
                    case State.巡回:
                        m_Patrol.Exit(m_Anim);
                        SetState(State.追跡);
                        break;
                    case State.攻撃:
                        m_Attack.Exit();
                        SetState(State.追跡);
                        break;

                    // 追跡している時の処理
                    case State.追跡:
                    // 怯んでいる時の処理
                    case State.怯み:
                    // 転倒している時の処理
                    case State.転倒:
                    // デフォルト(エラー)
                    default:
                        // 何もしない
                        break;
                }
            }
        }
    }
}
