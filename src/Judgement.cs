/*
 * A multi-phase boss whose starting phase depends on the current scene. Before the collapse it
 * floats and throws in phase 1. After the collapse it starts in phase 4 with 10000 HP and chases
 * and attacks. Update sends each frame to one per-phase method, and each of those is a small state
 * machine. Phases advance when the 60-second phase-1 timer runs out, or when DamageEvent pushes HP
 * to a threshold through PhaseChange. Phase 3 makes the boss immune, floats it to one point,
 * starts the instant-death event and then disables this component. In phase 4, zero HP leads to
 * 死亡, where the dead behaviour sets the defeated flag and the object is hidden.
 */
namespace ZaldaLia
{
    using UnityEngine;
    using UnityEngine.AI;

    /// <summary>
    /// 審判者を制御するクラス
    /// </summary>
    public class Judgement : EnemyControllerDerive_Boss
    {
        // フェーズ
        enum Phase
        {
            フェーズ1,  // 崩壊前
            フェーズ2,  // 崩壊後_HPが20000から
            フェーズ3,  // 空中浮遊_HPが10000から
            /// <summary>
            /// Only Start sets this phase, in the collapsed scene. The phase changes in this class
            /// reach phase 2 and phase 3 only.
            /// </summary>
            フェーズ4,  // 即死後
        }

        // ステート
        private enum State
        {
            空中浮遊,   // 崩壊前のステート
            追跡,
            攻撃,
            /// <summary>
            /// 着地 is the state phase 2 begins in, and 怯み is only entered while in phase 2.
            /// </summary>
            着地,
            怯み,
            死亡,   // 倒された時のステート
        }

        // 現在のフェーズ
        [Header("現在のフェーズ(崩壊前は1、崩壊後は4)")]
        [SerializeField]
        Phase m_CurPhase;

        // HP
        const int m_Phase1to2HP = 20000;
        /// <summary>
        /// Also used in Start as the starting HP of the phase-4 fight.
        /// </summary>
        const int m_Phase2to3HP = 10000;

        // 現在のステート
        [Header("現在のステート")]
        [SerializeField]
        State m_CurState;

        // 空中浮遊
        EnemyLevitationAbstract m_Levitation;
        /// <summary>
        /// Targets for floating in phase 1, passed to the levitation behaviour in Initialize. On
        /// reaching phase 3 they are replaced by m_LevitationTargetAtPhase3 alone.
        /// </summary>
        [Header("空中浮遊移動先配列")]
        [SerializeField]
        Transform[] m_LevitationTargetArrayAtPhase1;
        [Header("空中浮遊移動先")]
        [SerializeField]
        Transform m_LevitationTargetAtPhase3;

        // 投擲
        EnemyThrowAbstract m_Throw;
        [Header("投擲対象配列")]
        public LaunchTargetData[] m_DataArray;
        [Header("発射位置配列")]
        [SerializeField]
        Transform[] m_LaunchPortArray;

        // 着地
        EnemyLandingAbstract m_Landing;
        [Header("着地点")]
        [SerializeField]
        Transform m_LandingTarget;

        // バリア
        EnemyBarrierAbstract m_Barrier;
        /// <summary>
        /// Toggled through m_Barrier, which Initialize switches off. It is switched on while
        /// landing and on every frame of phase 3.
        /// </summary>
        [Header("バリアオブジェクト")]
        [SerializeField]
        GameObject m_BarrierObj;

        // 召喚
        EnemySummonAbstract m_Summon;
        [Header("召喚対象配列")]
        [SerializeField]
        EnemySummoned[] m_SummonedEnemyArray;

        // 即死イベント
        [Header("即死イベント開始")]
        [SerializeField]
        GameEventController m_InstanceDeathStartEvent;
        EnemyInstanceDeathEventAbstract m_InstanceDeathEvent;
        [Header("生存可能な地面")]
        [SerializeField]
        GameObject m_AliveGround;
        [Header("プレイヤー死亡イベント")]
        [SerializeField]
        GameEventController m_PlayerDeadEvent;
        [Header("プレイヤー生存イベント")]
        [SerializeField]
        GameEventController m_PlayerAliveEvent;

        // フェーズ1の制限時間
        float m_TimeCounter = 60.0f;

        // 武器
        [Header("武器配列")]
        [SerializeField]
        EnemyWeaponObjectBase[] m_Weapons;

        // 敵死亡イベント
        [Header("敵死亡イベント")]
        [SerializeField]
        GameEventController m_EnemyDeadEvent;

        // 最初に実行される関数
        public override void Start()
        {
            base.Start();

            // 崩壊前なら
            if (GManager.instance.m_GameData.m_CurScene == SceneName.裁判所大法廷_崩壊前)
            {
                // フェーズ1に移行
                m_CurPhase = Phase.フェーズ1;
                m_CurState = State.空中浮遊;

                // ここで投擲した数をリセット(ゲームオーバーなどでリセットされないので)
                for (int i = 0; i < m_DataArray.Length; i++)
                {
                    m_DataArray[i].Init();
                }
            }

            // 崩壊後なら
            else if (GManager.instance.m_GameData.m_CurScene == SceneName.裁判所大法廷_崩壊後)
            {
                // フェーズ4に移行
                m_CurPhase = Phase.フェーズ4;
                // In the collapsed scene the fight starts directly in chase with HP at 10000,
                // skipping phases 1 to 3.
                m_CurState = State.追跡;

                // HPを設定
                m_CurHP = m_Phase2to3HP;
            }
        }

        // 各フェーズ別更新処理
        private void Update()
        {
            switch (m_CurPhase)
            {
                case Phase.フェーズ1:
                    UpdateInPhase1();
                    break;
                case Phase.フェーズ2:
                    UpdateInPhase2();
                    break;
                case Phase.フェーズ3:
                    UpdateInPhase3();
                    break;
                case Phase.フェーズ4:
                    UpdateInPhase4();
                    break;
            }
        }

        // フェーズ1の更新処理
        void UpdateInPhase1()
        {
            // タイマーを経過させる
            m_TimeCounter -= Time.deltaTime;

            // 時間切れになったらフェーズ2に移行する
            if (m_TimeCounter <= 0.0f)
            {
                // 所定の設定
                m_Levitation.Exit();
                // A timeout leads to the same phase-2 landing state as the HP threshold, but
                // leaves HP as it is instead of clamping it.
                m_Throw.Exit();
                m_CurPhase = Phase.フェーズ2;
                m_CurState = State.着地;
                return;
            }

            // ステート別分岐
            switch (m_CurState)
            {
                // 空中浮遊ステート
                case State.空中浮遊:
                    // 浮遊移動が完了したら攻撃ステートに移行する
                    if (m_Levitation.Execute(m_Agent, m_Anim))
                    {
                        SetState(State.攻撃);
                    }

                    break;

                // 攻撃ステート
                case State.攻撃:

                    // 投擲が完了したら空中浮遊ステートに移行する
                    if (m_Throw.Execute())
                    {
                        // Floating and throwing alternate until the timer runs out or damage
                        // brings HP down to 20000.
                        SetState(State.空中浮遊);
                    }
                    break;
            }
        }

        // フェーズ2の更新処理
        void UpdateInPhase2()
        {
            // 召喚処理
            m_Summon.Execute();

            // ステート別分岐
            switch (m_CurState)
            {
                // 着地ステート
                case State.着地:
                    // The barrier is switched on every frame of landing and off once at touchdown.
                    m_Barrier.Switch(true);

                    // 着地可能になったら追跡ステートに移行する
                    if (m_Landing.Execute(m_Agent, m_Anim))
                    {
                        m_Barrier.Switch(false);
                        SetState(State.追跡);
                    }
                    break;

                // 追跡ステート
                case State.追跡:
                    // 攻撃範囲内に入ったかチェック
                    bool enterAttackArea = m_Attack.CheckSqrDist(transform);

                    // 追跡可能になったら攻撃ステートに移行する
                    if (m_Chase.Execute(m_Agent, m_Anim, EnemyAnimationHashContainer.instance.m_RunHash, enterAttackArea, null, out _))
                    {
                        // The chase class is told whether the player is inside attack range, and
                        // an attack starts when it reports true.
                        SetState(State.攻撃);
                    }
                    break;

                // 攻撃ステート
                case State.攻撃:
                    // 攻撃可能になったら追跡ステートに移行する
                    if (m_Attack.Execute(m_Agent, m_Anim))
                    {
                        SetState(State.追跡);
                    }
                    break;

                // 怯みステート
                case State.怯み:
                    // 怯み可能になったら追跡ステートに移行する
                    if (m_Falter.Execute(m_Agent, m_Anim, EnemyAnimationHashContainer.instance.m_FalterHash))
                    {
                        // A finished flinch returns to chase. Flinches only begin from
                        // FalterEvent.
                        SetState(State.追跡);
                    }
                    break;
            }
        }

        // フェーズ3の更新処理
        void UpdateInPhase3()
        {
            // Switched on every frame of phase 3, after PhaseChange has already turned on damage
            // nullification.
            m_Barrier.Switch(true);

            // ステート別分岐
            switch (m_CurState)
            {
                // 空中浮遊ステート
                case State.空中浮遊:

                    // 移動できたら
                    if (m_Levitation.Execute(m_Agent, m_Anim))
                    {
                        // 即死イベントを開始する
                        m_InstanceDeathStartEvent.StartCoroutine(m_InstanceDeathStartEvent.Execute());

                        // 攻撃ステートに移行
                        SetState(State.攻撃);
                    }
                    // Once the instant-death event has started, the 攻撃 state polls it. When it
                    // completes, this component disables itself and Update stops running.
                    break;
                // 攻撃ステート
                case State.攻撃:
                    // 攻撃が完了したら
                    if (m_InstanceDeathEvent.Execute(m_Agent, m_Anim))
                    {
                        // 自身の更新処理を無効にする
                        enabled = false;
                    }
                    break;
            }
        }

        // フェーズ4の更新処理
        void UpdateInPhase4()
        {
            // ステート別分岐
            switch (m_CurState)
            {
                // 追跡ステート
                case State.追跡:
                    // 攻撃範囲内に入ったかチェック
                    bool enterAttackArea = m_Attack.CheckSqrDist(transform);

                    // 追跡が完了したら攻撃ステートに移行する
                    if (m_Chase.Execute(m_Agent, m_Anim, EnemyAnimationHashContainer.instance.m_RunHash, enterAttackArea, null, out _))
                    {
                        SetState(State.攻撃);
                    }
                    break;

                // 攻撃ステート
                case State.攻撃:
                    // 攻撃が完了したら
                    if (m_Attack.Execute(m_Agent, m_Anim))
                    {
                        SetState(State.追跡);
                    }
                    // m_Dead.Execute receives the defeated flag to set. The object is hidden only
                    // once it reports completion.
                    break;

                // 死亡ステート
                case State.死亡:
                    // 死亡達成で倒したフラグを立てる
                    if (m_Dead.Execute(EnemyName.審判者, Flag.審判者を倒した))
                    {
                        // 制御敵を削除する
                        gameObject.SetActive(false);
                    }
                    break;
            }
        }

        // ステートを変更する関数
        void SetState(State state) => m_CurState = state;

        // ダメージを食らった時の処理用関数
        public override void DamageEvent(int damage)
        {
            // 死亡状態以外なら
            if (m_CurState != State.死亡)
            {
                // ダメージを受ける
                m_CurHP -= damage;

                // フェーズ移行できたなら怯み累積処理を起こさない
                if (PhaseChange())
                {
                    // A hit that crosses a threshold skips flinch accumulation for that hit.
                    return;
                }

                // 怯み累積処理
                FalterEvent();
            }
        }

        // フェーズ移行関数
        bool PhaseChange()
        {
            // フェーズ1状態なら
            if (m_CurPhase == Phase.フェーズ1)
            {
                // 所定の設定
                m_Levitation.Exit();
                // These exits run on every phase-1 hit, before the HP threshold is checked.
                m_Throw.Exit();
                // Example: HP 20500 hit for 3000 becomes 17500. That is at or below 20000, so HP
                // is clamped to 20000 and phase 2 starts in 着地.
                return PhaseChange(m_Phase1to2HP, Phase.フェーズ2, State.着地);
            }

            // フェーズ2状態なら
            if (m_CurPhase == Phase.フェーズ2)
            {
                if (PhaseChange(m_Phase2to3HP, Phase.フェーズ3, State.空中浮遊))
                {
                    m_DamageReceiver.SwitchDamageNullification(true);   // ノーダメージにする
                    m_Levitation.ChangeTargetArray(new Transform[] { m_LevitationTargetAtPhase3 }); // 所定の設定
                    // Slowing the float to 0.1 stretches out the approach to the single phase-3
                    // target before the instant-death event begins.
                    m_Levitation.ChangeSpeed(0.1f);                     // 浮遊速度を遅くする
                    return true;
                }

                return false;
            }

            // フェーズ4状態なら
            if (m_CurPhase == Phase.フェーズ4)
            {
                // HPが0以下になったら死亡したとして止める
                if (m_CurHP <= 0)
                {
                    // Phase 4 has no next phase. Zero HP grants the achievement and enters 死亡,
                    // after which DamageEvent ignores hits.
                    AchievementManager.ReleaseBossAchievement(Achievement.此処は居場所ではなかっただけだ);
                    SetState(State.死亡);
                    return true;
                }

                return false;
            }

            // Phase 3 reaches this line. No threshold applies, so FalterEvent runs and returns at
            // once because the phase is not 2.
            return false;
        }

        // 各フェーズの移行用関数
        bool PhaseChange(int targetHP, Phase nextPhase, State initState)
        {
            // 目標HPと同じか以下になったら
            if (m_CurHP <= targetHP)
            {
                // Clamping keeps overkill from skipping a phase. For example, a 15000 hit at 21000
                // HP stops at 20000 in phase 2 rather than falling past 10000.
                m_CurHP = targetHP;         // HPを目標HPにする
                m_CurPhase = nextPhase;     // フェーズ移行
                m_CurState = initState;     // ステートを初期ステートに移行する
                return true;
            }
            return false;
        }

        // 怯み用関数
        void FalterEvent()
        {
            // 怯み累積できない状態なら何もしない
            if (m_CurPhase != Phase.フェーズ2 || m_Falter.Random() == false)
            {
                // Thanks to short-circuit evaluation, m_Falter.Random is only called in phase 2.
                // During 着地, a successful roll changes nothing because no case below matches.
                return;
            }

            // ステート別分岐
            switch (m_CurState)
            {
                // 追跡ステート
                case State.追跡:
                    // チェイスステートを終了する
                    m_Chase.Exit(m_Anim);

                    // 怯みステートに入る
                    SetState(State.怯み);
                    break;

                // 攻撃ステート
                case State.攻撃:
                    // 攻撃を終了する
                    m_Attack.Exit();

                    // 怯みステートに入る
                    SetState(State.怯み);
                    break;

                // 怯みステート
                case State.怯み:
                    // 怯み終了
                    m_Falter.Exit();

                    // 状態を初期化する為に怯みステートに戻る
                    SetState(State.怯み);
                    break;
            }
        }

        // 初期化関数
        public override void Initialize()
        {
            // Builds every behaviour object that Update and DamageEvent call, so they need to
            // exist before the first frame or hit.
            InitHP();
            InitChase();
            InitAttack();
            InitFalter();
            InitDead();
            InitDamageReceiver();

            // 空中浮遊クラス
            m_Levitation = new EnemyLevitationDerive_NoTimeCount(1.0f, m_LevitationTargetArrayAtPhase1);

            // 投擲クラス
            m_Throw = new EnemyThrowDerive(m_DataArray, m_LaunchPortArray);

            // 着地クラス
            m_Landing = new EnemyLandingDerive(m_LandingTarget);

            // バリアクラス
            m_Barrier = new EnemyBarrierDerive_Collider(m_BarrierObj);
            // The barrier starts off and is only raised by landing and phase 3.
            m_Barrier.Switch(false);

            // 召喚クラス
            m_Summon = new EnemySummonDerived(m_SummonedEnemyArray, EnemySummonAbstract.State.生成);

            // 即死イベントクラス
            m_InstanceDeathEvent = new EnemyInstanceDeathEventDerive_AreaAttack("Meteor", 20,
                m_AliveGround,
                m_PlayerDeadEvent, m_PlayerAliveEvent);

            // Whether attacks get the 1.5x boost depends on m_CurPhase at the moment Initialize
            // runs.
            if (m_CurPhase == Phase.フェーズ4)
            {
                // 攻撃力を上げる
                m_Attack.PowerUp(1.5f, m_Weapons);
            }
        }

        /// <summary>
        /// Waitの制御準備クラスにて初期化する関数
        /// </summary>
        public override void InitWait()
        {
            // 待機しない
        }

        /// <summary>
        /// Patrolの制御準備クラスにて初期化する関数
        /// </summary>
        public override void InitPatrol()
        {
            // 巡回しない
        }

        /// <summary>
        /// Chaseの制御準備クラスにて初期化する関数
        /// </summary>
        public override void InitChase() => m_Chase = new EnemyChaseDerive_NotMiss();

        /// <summary>
        /// Attackの制御準備クラスにて初期化する関数
        /// </summary>
        public override void InitAttack() => m_Attack = new EnemyAttackDerive_Normal(GetEnemyName(), 0, m_Weapons);

        /// <summary>
        /// Falterの制御準備クラスにて初期化する関数
        /// </summary>
        public override void InitFalter() => m_Falter = new EnemyFalterDerive_Normal(GetEnemyName());

        /// <summary>
        /// FallDownの制御準備クラスにて初期化する関数
        /// </summary>
        public override void InitFallDown()
        {
            // 転倒クラスは使用しない
        }

        /// <summary>
        /// Deadの制御準備クラスにて初期化する関数
        /// </summary>
        public override void InitDead() => m_Dead = new EnemyDeadDerive_Boss_Movie(m_EnemyDeadEvent);

        /// <summary>
        /// DamageReceiverの制御準備クラスにて初期化する関数
        /// </summary>
        public override void InitDamageReceiver() => m_DamageReceiver.Initialize();
    }
}
