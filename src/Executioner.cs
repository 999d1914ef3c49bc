/*
 * Runs the Executioner boss as a three-phase state machine of approach, attack and falter, and
 * reacts to damage by rolling for a falter, changing phase at HP thresholds and starting the death
 * sequence. DamageEvent is the only method that changes m_CurPhase. Update reads the phase and
 * state that DamageEvent leaves and advances the chase, attack, falter or death helper built by
 * the Init overrides. A phase change swaps the chase helper and re-runs Init on the existing
 * attack helper, and it leaves the current state as it was.
 */
using UnityEngine;

namespace ZaldaLia
{
    public class Executioner : EnemyControllerDerive_Boss
    {
        /// <summary>
        /// Assigned in Awake, so with more than one Executioner awake it refers to the last one.
        /// </summary>
        public static Executioner instance;

        private enum Phase
        {
            フェーズ1,
            フェーズ2,
            フェーズ3,
        }

        private enum State
        {
            接近,
            攻撃,
            怯み,
            死亡,
        }

        /// <summary>
        /// Starts at フェーズ1 as the default enum value and is written only in DamageEvent.
        /// </summary>
        private Phase m_CurPhase;

        /// <summary>
        /// HP thresholds that DamageEvent passes to CheckHP for the フェーズ1-to-フェーズ2 and the
        /// フェーズ2-to-フェーズ3 changes.
        /// </summary>
        private const int m_Phase1to2HP = 10000;
        private const int m_Phase2to3HP = 5000;

        [Header("現在のステート")]
        [SerializeField] private State m_CurState;

        [Header("中継点座標配列")]
        [SerializeField] private Transform[] m_RelayPointArray;

        [Header("武器配列(両手剣)")]
        [SerializeField] private EnemyWeaponObject_Collider[] m_WeaponArray;

        [Header("ゲームイベントコントローラー(撃破)")]
        [SerializeField] private GameEventController m_Controller;

        private void Awake()
        {
            instance = this;
        }

        private void Update()
        {
            // The dead state is handled only in phase 3's default branch; a lethal hit in any
            // phase moves the boss to phase 3 so the death routine runs.
            switch (m_CurPhase)
            {
                // The approach, attack and falter cases are identical in all three phases, so the
                // phases differ only through the chase and attack helpers that DamageEvent swaps,
                // plus the death branch in フェーズ3.
                case Phase.フェーズ1:
                    switch (m_CurState)
                    {
                        case State.接近:
                            // isNear comes from the attack helper's range check. The chase helper
                            // returns true when it should hand over to the attack; the eye
                            // argument is null and the out result is discarded.
                            bool isNear1 = m_Attack.CheckSqrDist(transform);
                            if (m_Chase.Execute(m_Agent, m_Anim, EnemyAnimationHashContainer.instance.m_RunHash, isNear1, null, out _))
                            {
                                SetState(State.攻撃);
                            }
                            break;
                        case State.攻撃:
                            if (m_Attack.Execute(m_Agent, m_Anim))
                            {
                                SetState(State.接近);
                            }
                            break;
                        // 怯み is entered only from DamageEvent, and chasing resumes once the falter
                        // helper reports it has finished.
                        case State.怯み:
                            if (m_Falter.Execute(m_Agent, m_Anim, EnemyAnimationHashContainer.instance.m_FalterHash))
                            {
                                SetState(State.接近);
                            }
                            break;
                        default:
                            break;
                    }
                    break;
                case Phase.フェーズ2:
                    switch (m_CurState)
                    {
                        case State.接近:
                            bool isNear2 = m_Attack.CheckSqrDist(transform);
                            if (m_Chase.Execute(m_Agent, m_Anim, EnemyAnimationHashContainer.instance.m_RunHash, isNear2, null, out _))
                            {
                                SetState(State.攻撃);
                            }
                            break;
                        case State.攻撃:
                            if (m_Attack.Execute(m_Agent, m_Anim))
                            {
                                m_CurState = State.接近;
                            }
                            break;
                        case State.怯み:
                            if (m_Falter.Execute(m_Agent, m_Anim, EnemyAnimationHashContainer.instance.m_FalterHash))
                            {
                                SetState(State.接近);
                            }
                            break;
                        default:
                            break;
                    }
                    break;
                case Phase.フェーズ3:
                    switch (m_CurState)
                    {
                        case State.接近:
                            bool isNear3 = m_Attack.CheckSqrDist(transform);
                            if (m_Chase.Execute(m_Agent, m_Anim, EnemyAnimationHashContainer.instance.m_RunHash, isNear3, null, out _))
                            {
                                SetState(State.攻撃);
                            }
                            break;
                        case State.攻撃:
                            if (m_Attack.Execute(m_Agent, m_Anim))
                            {
                                SetState(State.接近);
                            }
                            break;
                        case State.怯み:
                            if (m_Falter.Execute(m_Agent, m_Anim, EnemyAnimationHashContainer.instance.m_FalterHash))
                            {
                                SetState(State.接近);
                            }
                            break;
                        default:
                            // The death helper is polled every frame until it returns true, and
                            // then the whole GameObject is deactivated, which also stops Update.
                            if (m_Dead.Execute(m_EnemyName, m_DeadFlag))
                            {
                                gameObject.SetActive(false);
                            }
                            break;
                    }
                    break;
            }
        }

        public override void InitWait()
        {
        }

        public override void InitPatrol()
        {
        }

        public override void InitChase()
        {
            // This is the フェーズ1 chase; DamageEvent replaces it with a relay teleportation chase in
            // フェーズ2 and with a fresh chase of this type in フェーズ3.
            m_Chase = new EnemyChaseDerive_NotMiss();
        }

        public override void InitAttack()
        {
            // Built with 0 as its integer argument. Later phase changes call Init with 1 on this
            // same object instead of building a new one.
            m_Attack = new EnemyAttackDerive_Normal(m_EnemyName, 0, m_WeaponArray);
        }

        public override void InitFalter()
        {
            m_Falter = new EnemyFalterDerive_Normal(m_EnemyName);
        }

        public override void InitFallDown()
        {
        }

        public override void InitDamageReceiver()
        {
            m_DamageReceiver.Initialize();
        }

        public override void InitDead()
        {
            m_Dead = new EnemyDeadDerive_Boss_Movie(m_Controller);
        }

        public override void DamageEvent(int damage)
        {
            // Damage is ignored once the boss is dead, so the achievement and the death setup run
            // only once.
            if (m_CurState == State.死亡)
            {
                return;
            }

            m_CurHP -= damage;

            // The kill check runs before the phase checks, so a lethal hit in any phase goes
            // straight to 死亡, handled in phase 3.
            if (m_CurHP <= 0)
            {
                // 正義の終わり
                AchievementManager.ReleaseBossAchievement(Achievement.正義の終わり);

                m_CurPhase = Phase.フェーズ3;
                SetState(State.死亡);
            }
            else
            {
                // Falter rolls happen only while approaching or attacking, and never in フェーズ3. The
                // running helper's Exit is called first so that the chase or attack is left before
                // the state becomes 怯み. A hit taken during 怯み rolls nothing.
                switch (m_CurState)
                {
                    case State.接近:
                        if (m_CurPhase != Phase.フェーズ3)
                        {
                            // 怯みが発生するかの判定
                            if (m_Falter.Random())
                            {
                                m_Chase.Exit(m_Anim);
                                SetState(State.怯み);
                            }
                        }
                        break;
                    case State.攻撃:
                        if (m_CurPhase != Phase.フェーズ3)
                        {
                            // 怯みが発生するかの判定
                            if (m_Falter.Random())
                            {
                                m_Attack.Exit();
                                SetState(State.怯み);
                            }
                        }
                        break;
                    default:
                        break;
                }

                // Phase1=>Phase2に変化したか確認
                if (m_CurPhase == Phase.フェーズ1 && CheckHP(m_Phase1to2HP))
                {
                    // The return ends handling of this hit, so one hit advances at most one phase.
                    // Even if HP also meets the フェーズ2-to-フェーズ3 check, that check runs only on a
                    // later hit. A falter set earlier in this call is kept.
                    m_CurPhase = Phase.フェーズ2;
                    m_Chase = new EnemyChaseDerive_Relay_Teleportation(m_RelayPointArray, 5.0f);
                    m_Attack.Init(GetEnemyName(), 1, m_WeaponArray);
                    return;
                }

                // Phase2=>Phase3に変化したか確認
                if (m_CurPhase == Phase.フェーズ2 && CheckHP(m_Phase2to3HP))
                {
                    m_CurPhase = Phase.フェーズ3;

                    // フェーズ3 goes back to a new chase of the フェーズ1 type and calls Init with 1
                    // again. The state is not touched, so the boss carries on in whatever state it
                    // was in.
                    m_Chase = new EnemyChaseDerive_NotMiss();
                    m_Attack.Init(GetEnemyName(), 1, m_WeaponArray);
                }
            }
        }

        private void SetState(State state)
        {
            m_CurState = state;
        }
    }
}
