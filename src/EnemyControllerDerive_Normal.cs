/*
 * Controls ordinary enemies whose configuration comes from an activator. Init stores the activator
 * and rebuilds every behaviour from it and from EnemyBaseData. It reuses an existing behaviour
 * object when that object already has the required type, and allocates a new one otherwise. HP,
 * name and damage are delegated to the activator, so one controller can be re-initialised for a
 * different spawn. SetState also registers chasing enemies with the pool, while Return, Culling
 * and the escape setters change the state from outside. Subclasses' Update methods handle
 * movement.
 */
using UnityEngine;

namespace ZaldaLia
{
    public class EnemyControllerDerive_Normal : EnemyControllerAbstract     // エネミーコントローラー(通常用)
    {
        // **********ステート**********
        public enum State
        {
            /// <summary>
            /// The explicit 0 makes 待機 the default value of m_CurState until InitState runs.
            /// </summary>
            待機 = 0,             // 待機
            巡回,                 // 巡回
            追跡,                 // 追跡
            攻撃,                 // 攻撃
            怯み,                 // 怯み
            転倒,                 // 転倒
            死亡,                 // 死亡
            帰還,                 // 帰還
            通常逃亡,             // 通常状態で逃走
            這いずり逃亡,         // 這いずり状態で逃走

        }

        [Header("現在のステート")]
        public State m_CurState;        // 現在のステート


        // **********アクティベーター**********
        public EnemyActivatorBase m_Activator;     // アクティベーター

        // 初期化--------------------------------------------------------------------------------------------------
        public void Init(EnemyActivatorBase activator)
        {
            // Must run first, because nearly every following Init method reads m_Activator.
            ApplyActivator(activator);                    // アクティベーター反映

            // Because this goes through SetState, an activator whose initial state is 追跡 is
            // registered with the pool's chasing list immediately.
            InitState();                                  // ステート初期化

            InitHP();                                     // HP初期化

            InitAgent();                                  // ナビのバグを防ぐ

            InitSkin();                                   // スキンチェンジ

            InitWait();                                   // 待機行動

            InitPatrol();                                 // 巡回行動

            InitChase();                                  // 追跡行動

            InitAttack();                                 // 攻撃行動

            InitFalter();                                 // 怯み行動

            InitFallDown();                               // 転倒行動

            InitReturn();                                 // 帰還行動

            InitDead();                                   // 死亡行動 （最初だけ作って以降は使いまわす）

            InitDamageReceiver();                         // ダメージ

            InitSqrVisibleRange();                        // 視認範囲

            InitPositionAndRotation();                    // Agentより前に初期化してはいけない

            InitGameObject();                             // 敵のゲームオブジェクト初期化

            InitSpore();                                  // 胞子

            InitVoice();                                  // ボイスの初期化(これより前に敵名の初期化をしておくこと)
        }

        private void ApplyActivator(EnemyActivatorBase activator)
        {
            m_Activator = activator;
        }

        private void InitState()
        {
            SetState(m_Activator.GetInitialState());
        }
        // HP初期化
        public override void InitHP()
        {
            m_Activator.InitHP();
        }

        // Agent初期化
        public override void InitAgent()
        {
            if (m_Agent == null) return;

            if (m_Agent.updateRotation == true) m_Agent.updateRotation = false;
        }

        // スキンチェンジ
        public virtual void InitSkin()
        {
            EnemySkinChanger.instance.Change(m_Skin, m_Activator.m_EnemyName);
        }

        // 待機行動初期化
        public override void InitWait()
        {
            // 巡回行動がなかったら待機しない
            Transform[] targets = m_Activator.GetPatrolPosArray();

            // The condition reduces to null or empty. With no patrol targets the enemy gets a
            // WaitOnly behaviour; if one already exists, it is reset through Init.
            if (targets == null || targets != null && targets.Length == 0) 
            { 
                if (m_Wait != null && m_Wait is EnemyWaitDerive_WaitOnly) m_Wait.Init();
                else m_Wait = new EnemyWaitDerive_WaitOnly();

                return;
            }


            // 待機時間ランダム判定
            bool randomWaitTime = EnemyBaseData.GetRandomWaitTime(m_Activator.m_EnemyName);

            // 待機行動タイム
            EnemyBaseData.WaitTimeRange waitTimeRange = EnemyBaseData.GetWaitTimeRange(m_Activator.m_EnemyName);

            // オフ
            if (randomWaitTime == false)
            { 
                // Fixed mode uses only m_Min, while range mode passes both m_Min and m_Max. In
                // either case an existing object of the same type is re-initialised instead of
                // replaced.
                if(m_Wait != null && m_Wait is EnemyWaitDerive_WaitForFixedTime)
                    m_Wait.Init(waitTimeRange.m_Min);
                else 
                    m_Wait = new EnemyWaitDerive_WaitForFixedTime(waitTimeRange.m_Min);
            }
            // オン
            else
            {
                if (m_Wait != null && m_Wait is EnemyWaitDerive_WaitForRangeTime)
                    m_Wait.Init(waitTimeRange.m_Min, waitTimeRange.m_Max);
                else
                    m_Wait = new EnemyWaitDerive_WaitForRangeTime(waitTimeRange.m_Min, waitTimeRange.m_Max);
            }
        }

        // 巡回行動初期化
        public override void InitPatrol()
        {
            // 巡回行動がなかったら巡回しない
            Transform[] targets = m_Activator.GetPatrolPosArray();

            // With no targets, m_Patrol becomes null, so any code that patrols must handle a
            // missing patrol; Return checks for this.
            if (targets == null || targets != null && targets.Length == 0) 
            {
                m_Patrol = null;

                return;
            }


            // 巡回ランダム判定
            bool random = m_Activator.GetRandomPatrol();

            // オフ
            if (random == false)
            {
                // Patrol objects are created anew with the activator's targets on every Init
                // rather than reused.
                m_Patrol = new EnemyPatrolDerive_SequentialOrder(targets);
            }
            // オン
            else
            { 
                m_Patrol = new EnemyPatrolDerive_RandomOrder(targets);
            }
        }

        // 追跡行動初期化
        public override void InitChase()
        {
            // 見失う
            if (m_Activator.m_MissOrReturnON == true)
            { 
                // m_MissOrReturnON selects a chase that can lose the player. The same flag also
                // decides whether Return does anything.
                if (m_Chase != null && m_Chase is EnemyChaseDerive_Miss)
                {
                    m_Chase.Init(m_Activator.m_EnemyName);
                }
                else
                {
                    m_Chase = new EnemyChaseDerive_Miss(m_Activator.m_EnemyName);
                }
            }
            // 追跡続ける
            else
            {
                if (m_Chase != null && m_Chase is EnemyChaseDerive_NotMiss)
                {
                    m_Chase.Init();
                }
                else
                {
                    m_Chase = new EnemyChaseDerive_NotMiss();
                }
            }
        }

        // 攻撃行動初期化
        public override void InitAttack()
        {
        }

        // 怯み行動初期化
        public override void InitFalter()
        {
            // Any existing falter object is reused whatever its concrete type. The fall-down and
            // death setups, by contrast, check for a specific type.
            if (m_Falter == null) m_Falter = new EnemyFalterDerive_Normal(GetEnemyName());
            else m_Falter.Init(GetEnemyName());
        }

        // 転倒行動初期化
        public override void InitFallDown()
        {
            if (m_FallDown != null && m_FallDown is EnemyFallDownDerive_StandUp)
            {
                m_FallDown.Init(GetEnemyName());
            }
            else
            {
                m_FallDown = new EnemyFallDownDerive_StandUp(GetEnemyName());
            }
        }
        // 帰還行動初期化
        public virtual void InitReturn()
        {
            if (m_Return == null) 
                m_Return = new EnemyReturnDerive_Normal();
            else 
                m_Return.Init();
        }
        // 死亡行動初期化
        public override void InitDead()
        {
            if (m_Dead != null && m_Dead is EnemyDeadDerive_Erase)
            {
                // Two death animation hashes are supplied. The skin is passed only when a new
                // object is created.
                m_Dead.Init(new int[2] { EnemyAnimationHashContainer.instance.m_DeadBackwardHash, EnemyAnimationHashContainer.instance.m_DeadForwardHash });
            }
            else
            {
                m_Dead = new EnemyDeadDerive_Erase(m_Skin, new int[2] { EnemyAnimationHashContainer.instance.m_DeadBackwardHash, EnemyAnimationHashContainer.instance.m_DeadForwardHash });
            }
        }
        // ダメージ初期化
        public override void InitDamageReceiver()
        {
            m_DamageReceiver.Initialize();
        }

        // 視認範囲初期化
        private void InitSqrVisibleRange()
        {
            // Gives the same result as the base InitSqrVisbleRange, because GetEnemyName also
            // returns the activator's name.
            m_SqrVisibleRange = EnemyBaseData.GetSqrVisibleRange(m_Activator.m_EnemyName);
        }

        // 位置初期化
        public virtual void InitPositionAndRotation()
        {
            if (m_Agent != null)
            {
                // Warp puts the agent at the spawn point instead of pathing it there. Only the
                // forward direction is copied, not the full rotation.
                m_Agent.Warp(m_Activator.transform.position);

                m_Agent.transform.forward = m_Activator.transform.forward;

                return;
            }

            // Without an agent, the transform takes both position and rotation directly.
            transform.SetPositionAndRotation(m_Activator.transform.position, m_Activator.transform.rotation);
        }

        // ゲームオブジェクト初期化
        private void InitGameObject()
        {
            if (enabled == false) enabled = true;

            if (gameObject.activeSelf == false) gameObject.SetActive(true);
        }

        // 胞子初期化
        public virtual void InitSpore() { ; }

        // ボイス初期化
        private void InitVoice()
        {
            // An existing voice of the matching type is kept untouched, along with the AudioSource
            // it was built with. For 特殊, m_Voice is left as it was, which may be null.
            EnemyBaseData.EnemyType enemyType = EnemyBaseData.GetEnemyType(m_Activator.m_EnemyName);

            switch (enemyType)
            {
                case EnemyBaseData.EnemyType.人間男:

                    if (m_Voice != null && m_Voice is EnemyVoiceDerive_Male)
                    {
                        
                    }
                    else
                    {
                        m_Voice = new EnemyVoiceDerive_Male(m_AudioSource);
                    }
                    break;

                case EnemyBaseData.EnemyType.人間女:

                    if (m_Voice != null && m_Voice is EnemyVoiceDerive_Female)
                    {
                       
                    }
                    else
                    {
                        m_Voice = new EnemyVoiceDerive_Female(m_AudioSource);
                    }

                    break;

                case EnemyBaseData.EnemyType.動物:

                    if (m_Voice != null && m_Voice is EnemyVoiceDerive_Animal)
                    {
                        
                    }
                    else
                    {
                        m_Voice = new EnemyVoiceDerive_Animal(m_AudioSource);
                    }

                    break;

                case EnemyBaseData.EnemyType.化物:

                    if (m_Voice != null && m_Voice is EnemyVoiceDerive_Creature)
                    {
                        
                    }
                    else
                    {
                        m_Voice = new EnemyVoiceDerive_Creature(m_AudioSource);
                    }

                    break;

                case EnemyBaseData.EnemyType.特殊:

                  

                    break;
            }
        }

        // ダメージ状態にする
        public override void DamageEvent(int damage)
        {
            // The activator owns the HP, so damage is applied there. Subclasses add their state
            // reactions on top of this.
            m_Activator.Damage(damage);
        }

        // 帰還状態にする
        public override void Return()
        {
            // Enemies configured without miss-or-return ignore this call. Otherwise the state
            // becomes 帰還 and each existing behaviour is exited. The null checks matter because
            // patrol and attack may be missing.
            if (m_Activator.m_MissOrReturnON == false) return;

            SetState(State.帰還);

            if (m_Wait != null) m_Wait.Exit();

            if (m_Patrol != null) m_Patrol.Exit(m_Anim, false);

            if (m_Chase != null) m_Chase.Exit(m_Anim);

            if (m_Attack != null) m_Attack.Exit();
        }

        // 死亡扱いにして非アクティブにする
        public override void Culling()
        {
            // A dead enemy is never culled. Otherwise the object is switched off and the
            // activator's Restart is called.
            if (m_CurState == State.死亡) return;

            gameObject.SetActive(false);

            m_Activator.Restart();
        }

        // ステート変更
        public void SetState(State state)
        {
            // Every call with 追跡 registers with EnemyPoolSystem, even when the state was already
            // 追跡. Other states register nothing.
            m_CurState = state;

            // 敵プールの追跡リストに追加する
            if (state == State.追跡) EnemyPoolSystem.instance.AddToChasingList(this);
        }

        // ***基本的メソッド***----------------------------------------------------------------------------------------------------------
        // 敵名を返す
        public override EnemyName GetEnemyName()
        {
            return m_Activator.m_EnemyName;
        }

        // HPを返す
        public override int GetCurrentHP()
        {
            return m_Activator.m_CurHp;
        }

        // 追跡行動(予定)をするか
        public override bool GetChasingState()
        {
            // 攻撃 counts as chasing too, so an enemy that is attacking is still reported as
            // pursuing.
            if (m_CurState == State.追跡 || m_CurState == State.攻撃) return true;
            else return false;
        }

        // 通常状態で逃げる
        public override void SetNormalEscapeState()
        {
            // An enemy that is already crawling cannot drop back to a normal escape. The state is
            // written directly, bypassing SetState.
            if (m_CurState == State.死亡 || m_CurState == State.這いずり逃亡) return ;

            m_CurState = State.通常逃亡;
        }

        // 這いずり状態で逃げる
        public override void SetCrawlingEscapeState()
        {
            // A crawling escape overrides every state except 死亡.
            if (m_CurState == State.死亡) return;

            m_CurState = State.這いずり逃亡;
        }

        // 初期化待機用
        public override void Initialize() { ; }


        // 強制ステートChange
        public void ForcedStateChange(EnemyChaseAbstract.State chaseState, EnemyAttackAbstract.State attackState)
        {
            // The null checks allow this call even before an attack exists, since the base
            // InitAttack never creates one.
            if (m_Chase != null) m_Chase.SetState(chaseState);

            if (m_Attack != null) m_Attack.SetState(attackState);
        }
    }
}
