/*
 * Drives one boss enemy as a two-level state machine. A Phase is chosen from story flags at load
 * time and later by Event, and within it a State is routed by each Update to Phase1, Phase2 or
 * Phase3. Start first runs the base initialisation, which builds the wait, patrol, chase and
 * attack behaviours this class overrides. It then arms the hearing search and lets LoadGame pick
 * the starting phase, state and position. Each frame the sight and hearing checks feed the wait
 * and patrol behaviours, and their completion chooses the next State. Event retargets the patrol
 * to fixed points, while DamageEvent forces pursuit.
 */
using UnityEngine;

namespace ZaldaLia
{
    public class ChainsawMan : EnemyControllerDerive_Boss             // チェーンソーマン
    {
        /// <summary>
        /// Set in Awake, so it holds the most recently awakened ChainsawMan. LoadGame.Load reaches
        /// the agent through it, which is why Load must not run before Awake.
        /// </summary>
        public static ChainsawMan instance;      // インスタンス


        [Header("現在のフェーズ")]
        [SerializeField] private Phase m_CurPhase;

        [Header("現在のステート")]
        [SerializeField] private State m_CurState;

        [Header("巡回先配列")]
        [SerializeField] private Transform[] m_PatrolPosArray;      // 巡回目標

        [Header("聴覚探索(銃・走り・歩き/レイキャストチェックあり)")]
        [SerializeField] private EnemyEarSearchDerive_2 m_Search;   // 聴覚探索

        [Header("視点")]
        [SerializeField] private Transform m_Eye;        // 視点

        [Header("武器制御")]
        [SerializeField] private EnemyWeaponObject_Collider m_Weapon;   // 武器

        [Header("エレベーター前")]
        [SerializeField] private Transform m_ElevatorPos;

        [Header("オフィス")]
        [SerializeField] private Transform m_OfficePos;

        [Header("面会室")]
        [SerializeField] private Transform m_InterviewRoomPos;

        private static class LoadGame
        {
            /// <summary>
            /// Picks the starting phase and state from two story flags. Without the first flag it
            /// returns early into 留置エリア and 巡回, leaving the agent at its scene position. Otherwise
            /// the second flag selects エレベーター起動前 or エレベーター起動後, both starting in 待機, and the agent
            /// is warped to elevatorPos. For example, a save with both flags raised starts in
            /// エレベーター起動後, waiting at the elevator position.
            /// </summary>
            public static void Load(ref Phase phase, ref State state, Transform elevatorPos)
            {
                // 留置エリアの鍵を開けていない
                if (!BitCalculator.FlagCheck(Flag.裁判所B1F留置エリアの鍵を開けた))
                {
                    phase = Phase.留置エリア;

                    state = State.巡回;

                    return;
                }

                // エレベーターキーを使っていない
                if (!BitCalculator.FlagCheck(Flag.裁判所B1Fエレベーターキーを使用した))
                {
                    phase = Phase.エレベーター起動前;

                    state = State.待機;
                }
                // 使っている
                else
                {
                    phase = Phase.エレベーター起動後;

                    state = State.待機;
                }

                // Warp places the NavMeshAgent directly instead of pathing it there. It goes
                // through the static instance, which Awake has already set.
                instance.m_Agent.Warp(elevatorPos.position);
            }
        }


        /// <summary>
        /// Chosen by LoadGame and Event. Update maps 留置エリア to Phase1, エレベーター起動前 to Phase2 and every
        /// other value to Phase3.
        /// </summary>
        public enum Phase
        {
            留置エリア,

            エレベーター起動前,
            
            エレベーター起動後
        }

        /// <summary>
        /// Each phase handles only some of these values. If the current phase's switch has no case
        /// for a State, Update does nothing that frame; no phase has a case for 攻撃.
        /// </summary>
        public enum State
        {
            待機,                  // 待機
            巡回,                  // 巡回
            エレベーター前に移動する,
            オフィスに移動する,
            面会室に移動する,
            追跡,                  // 追跡
            攻撃,                  // 攻撃

        }



        // 初期化-----------------------------------------------------------------------------------------------------------
        private void Awake()
        {
            // Assigned here rather than in Start, so that LoadGame.Load, called from Start, can
            // already use it.
            instance = this;
        }

        public override void Start()
        {
            // Must come first. When the activation flags allow it, this runs the Initialize chain,
            // which creates m_Wait, m_Patrol, m_Chase and m_Attack that every later Update relies
            // on.
            base.Start();

            // The callback moves the boss into 追跡 whenever the search fires it, independently of
            // the branches in Update.
            m_Search.Init(900, () => { SetState(State.追跡); }, 100, 25);

            // Runs last, so the phase and state it writes replace the serialized values before the
            // first Update.
            LoadGame.Load(ref m_CurPhase, ref m_CurState, m_ElevatorPos);
        }

        private void Update()
        {
            // The default branch covers エレベーター起動後, so any phase other than the first two runs
            // Phase3.
            switch (m_CurPhase)
            { 
                case Phase.留置エリア:

                    Phase1();

                    break;

                case Phase.エレベーター起動前:

                    Phase2();

                    break;

                default:

                    Phase3();

                    break;
            }

           
        }

        // 行動--------------------------------------------------------------------------------------------------------------
        private void Phase1()
        {
            // In the first phase the boss alternates between 待機 and 巡回 along m_PatrolPosArray
            // until it sees or hears the player, and then stays in 追跡. No branch in this method
            // leaves 追跡.
            switch (m_CurState)
            {
                // The sight check runs first, and the short-circuit && calls the hearing search
                // only when sight failed. A player who is already seen therefore skips the hearing
                // search for that frame.
                case State.待機:
                    // 感知判定
                    bool isFind4 = EnemyEyeSearch.Execute(transform, m_Eye, m_SqrVisibleRange);

                    // 聴覚探索
                    if (!isFind4 && m_Search.Execute(transform, m_Eye)) isFind4 = true;


                    // 待機
                    if (m_Wait.Execute(m_Agent, m_Anim, EnemyAnimationHashContainer.instance.m_IdleHash, isFind4))
                    {
                        // 巡回
                        if (!isFind4) SetState(State.巡回);
                        // 追跡
                        else SetState(State.追跡);
                    }

                    break;

                // When the patrol reports completion without detection, the state returns to 待機,
                // so the two states alternate: wait, walk, wait, walk.
                case State.巡回:

                    // 感知判定
                    bool isFind5 = EnemyEyeSearch.Execute(transform, m_Eye, m_SqrVisibleRange);

                    // 聴覚探索
                    if (!isFind5 && m_Search.Execute(transform, m_Eye)) isFind5 = true;


                    // 巡回
                    if (m_Patrol.Execute(m_Agent, m_Anim, EnemyAnimationHashContainer.instance.m_WalkHash, isFind5))
                    {
                        // 待機
                        if (!isFind5) SetState(State.待機);
                        // 追跡
                        else SetState(State.追跡);
                    }

                    break;

                // The chase ignores its return flag, and the attack behaviour runs on any frame
                // the distance check passes. This happens without switching the state to 攻撃.
                case State.追跡:

                    // 追跡
                    m_Chase.Execute(m_Agent, m_Anim, EnemyAnimationHashContainer.instance.m_RunHash, true, null, out bool isReturn1);

                    // 攻撃
                    if (m_Attack.CheckSqrDist(transform)) m_Attack.Execute(m_Agent, m_Anim);

                    break;
            }
        }

        private void Phase2()
        {
            // In the second phase the boss heads for the elevator or the office, as Event decides,
            // and then waits. In 待機 it leaves only when the player is detected.
            switch (m_CurState)
            { 
                // Uses the walk animation hash, unlike the office move and the Phase3 moves, which
                // use the run hash.
                case State.エレベーター前に移動する:

                     // 感知判定
                    bool isFind = EnemyEyeSearch.Execute(transform, m_Eye, m_SqrVisibleRange);

                    // 聴覚探索
                    if (!isFind && m_Search.Execute(transform, m_Eye)) isFind = true;


                    // 移動
                    if (m_Patrol.Execute(m_Agent, m_Anim, EnemyAnimationHashContainer.instance.m_WalkHash, isFind))
                    {
                        // 待機
                        if (!isFind) SetState(State.待機);
                        // 追跡
                        else SetState(State.追跡);
                    }

                    break;

                // A finished wait without detection keeps the boss in 待機, so it stays where the
                // last move ended instead of patrolling.
                case State.待機:

                    // 感知判定
                    bool isFind2 = EnemyEyeSearch.Execute(transform, m_Eye, m_SqrVisibleRange);

                    // 聴覚探索
                    if (!isFind2 && m_Search.Execute(transform, m_Eye)) isFind2 = true;


                    // 待機
                    if (m_Wait.Execute(m_Agent, m_Anim, EnemyAnimationHashContainer.instance.m_IdleHash, isFind2))
                    {
                        // 追跡
                        if (isFind2) SetState(State.追跡);
                    }

                    break;

                case State.追跡:

                    // 追跡
                    m_Chase.Execute(m_Agent, m_Anim, EnemyAnimationHashContainer.instance.m_RunHash, true, null, out bool isReturn1);

                    // 攻撃
                    if (m_Attack.CheckSqrDist(transform)) m_Attack.Execute(m_Agent, m_Anim);

                    break;

                // Reached through Event, which also points the patrol at m_OfficePos. Arriving
                // without detecting anyone ends in 待機 at the office.
                case State.オフィスに移動する:

                    // 感知判定
                    bool isFind4 = EnemyEyeSearch.Execute(transform, m_Eye, m_SqrVisibleRange);

                    // 聴覚探索
                    if (!isFind4 && m_Search.Execute(transform, m_Eye)) isFind4 = true;


                    // 移動
                    if (m_Patrol.Execute(m_Agent, m_Anim, EnemyAnimationHashContainer.instance.m_RunHash, isFind4))
                    {
                        // 待機
                        if (!isFind4) SetState(State.待機);
                        // 追跡
                        else SetState(State.追跡);
                    }

                    break;
            }


        }

        private void Phase3()
        { 
            // Mirrors Phase2, with 面会室に移動する in place of the office move. Here the move to the
            // elevator runs rather than walks.
            switch (m_CurState)
            { 
                case State.エレベーター前に移動する:

                    // 感知判定
                    bool isFind5 = EnemyEyeSearch.Execute(transform, m_Eye, m_SqrVisibleRange);

                    // 聴覚探索
                    if (!isFind5 && m_Search.Execute(transform, m_Eye)) isFind5 = true;


                    // 移動
                    if (m_Patrol.Execute(m_Agent, m_Anim, EnemyAnimationHashContainer.instance.m_RunHash, isFind5))
                    {
                        // 待機
                        if (!isFind5) SetState(State.待機);
                        // 追跡
                        else SetState(State.追跡);
                    }

                    break;

                case State.待機:

                    // 感知判定
                    bool isFind4 = EnemyEyeSearch.Execute(transform, m_Eye, m_SqrVisibleRange);

                    // 聴覚探索
                    if (!isFind4 && m_Search.Execute(transform, m_Eye)) isFind4 = true;


                    // 待機
                    if (m_Wait.Execute(m_Agent, m_Anim, EnemyAnimationHashContainer.instance.m_IdleHash, isFind4))
                    {
                        // 追跡
                        if (isFind4) SetState(State.追跡);
                    }

                    break;

                case State.追跡:

                    // 追跡
                    m_Chase.Execute(m_Agent, m_Anim, EnemyAnimationHashContainer.instance.m_RunHash, true, null, out bool isReturn1);

                    // 攻撃
                    if (m_Attack.CheckSqrDist(transform)) m_Attack.Execute(m_Agent, m_Anim);

                    break;

                // Heads for m_InterviewRoomPos once Event has called UpdatePatrolBehaviour3.
                case State.面会室に移動する:

                    // 感知判定
                    bool isFind6 = EnemyEyeSearch.Execute(transform, m_Eye, m_SqrVisibleRange);

                    // 聴覚探索
                    if (!isFind6 && m_Search.Execute(transform, m_Eye)) isFind6 = true;


                    // 移動
                    if (m_Patrol.Execute(m_Agent, m_Anim, EnemyAnimationHashContainer.instance.m_RunHash, isFind6))
                    {
                        // 待機
                        if (!isFind6) SetState(State.待機);
                        // 追跡
                        else SetState(State.追跡);
                    }

                    break;
            }

        }

        // 初期化----------------------------------------------------------------------------------------------------------
        public override void InitWait()
        {
            // Only the minimum of the configured range is used, which gives a fixed wait length.
            int waitTime = EnemyBaseData.GetWaitTimeRange(EnemyName.チェーンソーおじさん).m_Min;

            m_Wait = new EnemyWaitDerive_WaitForFixedTime(waitTime);
        }

        public override void InitPatrol()
        {
            // Visits m_PatrolPosArray in order. Event later replaces these targets through
            // ChangeTargetArray.
            m_Patrol = new EnemyPatrolDerive_SequentialOrder_SpeedControl(m_PatrolPosArray, EnemyName.チェーンソーおじさん);
        }

        public override void InitChase()
        {
            // NotMiss matches the Update branches, none of which leave 追跡.
            m_Chase = new EnemyChaseDerive_NotMiss();
        }

        public override void InitAttack()
        {
            // m_Weapon is wrapped in a one-element array before being passed in.
            m_Attack = new EnemyAttackDerive_Chase(EnemyName.チェーンソーおじさん, 0, 1, new EnemyWeaponObjectBase[1] { m_Weapon });
        }

        /// <summary>
        /// Falter, fall-down and death behaviours are left unassigned for this boss, and nothing in
        /// this class calls them.
        /// </summary>
        public override void InitFalter()
        {
            
        }

        public override void InitFallDown()
        {
            
        }

        public override void InitDead()
        {
            
        }

        public override void InitDamageReceiver()
        {
            m_DamageReceiver.Initialize();
        }

        /// <summary>
        /// A plain assignment. Unlike the normal controller's SetState, it registers nothing with
        /// the enemy pool.
        /// </summary>
        private void SetState(State state)
        {
            m_CurState = state;
        }


        // イベント-------------------------------------------------------------------------------------------------------


        public void Event(Phase nexePhase, State nextState)
        {
            // Phase and state are written before UpdateAtEvent, because that method switches on
            // both to decide how to reconfigure the behaviours.
            m_CurPhase = nexePhase;

            m_CurState = nextState;

            UpdateAtEvent();
        }

        private void UpdateAtEvent()
        {
           

            // Only four phase and state pairs change behaviour objects. Any other pair, including
            // every 留置エリア pair, simply takes effect in the next Update with the current
            // behaviours.
            switch (m_CurPhase)
            { 
                case Phase.エレベーター起動前:

                    // Replacing m_Wait here means every later 待機 uses this object instead of the
                    // fixed-time wait created by InitWait.
                    if (m_CurState == State.エレベーター前に移動する)
                    {
                        // 待機しない
                        m_Wait = new EnemyWaitDerive_WaitOnly();

                        UpdatePatrolBehaviour1();
                    }

                    if (m_CurState == State.オフィスに移動する)
                    {
                        // 待機終了
                        m_Wait.Exit();

                        UpdatePatrolBehaviour2();
                    }

                    break;

                
                
                case Phase.エレベーター起動後:

                    if (m_CurState == State.エレベーター前に移動する)
                    {
                        // 待機終了
                        m_Wait.Exit();

                        UpdatePatrolBehaviour1();
                    }

                    if (m_CurState == State.面会室に移動する)
                    {
                        // 待機終了
                        m_Wait.Exit();

                        UpdatePatrolBehaviour3();
                    }

                    break;
            }
        }

        private void UpdatePatrolBehaviour1()
        {
            // Each UpdatePatrolBehaviour method replaces the patrol targets with a one-element
            // array, so the patrol moves toward that single point.
            m_Patrol.ChangeTargetArray(new Transform[1] {m_ElevatorPos});
        }


        private void UpdatePatrolBehaviour2()
        {
            m_Patrol.ChangeTargetArray(new Transform[1] { m_OfficePos });
        }

        private void UpdatePatrolBehaviour3()
        {
            m_Patrol.ChangeTargetArray(new Transform[1] { m_InterviewRoomPos });
        }

        /// <summary>
        /// The damage value is not used and no HP changes here. A hit only exits the active wait or
        /// patrol and switches to 追跡. In 追跡, 攻撃 or any other state without a case, a hit changes
        /// nothing.
        /// </summary>
        public override void DamageEvent(int damage)
        {
            switch (m_CurState)
            { 
                case State.待機:

                    m_Wait.Exit();

                    SetState(State.追跡);

                    break;

                case State.巡回:

                    m_Patrol.Exit(m_Anim, false);

                    SetState(State.追跡);

                    break;

                case State.エレベーター前に移動する:

                    m_Patrol.Exit(m_Anim, false);

                    SetState(State.追跡);

                    break;

                case State.オフィスに移動する:

                    m_Patrol.Exit(m_Anim, false);

                    SetState(State.追跡);

                    break;

                case State.面会室に移動する:

                    m_Patrol.Exit(m_Anim, false);

                    SetState(State.追跡);

                    break;

            }
        }
       


    }
}
