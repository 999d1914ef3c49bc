/*
 * Runs the Guardian boss across four phases spread over two scenes. In SceneName.弁護士会館屋上_崩壊前 it
 * starts at フェーズ1, and in SceneName.弁護士会館屋上_崩壊後 it restarts at フェーズ3 with HP set to the フェーズ2-to-3
 * threshold. OnEnable runs Initialize and then sets phase, state and HP from the current scene.
 * Update drives the chase and attack helpers for the current phase and does nothing in event mode.
 * DamageEvent lowers HP and calls PhaseChange, which swaps attack helpers, starts cutscene events
 * and finally sets 死亡. From フェーズ2 on, each attack is followed by SelectMoveMode, which picks a
 * movement style at random and reuses or replaces the chase helper to match.
 */
using System;
using UnityEngine;

namespace ZaldaLia
{
    public class Guardian : EnemyControllerDerive_Boss
    {
        /// <summary>
        /// Assigned in Awake, so with more than one Guardian awake it refers to the last one.
        /// </summary>
        public static Guardian instance;

        // フェーズ管理
        private enum Phase
        {
            フェーズ1,
            フェーズ2,
            フェーズ3,
            フェーズ4, // 最終フェーズ
        }

        // ステート管理
        private enum State
        {
            追跡,
            接近方法選択,
            攻撃,
            怯み,
            死亡,
        }

        // 接近方法管理
        private enum MoveMode
        {
            プレイヤーの方向に普通に接近する,
            プレイヤーの方向にジグザグ瞬間移動,
            プレイヤーの方向にジグザグにワープ,
            中継点を瞬間移動した後にプレイヤーに接近する,
            中継点をワープ移動した後にプレイヤーに接近する,
            プレイヤーの方向に一直線に瞬間移動する,
            プレイヤーの方向に一直線にワープする,
        }

        /// <summary>
        /// Only SetPhase writes this field; InitPhaseAndState and OnEnable set it from the scene,
        /// and PhaseChange advances it.
        /// </summary>
        private Phase m_CurPhase; // 現在のフェーズ

        // HP設定
        private const int m_Phase1to2HP = 40000;
        /// <summary>
        /// PhaseChange compares HP against these values. On reaching フェーズ2, HP is also reset to
        /// 40000, and OnEnable sets HP to 30000 in the post-collapse scene.
        /// </summary>
        private const int m_Phase2to3HP = 30000;
        private const int m_Phase3to4HP = 20000;

        [Header("現在のステート")]
        [SerializeField] private State m_CurState;

        /// <summary>
        /// Read only by the switch inside SelectMoveMode.
        /// </summary>
        private MoveMode m_CurMoveMode;

        [Header("武器配列")]
        [SerializeField] private EnemyWeaponObjectBase[] m_Weapons;

        [Header("ヘリポート崩壊イベント(カットシーン=>シーン遷移)")]
        [SerializeField] private GameEventController m_HeliportDestruction;

        [Header("中継点配列")]
        [SerializeField] private Transform[] m_RelayPointArray;

        [Header("最終フェーズイベント(カットシーン=>プレイヤー移動)")]
        [SerializeField] private GameEventController m_FinalPhaseEvent;

        [Header("クリアイベント(カットシーン(撃破)=>カットシーン(夢の終わり)=>クリア処理)")]
        [SerializeField] private GameEventController m_ClearEvent;

        private void Awake()
        {
            instance = this;
        }

        // OnEnable has already initialised by scene; the boss Start would reset HP once more.
        public override void Start() { }

        private void OnEnable()
        {
            // Initialize has already set phase and state through InitPhaseAndState. These lines
            // set them again, so in the post-collapse scene the state ends as 追跡 instead of
            // 接近方法選択, and the first chase is the relay teleportation built by InitChase rather
            // than a randomly chosen mode.
            Initialize();

            if (GManager.instance.m_GameData.m_CurScene == SceneName.弁護士会館屋上_崩壊前)
            {
                SetState(State.追跡);
                SetPhase(Phase.フェーズ1);
            }
            else if (GManager.instance.m_GameData.m_CurScene == SceneName.弁護士会館屋上_崩壊後)
            {
                SetState(State.追跡);
                SetPhase(Phase.フェーズ3);
                // This must come after Initialize so that 30000 is the HP left after InitHP has
                // run.
                SetHP(m_Phase2to3HP);
            }
        }

        private void Update()
        {
            // イベント中は動作しない
            if (ModeManager.m_CurMode == ModeManager.Mode.イベント) return;

            // In フェーズ1 the boss only loops between chase and attack. From フェーズ2 on, a finished
            // attack leads to 接近方法選択, which picks a chase style and sets 追跡 in the same frame.
            // フェーズ2 and フェーズ3 pick from the same three modes, while フェーズ4 swaps the two zigzag
            // modes for straight-line ones.
            switch (m_CurPhase)
            {
                // フェーズ1
                case Phase.フェーズ1:
                    {
                        switch (m_CurState)
                        {
                            // 追跡
                            case State.追跡:
                                bool isNear = m_Attack.CheckSqrDist(transform);

                                // The chase helper returns true when it should hand over to the
                                // attack; the eye argument is null and the out result is
                                // discarded.
                                if (m_Chase.Execute(m_Agent, m_Anim, EnemyAnimationHashContainer.instance.m_RunHash, isNear, null, out _))
                                {
                                    SetState(State.攻撃);
                                }
                                break;

                            // 攻撃
                            case State.攻撃:
                                if (m_Attack.Execute(m_Agent, m_Anim))
                                {
                                    SetState(State.追跡);
                                }
                                break;

                            // デフォルト
                            default:
                                break;
                        }
                        break;
                    }
                // フェーズ2か3か4
                default:
                    switch (m_CurPhase)
                    {
                        // フェーズ2
                        case Phase.フェーズ2:
                            {
                                switch (m_CurState)
                                {
                                    // 接近方法選択
                                    case State.接近方法選択:
                                        SelectMoveMode(MoveMode.プレイヤーの方向に普通に接近する,
                                            MoveMode.プレイヤーの方向にジグザグ瞬間移動,
                                            MoveMode.プレイヤーの方向にジグザグにワープ);
                                        break;
                                    // 追跡
                                    case State.追跡:
                                        bool isNear = m_Attack.CheckSqrDist(transform);

                                        if (m_Chase.Execute(m_Agent, m_Anim, EnemyAnimationHashContainer.instance.m_RunHash, isNear, null, out _))
                                        {
                                            SetState(State.攻撃);
                                        }
                                        break;

                                    // 攻撃
                                    case State.攻撃:
                                        if (m_Attack.Execute(m_Agent, m_Anim))
                                        {
                                            SetState(State.接近方法選択);
                                        }
                                        break;

                                    // デフォルト
                                    default:
                                        break;
                                }
                                break;
                            }
                        // フェーズ3
                        case Phase.フェーズ3:
                            {
                                switch (m_CurState)
                                {
                                    // 接近方法選択
                                    case State.接近方法選択:
                                        SelectMoveMode(MoveMode.プレイヤーの方向に普通に接近する,
                                            MoveMode.プレイヤーの方向にジグザグ瞬間移動,
                                            MoveMode.プレイヤーの方向にジグザグにワープ);
                                        break;
                                    // 追跡
                                    case State.追跡:
                                        bool isNear = m_Attack.CheckSqrDist(transform);

                                        if (m_Chase.Execute(m_Agent, m_Anim, EnemyAnimationHashContainer.instance.m_RunHash, isNear, null, out _))
                                        {
                                            SetState(State.攻撃);
                                        }
                                        break;

                                    // 攻撃
                                    case State.攻撃:
                                        if (m_Attack.Execute(m_Agent, m_Anim))
                                        {
                                            SetState(State.接近方法選択);
                                        }
                                        break;

                                    // デフォルト
                                    default:
                                        break;
                                }
                                break;
                            }
                        // フェーズ4
                        default:
                            {
                                switch (m_CurState)
                                {
                                    // 接近方法選択
                                    case State.接近方法選択:
                                        SelectMoveMode(MoveMode.プレイヤーの方向に普通に接近する,
                                            MoveMode.プレイヤーの方向に一直線に瞬間移動する,
                                            MoveMode.プレイヤーの方向に一直線にワープする);
                                        break;
                                    // 追跡
                                    case State.追跡:
                                        bool isNear = m_Attack.CheckSqrDist(transform);

                                        if (m_Chase.Execute(m_Agent, m_Anim, EnemyAnimationHashContainer.instance.m_RunHash, isNear, null, out _))
                                        {
                                            SetState(State.攻撃);
                                        }
                                        break;

                                    // 攻撃
                                    case State.攻撃:
                                        if (m_Attack.Execute(m_Agent, m_Anim))
                                        {
                                            SetState(State.接近方法選択);
                                        }
                                        break;

                                    // 死亡
                                    case State.死亡:
                                        // Only PhaseChange sets 死亡, and only in フェーズ4, so this is
                                        // the only branch that handles it. Once the death helper
                                        // returns true, the GameObject is deactivated.
                                        if (m_Dead.Execute(EnemyName.守護者, Flag.守護者を倒した))
                                        {
                                            gameObject.SetActive(false);
                                        }
                                        break;

                                    default:
                                        break;
                                }
                                break;
                            }
                    }
                    break;
            }
        }

        public override void Initialize()
        {
            // InitPhaseAndState must run first because InitChase branches on m_CurPhase.
            // InitAttack instead reads the scene directly.
            InitPhaseAndState();
            InitAgent();
            InitChase();
            InitAttack();
            InitFalter();
            InitDead();
            InitHP();
            InitDamageReceiver();

            // Reactivates the object only when Initialize is called while it is inactive.
            if(!(gameObject.activeSelf == true))
            {
                gameObject.SetActive(true);
            }
        }

        // フェーズ・ステートの初期化
        private void InitPhaseAndState()
        {
            // In any other scene neither branch runs, so phase and state keep their current
            // values.
            if (GManager.instance.m_GameData.m_CurScene == SceneName.弁護士会館屋上_崩壊前)
            {
                SetPhase(Phase.フェーズ1);
                SetState(State.追跡);
            }
            else if (GManager.instance.m_GameData.m_CurScene == SceneName.弁護士会館屋上_崩壊後)
            {
                SetPhase(Phase.フェーズ3);
                SetState(State.接近方法選択);
            }
        }

        public override void InitWait()
        {
        }

        public override void InitPatrol()
        {
        }

        /// <summary>
        /// In any phase other than フェーズ1 or フェーズ3, m_Chase is left as it is. The フェーズ3 relay chase
        /// here is the one that runs first after OnEnable sets 追跡.
        /// </summary>
        public override void InitChase()
        {
            // フェーズ1
            if (m_CurPhase == Phase.フェーズ1)
            {
                m_Chase = new EnemyChaseDerive_NotMiss();
            }
            // フェーズ2以下は接近方法選択で決定するので，ここでは設定しない
            else if(m_CurPhase == Phase.フェーズ3)
            {
                m_Chase = new EnemyChaseDerive_Relay_Teleportation(m_RelayPointArray, 2.0f);
            }
        }

        public override void InitAttack()
        {
            // The integer argument is 0 before the collapse and 2 after it. PhaseChange later
            // builds new helpers with 1 for フェーズ2 and 3 for フェーズ4. In any other scene m_Attack is
            // not replaced.
            if (GManager.instance.m_GameData.m_CurScene == SceneName.弁護士会館屋上_崩壊前)
            {
                m_Attack = new EnemyAttackDerive_Normal(GetEnemyName(), 0, m_Weapons);
            }
            else if (GManager.instance.m_GameData.m_CurScene == SceneName.弁護士会館屋上_崩壊後)
            {
                m_Attack = new EnemyAttackDerive_Normal(GetEnemyName(), 2, m_Weapons);
            }
        }

        public override void InitFalter()
        {
            m_Falter = new EnemyFalterDerive_Normal(GetEnemyName());
        }

        public override void InitFallDown()
        {
            // 何もしない
        }

        public override void InitDead()
        {
            m_Dead = new EnemyDeadDerive_Boss_Movie(m_ClearEvent);
        }

        public override void InitDamageReceiver()
        {
            m_DamageReceiver.Initialize();
        }

        public override void DamageEvent(int damage)
        {
            // イベント中は無効
            if (ModeManager.m_CurMode == ModeManager.Mode.イベント) return;

            // Hits taken after death are ignored, so the achievement is released and 死亡 is set
            // only once.
            if (m_CurState == State.死亡)
            {
                return;
            }

            m_CurHP -= damage;

            // The bool that PhaseChange returns is not used here.
            PhaseChange();
        }

        private bool PhaseChange()
        {
            // Each hit checks only the current phase's threshold, so one hit advances at most one
            // phase. For example, a hit that takes HP in フェーズ3 from above 20000 to 0 or below only
            // enters フェーズ4, and death is checked on the next hit.
            switch (m_CurPhase)
            {
                case Phase.フェーズ1:
                    if (m_CurHP <= m_Phase1to2HP)
                    {
                        SetPhase(Phase.フェーズ2);
                        SetState(State.接近方法選択);
                        // HP is clamped back to the threshold, so damage beyond it is dropped. For
                        // example, at 41000 a 3000 hit gives 38000, which is then reset to 40000.
                        SetHP(m_Phase1to2HP);
                        m_Attack = new EnemyAttackDerive_Normal(GetEnemyName(), 1, m_Weapons);

                        return true;
                    }        
                    break;

                case Phase.フェーズ2:
                    if (m_CurHP <= m_Phase2to3HP)
                    {
                        // 演出開始=>シーン遷移
                        m_HeliportDestruction.StartCoroutine(m_HeliportDestruction.Execute());

                        // Phase and HP are left unchanged here. The フェーズ3 setup happens in
                        // OnEnable once the current scene is the post-collapse one.
                        return true;
                    }
                    break;

                case Phase.フェーズ3:
                    if (m_CurHP <= m_Phase3to4HP)
                    {
                        // プレイヤー移動・演出開始
                        m_FinalPhaseEvent.StartCoroutine(m_FinalPhaseEvent.Execute());

                        // The state jumps straight to 追跡 and keeps the current chase helper.
                        // PowerUp is then called on the outgoing attack helper with the weapon
                        // array, before m_Attack is replaced by a helper built with 3.
                        SetPhase(Phase.フェーズ4);
                        SetState(State.追跡);

                        // 攻撃力強化
                        m_Attack.PowerUp(2.0f, m_Weapons);
                        m_Attack = new EnemyAttackDerive_Normal(GetEnemyName(), 3, m_Weapons);

                        return true;
                    }        
                    break;

                case Phase.フェーズ4:
                    if (m_CurHP <= 0)
                    {
                        // 守るのは俺の役割じゃない
                        AchievementManager.ReleaseBossAchievement(Achievement.守るのは俺の役割じゃない);

                        // Once 死亡 is set, DamageEvent returns early and Update's フェーズ4 branch
                        // plays the death helper.
                        SetState(State.死亡);

                        return true;
                    }     
                    break;
            }

            return false;
        }

        private void SetPhase(Phase phase)
        {
            m_CurPhase = phase;
        }

        private void SetState(State state)
        {
            m_CurState = state;
        }

        private void SetHP(int hp)
        {
            m_CurHP = hp;
        }

        private void SelectMoveMode(params MoveMode[] moveMode)
        {
            // Random.Range with int bounds excludes the maximum, so with the three modes every
            // caller passes, n is 0, 1 or 2.
            int n = UnityEngine.Random.Range(0, moveMode.Length);

            // 引数の中からモード選択
            m_CurMoveMode = moveMode[n];

            switch (m_CurMoveMode)
            {
                case MoveMode.プレイヤーの方向に普通に接近する:
                    // Each case reuses the current chase helper and calls Init on it when it is
                    // already of the needed type, and otherwise builds a new one. The is check
                    // also matches derived types and is false for null.
                    if(m_Chase is EnemyChaseDerive_NotMiss)
                    {
                        m_Chase.Init();
                    }
                    else
                    {
                        m_Chase = new EnemyChaseDerive_NotMiss();
                    }
                    break;

                case MoveMode.プレイヤーの方向にジグザグ瞬間移動:
                    if(m_Chase is EnemyChaseDerive_Zigzag_Teleportaion)
                    {
                        m_Chase.Init();
                    }
                    else
                    {
                        m_Chase = new EnemyChaseDerive_Zigzag_Teleportaion(2.0f);
                    }
                    break;

                case MoveMode.プレイヤーの方向にジグザグにワープ:
                    // This case compares the exact runtime type, so a derived type is not reused.
                    // The null-conditional makes a null m_Chase compare unequal, so a new helper
                    // is built.
                    if(m_Chase?.GetType() == typeof(EnemyChaseDerive_Zigzag_Warp))
                    {
                        m_Chase.Init();
                    }
                    else
                    {
                        m_Chase = new EnemyChaseDerive_Zigzag_Warp();
                    }
                    break;

                case MoveMode.中継点を瞬間移動した後にプレイヤーに接近する:
                    if (m_Chase is EnemyChaseDerive_Relay_Teleportation)
                    {
                        m_Chase.Init();
                    }
                    else
                    {
                        m_Chase = new EnemyChaseDerive_Relay_Teleportation(m_RelayPointArray, 2.0f);
                    }
                    break;

                case MoveMode.中継点をワープ移動した後にプレイヤーに接近する:
                    if (m_Chase is EnemyChaseDerive_Relay_Warp)
                    {
                        m_Chase.Init();
                    }
                    else
                    {
                        m_Chase = new EnemyChaseDerive_Relay_Warp(m_RelayPointArray);
                    }
                    break;

                case MoveMode.プレイヤーの方向に一直線に瞬間移動する:
                    if (m_Chase is EnemyChaseDerive_Teleportation)
                    {
                        m_Chase.Init();
                    }
                    else
                    {
                        m_Chase = new EnemyChaseDerive_Teleportation(2.0f);
                    }
                    break;

                case MoveMode.プレイヤーの方向に一直線にワープする:
                    if (m_Chase is EnemyChaseDerive_Warp)
                    {
                        m_Chase.Init();
                    }
                    else
                    {
                        m_Chase = new EnemyChaseDerive_Warp();
                    }
                    break;
            }

            // Update runs the chosen chase from the next frame.
            SetState(State.追跡);
        }
    }
}
