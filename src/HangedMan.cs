/*
 * A boss-type enemy driven by a per-frame state machine. It starts in 初期動作, where the nested
 * Appearance sequence picks the spawn point nearest the player, warps there, waits a random time
 * and then walks toward where the player stood. A sound picked up by the ear search, a hit or a
 * gunshot can cut that short into chase. Afterwards it cycles through wait, patrol, chase and
 * attack, and only falls down when HP reaches zero, standing back up into 待機 with a hint shown
 * once. The behaviour objects used by Update are built by the Init overrides, and InitPatrol may
 * leave m_Patrol null, which the 待機 case checks before patrolling.
 */
namespace ZaldaLia
{
    using UnityEngine;
    using UnityEngine.AI;

    /// <summary>
    /// 死刑囚を制御するクラス
    /// </summary>
    public class HangedMan : EnemyControllerDerive_Boss
    {
        // ステート
        private enum State
        {
            /// <summary>
            /// Entry state: the ear search and the Appearance sequence are both checked every frame
            /// until one of them moves the enemy on.
            /// </summary>
            初期動作,   // 初期化された瞬間に入るステート
            待機,
            徘徊,
            追跡,
            攻撃,
            /// <summary>
            /// Entered only through FallDown once HP reaches zero, and left only when the stand-up
            /// behaviour reports completion.
            /// </summary>
            転倒,   // 倒れているステート
        }

        /// <summary>
        /// Assigned in Awake to the instance that woke most recently, giving other code a direct
        /// handle for calls such as Boot.
        /// </summary>
        public static HangedMan instance;

        // 出現クラス
        [System.Serializable]
        public class Appearance
        {
            // ステート
            private enum State
            {
                /// <summary>
                /// Execute handles one of these states per call in declaration order, so choosing
                /// the spawn point and warping to it happen on separate frames.
                /// </summary>
                初期化,
                ワープ,
                待機,
                移動開始,
                移動中,
                移動完了,
            }

            [Header("現在のステート")]
            [SerializeField]
            State m_CurState;
            /// <summary>
            /// Replaced in 初期化 by the integer overload of Random.Range(5, 10), whose upper bound is
            /// exclusive, so the wait is 5 to 9 seconds.
            /// </summary>
            int m_WaitTime = 5;

            /// <summary>
            /// Candidate spawn points. When this is null or empty, GetNearestPosition returns the
            /// agent's own position, so the warp leaves the enemy where it already is.
            /// </summary>
            [Header("初期位置配列")]
            [SerializeField]
            Transform[] m_PosArray;

            Vector3 m_InitPos;       // 初期位置
            Vector3 m_FirstTarget;   // 初期移動先
            /// <summary>
            /// Accumulates delta time during 待機. With m_WaitTime 7, the sequence moves on during
            /// the first frame whose running total reaches 7.0 seconds.
            /// </summary>
            float m_TimeCounter;     // タイムカウンター

            /// <summary>
            /// 実行関数
            /// </summary>
            /// <param name="agent"></param>
            /// <param name="anim"></param>
            /// <param name="hash"></param>
            /// <returns></returns>
            public bool Execute(NavMeshAgent agent, Animator anim, int hash)
            {
                // Returns true only from 移動完了. That state never changes again, so every later call
                // also returns true at once.
                switch (m_CurState)
                {
                    case State.初期化:
                        m_InitPos = GetNearestPosition(agent);   // 初期位置を設定
                        m_WaitTime = Random.Range(5, 10);        // 待機時間を設定
                        m_CurState = State.ワープ;               // ステート移行

                        return false;

                    case State.ワープ:
                        // NavMeshAgent.Warp places the agent directly on the chosen point instead
                        // of pathing to it.
                        agent.Warp(m_InitPos);      // ワープさせる
                        m_CurState = State.待機;    // ステート移行

                        return false;

                    case State.待機:
                        m_TimeCounter += Time.deltaTime;    // タイムカウンターを進める

                        // 一定時間経過で移動開始
                        if (m_TimeCounter >= m_WaitTime)
                        {
                            m_CurState = State.移動開始;
                        }

                        return false;

                    case State.移動開始:
                        // The player's ground position is sampled once here. The agent keeps
                        // heading for this fixed point even if the player moves on.
                        m_FirstTarget = PlayerManager.m_GroundPos;     // 移動先を設定

                        agent.SetDestination(m_FirstTarget);    // 移動を開始させる
                        anim.CrossFade(hash, 0.1f);             // 移動アニメーションを開始させる(歩きで移動する)
                        m_CurState = State.移動中;              // ステート移行

                        return false;

                    case State.移動中:
                        EnemyMoveBlendTreeController.SetFloat(agent, anim);     // ブレンドツリーのパラメータを設定

                        // 移動が完了したなら
                        if (Vector3.SqrMagnitude(m_FirstTarget - agent.transform.position) <= 1.0f)
                        {
                            // Arrival means a squared distance of at most 1, that is within 1
                            // unit. For example, an offset of (0.6, 0, 0.7) gives 0.85 and counts
                            // as arrived.
                            m_CurState = State.移動完了;
                        }

                        return false;

                    case State.移動完了:
                        return true;
                }

                return false;
            }

            /// <summary>
            /// 最寄りの座標を取得する
            /// </summary>
            /// <returns></returns>
            Vector3 GetNearestPosition(NavMeshAgent agent)
            {
                // 座標配列が存在しないなら自身の座標を返す
                if (m_PosArray == null || m_PosArray.Length == 0)
                {
                    return agent.transform.position;
                }

                // プレイヤーに一番近い座標を探す
                float minDist = 10000.0f;
                // minDist starts at 10000 squared units (100 units) and index starts at 0. If
                // every point is more than 100 units from the player, the first array element is
                // returned.
                int index = 0;
                for (int i = 0; i < m_PosArray.Length; i++)
                {
                    float dist = Vector3.SqrMagnitude(PlayerManager.m_GroundPos- m_PosArray[i].position);
                    // Using >= lets a later point win a tie: squared distances of 400, 25 and 25
                    // select index 2.
                    if (minDist >= dist)
                    {
                        minDist = dist;
                        index = i;
                    }
                }
                return m_PosArray[index].position;
            }
        }

        // 現在のステート
        [Header("現在のステート")]
        [SerializeField]
        State m_CurState;

        // 巡回先配列
        [Header("巡回先配列")]
        [SerializeField]
        Transform[] m_PatrolTargetArray;

        // 武器制御
        [Header("武器制御")]
        [SerializeField]
        EnemyWeaponObject_Collider m_Weapon;

        // 出現
        [Header("出現")]
        public Appearance m_Appearance;

        // 聴覚探索
        [Header("聴覚探索")]
        [SerializeField]
        EnemyEarSearchDerive_3 m_EarSearch;

        /// <summary>
        /// 初期化したときに実行される関数
        /// </summary>
        void Awake() => instance = this;

        /// <summary>
        /// 最初に実行される関数
        /// </summary>
        public override void Start()
        {
            // Start and OnEnable run the same base start-up and ear-search setup. OnEnable also
            // runs on every re-enable, so a reactivated instance sets these up again.
            base.Start();

            // HeardGunShoot is handed to the ear search here as its callback, so it can change the
            // state outside the per-state checks in Update.
            m_EarSearch.Init(400, HeardGunShoot, 225, 100);
        }

        /// <summary>
        /// 有効化されたときに実行される関数
        /// </summary>
        void OnEnable()
        {
            base.Start();

            m_EarSearch.Init(400, HeardGunShoot, 225, 100);
        }

        /// <summary>
        /// 更新関数
        /// </summary>
        void Update()
        {
            // Each frame runs only the current state's branch, so a state set here is acted on
            // from the next frame.
            switch (m_CurState)
            {
                // 初期動作ステート
                case State.初期動作:
                    if (m_EarSearch.Execute(transform))
                    {
                        SetState(State.追跡);
                    }

                    // The appearance check runs after the ear search. If both report true in the
                    // same frame, the state ends up as 待機, not 追跡.
                    if (m_Appearance.Execute(m_Agent, m_Anim, EnemyAnimationHashContainer.instance.m_WalkHash))
                    {
                        SetState(State.待機);
                    }
                    break;

                // 待機ステート
                case State.待機:
                    // find is passed into the wait behaviour and is also used below to choose
                    // between patrolling and chasing.
                    bool find = m_EarSearch.Execute(transform);     // 音を探す

                    // 待機できるなら
                    if (m_Wait.Execute(m_Agent, m_Anim, EnemyAnimationHashContainer.instance.m_IdleHash, find))
                    {
                        if (find == false)
                        {
                            // 徘徊できるなら徘徊ステートに移行する
                            if (m_Patrol != null)
                            {
                                // With no patrol behaviour (fewer than two patrol targets), the
                                // enemy stays in 待機 and keeps calling the wait behaviour.
                                SetState(State.徘徊);
                            }
                        }
                        else
                        {
                            // 音がしたら優先して追跡ステートに移行する
                            SetState(State.追跡);
                        }
                    }
                    break;

                // 徘徊ステート
                case State.徘徊:
                    // 音を探す
                    bool search = m_EarSearch.Execute(transform);

                    // 徘徊できるなら
                    if (m_Patrol.Execute(m_Agent, m_Anim, EnemyAnimationHashContainer.instance.m_WalkHash, search))
                    {
                        // 音がしないなら
                        if (!search)
                        {
                            // 待機ステートに移行する
                            SetState(State.待機);
                        }
                        else
                        {
                            // 追跡ステートに移行
                            // 範囲に入ったら優先して追跡ステートに移行する
                            SetState(State.追跡);
                        }
                    }
                    break;

                // 追跡ステート
                case State.追跡:
                    // 攻撃範囲内に入ったかチェック
                    bool enterAttackArea = m_Attack.CheckSqrDist(transform);

                    // 追跡できるなら
                    if (m_Chase.Execute(m_Agent, m_Anim, EnemyAnimationHashContainer.instance.m_RunHash, enterAttackArea, null, out _))
                    {
                        // The chase class is told whether the player is inside attack range. When
                        // it reports true, the enemy starts attacking.
                        SetState(State.攻撃);
                    }
                    break;

                // 攻撃ステート
                case State.攻撃:
                    // 攻撃できるなら
                    if (m_Attack.Execute(m_Agent, m_Anim))
                    {
                        // A finished attack returns to 待機 rather than chase. Pursuit resumes
                        // through the wait state's sound check, a hit or a gunshot.
                        SetState(State.待機);
                    }
                    break;

                // 転倒ステート
                case State.転倒:
                    // 再起動できたなら
                    if (m_FallDown.Execute(m_Agent, m_Anim, EnemyAnimationHashContainer.instance.m_FallDownHash, EnemyAnimationHashContainer.instance.m_StandUpHash))
                    {
                        // The hint runs before the return to 待機, and it shows its message only the
                        // first time.
                        HintDisplay();          // ヒント表示
                        SetState(State.待機);   // 待機ステート
                    }
                    break;
            }
        }

        /// <summary>
        /// Waitの制御準備クラスにて初期化する関数
        /// </summary>
        public override void InitWait()
        {
            // 巡回先配列が存在するなら
            if (m_PatrolTargetArray != null && m_PatrolTargetArray.Length > 1)
            {
                // 待機可能時間を取得する
                EnemyBaseData.WaitTimeRange range = EnemyBaseData.GetWaitTimeRange(EnemyName.死刑囚);

                // 待機時間が固定なら
                if (EnemyBaseData.GetRandomWaitTime(EnemyName.死刑囚) == false)
                {
                    // With a fixed wait time, only range.m_Min is used, while the ranged variant
                    // takes both ends.
                    m_Wait = new EnemyWaitDerive_WaitForFixedTime(range.m_Min);
                }
                else
                {
                    m_Wait = new EnemyWaitDerive_WaitForRangeTime(range.m_Min, range.m_Max);
                }
            }
            else
            {
                // 待機のみのクラスを使用する
                m_Wait = new EnemyWaitDerive_WaitOnly();
            }
        }

        /// <summary>
        /// Patrolの制御準備クラスにて初期化する関数
        /// </summary>
        public override void InitPatrol()
        {
            // 巡回先配列が存在するなら
            if (m_PatrolTargetArray != null && m_PatrolTargetArray.Length > 1)
            {
                // ランダム順の巡回クラスを使用する
                m_Patrol = new EnemyPatrolDerive_RandomOrder(m_PatrolTargetArray);
            }
            else
            {
                // 巡回クラスは使用しない
                m_Patrol = null;
            }
        }

        /// <summary>
        /// Chaseの制御準備クラスにて初期化する関数
        /// </summary>
        public override void InitChase() => m_Chase = new EnemyChaseDerive_PastPoint();

        /// <summary>
        /// Attackの制御準備クラスにて初期化する関数
        /// </summary>
        public override void InitAttack() => m_Attack = new EnemyAttackDerive_Normal(EnemyName.死刑囚, 0, new EnemyWeaponObjectBase[] { m_Weapon });

        /// <summary>
        /// Falterの制御準備クラスにて初期化する関数
        /// </summary>
        public override void InitFalter() { }

        /// <summary>
        /// FallDownの制御準備クラスにて初期化する関数
        /// </summary>
        public override void InitFallDown() => m_FallDown = new EnemyFallDownDerive_StandUp(EnemyName.死刑囚);

        /// <summary>
        /// Deadの制御準備クラスにて初期化する関数
        /// </summary>
        public override void InitDead() { }

        /// <summary>
        /// DamageReceiverの制御準備クラスにて初期化する関数
        /// </summary>
        public override void InitDamageReceiver() => m_DamageReceiver.Initialize();

        /// <summary>
        /// ステートを変更する関数
        /// </summary>
        /// <param name="state"></param>
        void SetState(State state) => m_CurState = state;

        /// <summary>
        /// ダメージを食らった時の処理用関数
        /// </summary>
        public override void DamageEvent(int damage)
        {
            // HP is lowered before the 転倒 check, so hits taken while down still reduce it further.
            m_CurHP -= damage;     // HPを減らす

            // 転倒ステートなら何もしない
            if (m_CurState == State.転倒)
            {
                return;
            }

            // HPが0以下になったら転倒させて終了する
            if (m_CurHP <= 0)
            {
                // Reaching zero does not remove the enemy here. FallDown only ends the current
                // behaviour and switches to 転倒.
                FallDown();
                return;
            }

            // ステートによって分岐する
            switch (m_CurState)
            {
                // A hit that leaves HP above zero turns the initial, idle or patrolling state into
                // chase. Chase and attack keep running unchanged.
                case State.初期動作:
                    SetState(State.追跡);
                    break;

                case State.待機:
                    // タイムカウンターをリセットする
                    m_Wait.Exit();

                    // 一定時間プレイヤーを追跡するステートへ移行する
                    SetState(State.追跡);

                    break;
                case State.徘徊:
                    // 終了
                    m_Patrol.Exit(m_Anim, false);

                    // 一定時間プレイヤーを追跡するステートへ移行する
                    SetState(State.追跡);

                    break;
            }
        }

        /// <summary>
        /// 転倒時の処理用関数
        /// </summary>
        void FallDown()
        {
            // ステートによって分岐する
            switch (m_CurState)
            {
                // Each branch closes the active behaviour before entering 転倒. 初期動作 has no
                // behaviour object of its own to close.
                case State.初期動作:
                    SetState(State.転倒);
                    break;

                case State.待機:
                    // タイムカウンターをリセットする
                    m_Wait.Exit();

                    // 転倒ステートへ移行する
                    SetState(State.転倒);

                    break;

                case State.徘徊:
                    // 終了
                    m_Patrol.Exit(m_Anim, false);

                    // 転倒ステートへ移行する
                    SetState(State.転倒);

                    break;

                case State.追跡:
                    // チェイスステートを終了する
                    m_Chase.Exit(m_Anim);

                    // 転倒ステートに入る
                    SetState(State.転倒);

                    break;

                case State.攻撃:

                    // 攻撃を終了する
                    m_Attack.Exit();

                    // 転倒ステートに入る
                    SetState(State.転倒);

                    break;
            }
        }

        /// <summary>
        /// 銃声を聞いた時に実行される関数
        /// </summary>
        public void HeardGunShoot()
        {
            // 銃声を聞いた時_ステート別
            switch (m_CurState)
            {
                // A gunshot redirects only the initial, idle and patrolling states. Chase, attack
                // and 転倒 ignore it.
                case State.初期動作:
                    SetState(State.追跡);
                    break;
                case State.待機:
                    // 待機のタイマーをリセット
                    m_Wait.Exit();

                    // 追跡ステートへ遷移
                    SetState(State.追跡);

                    break;
                case State.徘徊:

                    // 徘徊を終了する
                    m_Patrol.Exit(m_Anim ,false);

                    // 追跡ステートへ遷移
                    SetState(State.追跡);

                    break;
            }
        }

        /// <summary>
        /// 起動処理
        /// </summary>
        public void Boot()
        {
            // Sets the story flag, forces 待機 and then calls Initialize, so the Appearance sequence
            // is skipped.
            BitCalculator.FlagChange(Flag.刑務所刑場B1F執行室にて死刑囚が動き出した);
            SetState(State.待機);
            Initialize();
        }

        /// <summary>
        /// 不死身らしいというヒントを表示する
        /// </summary>
        void HintDisplay()
        {
            // The flag is set before the message is shown, which keeps the hint to a single
            // showing across repeated stand-ups.
            if (BitCalculator.FlagCheck(Flag.死刑囚ヒント) == false)
            {
                BitCalculator.FlagChange(Flag.死刑囚ヒント);
                GameMessageManager.instance.Display(GameMessage.不死身らしい, true);
            }
        }
    }
}
