/*
 * A summoned clone of the judge boss. Awake builds its behaviours, registers Summoned with the
 * EnemySummoned component and hides the object. The summoner later calls Summoned, which resets
 * HP, sets 召喚 and activates the clone. Update then plays the appearance, cycles between chase and
 * attack, and flinches at random when hit. At zero HP it enters 死亡 and runs the erase-type dead
 * behaviour. OnDisable puts the state back to 召喚, so a reused clone replays its appearance.
 */
namespace ZaldaLia
{
    using UnityEngine;
    using UnityEngine.AI;

    /// <summary>
    /// 審判者分身を制御するクラス
    /// </summary>
    public class JudgementAlterEgo : EnemyControllerAbstract
    {
        // ステート
        private enum State
        {
            /// <summary>
            /// Summoned and OnDisable both return the clone to this state.
            /// </summary>
            召喚,   // 初めに入るステート
            追跡,
            攻撃,
            怯み,
            転倒,
            死亡,   // 倒された時に入るステート
        }

        // 現在のステート
        private State m_CurState;

        // 現在のHP
        private int m_CurHP;

        // 召喚制御用クラス
        private EnemySummonedAbstract m_Summon;

        // パーティクルシステム
        [Header("パーティクルシステム")]
        [SerializeField]
        ParticleSystem m_Particle;

        // 武器
        [Header("武器")]
        [SerializeField]
        EnemyWeaponObjectBase[] m_WeaponArray;

        /// <summary>
        /// 初期化したときに実行される関数
        /// </summary>
        private void Awake()
        {
            // Initialize runs while the object is still active, so every behaviour exists before
            // it is hidden. Hiding it here also triggers OnDisable, which sets 召喚.
            Initialize();
            // Registers Summoned as the callback the EnemySummoned component invokes when this
            // clone is called in.
            GetComponent<EnemySummoned>().Init(Summoned);
            m_Summon = new EnemySummonedDerive();

            // アクティブなら
            if (gameObject.activeSelf)
            {
                // 非アクティブにする
                gameObject.SetActive(false);
            }
        }

        /// <summary>
        /// 毎フレーム実行される更新関数
        /// </summary>
        private void Update()
        {
            // ステート別分岐
            switch (m_CurState)
            {
                // 召喚ステート
                case State.召喚:
                    // 召喚が完了したら追跡ステートに移行する
                    if (m_Summon.Execute(m_Agent, m_Anim, EnemyAnimationHashContainer.instance.m_IdleHash, m_Skin, m_Particle))
                    {
                        // The appearance is given the skin and particle system, and hands control
                        // to chase when it reports completion.
                        SetState(State.追跡);
                    }

                    break;

                // 追跡ステート
                case State.追跡:
                    // 攻撃範囲内に入ったかチェックする
                    bool enterAttackArea = m_Attack.CheckSqrDist(transform);

                    // 追跡が完了したら攻撃ステートに移行する
                    if (m_Chase.Execute(m_Agent, m_Anim, EnemyAnimationHashContainer.instance.m_RunHash, enterAttackArea, null, out _))
                    {
                        // The chase class is told whether the player is inside attack range, and
                        // an attack starts when it reports true.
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

                    break;

                // 怯みステート
                case State.怯み:

                    // 怯みが完了したら
                    if (m_Falter.Execute(m_Agent, m_Anim, EnemyAnimationHashContainer.instance.m_FalterHash))
                    {
                        SetState(State.追跡);
                    }

                    break;

                // 転倒ステート
                case State.転倒:

                    // 再起動できたら
                    if (m_FallDown.Execute(m_Agent, m_Anim, EnemyAnimationHashContainer.instance.m_FallDownHash, EnemyAnimationHashContainer.instance.m_StandUpHash))
                    {
                        // Shares the stand-up handling with the other enemies and returns to chase
                        // afterwards.
                        SetState(State.追跡);
                    }
                    break;

                // While dead, m_Dead.Execute is called every frame and its result is not used.
                // DamageEvent ignores further hits.
                case State.死亡:
                    // 死亡処理を実行する
                    m_Dead.Execute(m_Agent, m_Anim, EnemyAnimationHashContainer.instance.m_FallDownHash,
                        m_Attack, GetEnemyName(), m_DamageReceiver);

                    break;
            }
        }

        /// <summary>
        /// Hiding the clone resets it to 召喚, so the next Summoned call starts the appearance from
        /// the beginning.
        /// </summary>
        private void OnDisable() => SetState(State.召喚);

        /// <summary>
        /// 召喚されたクラスにアタッチされているコンポーネントから実行される関数
        /// </summary>
        public void Summoned()
        {
            // 存在しているなら何もしない
            if (gameObject.activeSelf)
            {
                // Summoning a clone that is already active does nothing, so a repeat summon does
                // not refill its HP mid-fight.
                return;
            }

            InitHP();                   // HP初期化処理
            m_CurState = State.召喚;    // ステートを召喚にする
            // Activation comes last, so the reset HP and state are already in place when Update
            // first runs.
            gameObject.SetActive(true); // 自身を存在させる
        }

        /// <summary>
        /// 制御オブジェクトにダメージを与える為の関数
        /// </summary>
        /// <param name="damage"></param>
        public override void DamageEvent(int damage)
        {
            // 死亡ステートなら何もしない
            if (m_CurState == State.死亡)
            {
                return;
            }

            // HPを減らす
            m_CurHP -= damage;

            // HPが0以下になったら
            if (GetCurrentHP() <= 0)
            {
                // 死亡ステートになる
                SetState(State.死亡);
                // Zero HP takes priority over every state, including 召喚 and 怯み.
                return;
            }

            // ステート別分岐
            switch (m_CurState)
            {
                // 召喚ステート
                case State.召喚:
                    // 召喚を即時に完了させる
                    m_Summon.ImmediateAppearance();
                    // A hit during the appearance skips the rest of it and goes straight to chase,
                    // with no flinch roll.
                    SetState(State.追跡);
                    break;

                // 追跡ステート
                case State.追跡:
                    // 怯み累積できたら
                    if (m_Falter.Random())
                    {
                        // チェイスステートを終了する
                        m_Chase.Exit(m_Anim);

                        // 怯みステートに入る
                        SetState(State.怯み);
                    }
                    break;

                // 攻撃ステート
                case State.攻撃:
                    // 怯み累積できたら
                    if (m_Falter.Random())
                    {
                        // 攻撃を終了する
                        m_Attack.Exit();

                        // 怯みステートに入る
                        SetState(State.怯み);
                    }

                    // Hits during 怯み or 転倒 only lower HP, because no case here restarts those
                    // states.
                    break;
            }
        }

        /// <summary>
        /// 初期化関数
        /// </summary>
        public override void Initialize()
        {
            // HP初期化
            InitHP();

            // 各初期化処理
            InitAgent();
            // Wait and patrol are not set up, since the overrides below leave them empty and
            // Update never uses them.
            InitChase();
            InitAttack();
            InitFalter();
            InitFallDown();
            InitDead();
            InitDamageReceiver();
        }

        /// <summary>
        /// HP初期化処理
        /// </summary>
        public override void InitHP()
        {
            // HP comes from the shared base data for 審判者分身, and every summon starts from that same
            // value.
            m_CurHP = EnemyBaseData.GetInitialHP(GetEnemyName());
        }

        /// <summary>
        /// ナビメッシュの制御準備初期化関数
        /// </summary>
        public override void InitAgent()
        {
            // 回転と移動を個別に制御する
            m_Agent.updateRotation = false;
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
        public override void InitAttack() => m_Attack = new EnemyAttackDerive_Normal(GetEnemyName(), 0, m_WeaponArray);

        /// <summary>
        /// Falterの制御準備クラスにて初期化する関数
        /// </summary>
        public override void InitFalter() => m_Falter = new EnemyFalterDerive_Normal(GetEnemyName());

        /// <summary>
        /// FallDownの制御準備クラスにて初期化する関数
        /// </summary>
        public override void InitFallDown() => m_FallDown = new EnemyFallDownDerive_StandUp(GetEnemyName());

        /// <summary>
        /// Deadの制御準備クラスにて初期化する関数
        /// </summary>
        public override void InitDead() => m_Dead = new EnemyDeadDerive_Erase(m_Skin,
            new int[] { EnemyAnimationHashContainer.instance.m_DeadBackwardHash, EnemyAnimationHashContainer.instance.m_DeadForwardHash });

        /// <summary>
        /// DamageReceiverの制御準備クラスにて初期化する関数
        /// </summary>
        public override void InitDamageReceiver() => m_DamageReceiver.Initialize();

        /// <summary>
        /// 現在のHPを取得する関数
        /// </summary>
        /// <returns></returns>
        public override int GetCurrentHP() => m_CurHP;
        
        /// <summary>
        /// 敵の名前を取得する関数
        /// </summary>
        /// <returns></returns>
        public override EnemyName GetEnemyName() => EnemyName.審判者分身;
        
        /// <summary>
        /// カリング処理用関数
        /// </summary>
        public override void Culling() { }

        /// <summary>
        /// 復帰処理用関数
        /// </summary>
        public override void Return() { }

        /// <summary>
        /// 追跡中かどうかなどを取得する
        /// </summary>
        /// <returns></returns>
        public override bool GetChasingState() => true;

        /// <summary>
        /// ステートを変更する関数
        /// </summary>
        /// <param name="state"></param>
        void SetState(State state) => m_CurState = state;
    }
}
