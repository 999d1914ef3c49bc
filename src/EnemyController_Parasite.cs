/*
 * Runs a sighted enemy that waits, patrols, chases at walking pace and attacks with m_WeaponArray,
 * while a spore particle plays whose colour InitSpore sets from the enemy name. Losing the target
 * sends it to 待機, and hits never cause 転倒. A non-fatal hit always exits the current state and
 * rolls only for falter. Death stops the particle, and OnValidate forces the GameObject inactive
 * in the editor.
 */
using UnityEngine;
using UnityEngine.AI;

namespace ZaldaLia
{
    /////////////////////////////////////////////////////////////////////////////

    public class EnemyController_Parasite : EnemyControllerDerive_Normal
    {
        /// <summary>
        /// Sight origin for EnemyEyeSearch and for m_Chase.Execute.
        /// </summary>
        [Header("視線")]
        [SerializeField]
        Transform m_Eye;

        /// <summary>
        /// Public, and passed unchanged to the attack object in InitAttack.
        /// </summary>
        [Header("武器配列")]
        public EnemyWeaponObjectBase[] m_WeaponArray;

        /// <summary>
        /// Its renderer is recoloured in InitSpore, and the system is stopped on death.
        /// </summary>
        [Header("パーティクル(胞子)")]
        [SerializeField]
        ParticleSystem m_Particle;

        //////////

        public void Update()
        {
            // There is no case for 転倒 or the escape states, so those states would do nothing here.
            switch(m_CurState)
            {
                case State.待機:
                {
                    // 視野内探索
                    bool found = EnemyEyeSearch.Execute(transform, m_Eye, m_SqrVisibleRange);

                    // found is taken before Execute. Once Execute returns true, it picks 巡回, or
                    // the found voice and 追跡.
                    if (m_Wait.Execute(m_Agent, m_Anim, EnemyAnimationHashContainer.instance.m_IdleHash, found))
                    {
                        if (!found)
                        {
                            SetState(State.巡回);
                        }

                        else
                        {
                            // プレイヤー発見時の声(通常のみ)
                            m_Voice.FoundVoice();

                            SetState(State.追跡);
                        }
                    }
                }
                break;                

                //////////

                case State.巡回:
                {
                    // 視野内探索
                    bool found = EnemyEyeSearch.Execute(transform, m_Eye, m_SqrVisibleRange);

                    if (m_Patrol.Execute(m_Agent, m_Anim, EnemyAnimationHashContainer.instance.m_WalkHash, found))
                    {
                        if (!found)
                        {
                            SetState(State.待機);
                        }

                        else
                        {
                            // プレイヤー発見時の声(通常のみ)
                            m_Voice.FoundVoice();

                            SetState(State.追跡);
                        }
                    }
                }
                break;

                //////////

                case State.追跡:
                {
                    // 攻撃評価(範囲内/範囲外)
                    bool existInRange = m_Attack.CheckSqrDist(transform);

                    // The chase plays the walk animation, not the run animation used by 帰還.
                    if (m_Chase.Execute(m_Agent, m_Anim, EnemyAnimationHashContainer.instance.m_WalkHash, existInRange, m_Eye, out bool miss))
                    {
                        if (!miss)
                        {
                            // 攻撃時の声(通常のみ)
                            m_Voice.AttackVoice();

                            SetState(State.攻撃);
                        }

                        // 見失いあり
                        else
                        {
                            // A lost target leads to 待機 rather than 帰還. Nothing in this file sets
                            // 帰還, so the 帰還 case below is reached only if other code sets it.
                            SetState(State.待機);
                        }
                    }
                }
                break;
                
                //////////

                case State.攻撃:
                {
                    // A finished attack returns to 追跡, which re-tests the range every frame.
                    if (m_Attack.Execute(m_Agent, m_Anim))
                    {
                        SetState(State.追跡);
                    }
                }
                break;

                //////////

                case State.怯み: 
                {
                    if (m_Falter.Execute(m_Agent, m_Anim, EnemyAnimationHashContainer.instance.m_FalterHash))
                    {
                        SetState(State.追跡);
                    }
                }
                break;

                //////////

                case State.死亡: 
                {
                    // Death uses the forward-dead animation hash; the result is ignored and the
                    // state stays 死亡.
                    m_Dead.Execute
                    (m_Agent, m_Anim, 
                    EnemyAnimationHashContainer.instance.m_DeadForwardHash, 
                    m_Attack, m_Activator.m_EnemyName, m_Activator.m_EnemyId, m_DamageReceiver);
                }
                break;

                //////////

                case State.帰還:
                {
                    if (m_Return.Execute(m_Activator.transform, m_Agent, m_Anim, EnemyAnimationHashContainer.instance.m_RunHash))
                    {
                        // Without a patrol object the enemy goes back to 待機.
                        if (m_Patrol == null)
                        {
                            SetState(State.待機);
                        }

                        else
                        {
                            SetState(State.巡回);
                        }
                    }
                }               
                break;
            }
        }

        //////////

        public void Initialize(EnemyActivator_Parasite activator)
        {
            // アクティベーター特有情報 -> 基本情報
            Init(activator);
        }

        // 攻撃状態
        public override void InitAttack()
        {
            // ポインタ再利用
            if(m_Attack != null && m_Attack is EnemyAttackDerive_Normal)
            {
                // An existing EnemyAttackDerive_Normal is re-initialised; otherwise a new one is
                // made.
                m_Attack.Init(m_Activator.m_EnemyName, 0, m_WeaponArray);
            }
            
            // ポインタ生成
            else
            {
                m_Attack = new EnemyAttackDerive_Normal(m_Activator.m_EnemyName, 0, m_WeaponArray);
            }
        }

        // 胞子
        public override void InitSpore()
        {
            // カラー切替
            SporeSwitcher.Switch(m_Particle.GetComponent<ParticleSystemRenderer>(), m_Activator.m_EnemyName);
        }

        // 被弾
        public override void DamageEvent(int damage)
        {
            // 死亡(正常状態から逃亡状態で死亡した場合も含む)
            if (m_CurState == State.死亡)
            {
                return;
            }

            // HP減算
            base.DamageEvent(damage);

            // 死亡
            if (m_Activator.CheckHP(0))
            {
                // 死亡時の声
                m_Voice.DeadVoice();

                // 死亡状態
                SetState(State.死亡);

                // Stopped after SetState so the spores end with the death; the return skips the
                // damage voice and the transition.
                m_Particle.Stop();

                return;
            }

            // 被ダメージ時の声
            m_Voice.DamageVoice();

            // 現状態からの<退出>
            switch(m_CurState)
            {
                // Every listed state is exited, 攻撃 and 怯み included, so any non-fatal hit
                // interrupts an attack.
                case State.待機:
                {
                    m_Wait.Exit();
                }
                break;

                //////////

                case State.巡回:
                {
                    m_Patrol.Exit(m_Anim, false);
                }
                break;

                //////////

                case State.追跡:
                {
                    m_Chase.Exit(m_Anim);
                }
                break;

                //////////

                case State.怯み:
                {
                    // A hit during 怯み exits it, and the roll below may put the enemy straight back
                    // into 怯み.
                    m_Falter.Exit();
                }
                break;

                //////////

                case State.帰還:
                {                    
                    m_Return.Exit();
                }
                break;

                //////////

                case State.攻撃:
                {
                    m_Attack.Exit();
                }
                break;
            }

            // 現状態からの<移行>
            if (m_Falter.Random())
            {
                // Only falter is rolled; failing it sends the enemy to 追跡 even if it was attacking
                // or patrolling.
                SetState(State.怯み);
            }

            // 体力残存/無巡回
            else
            {
                SetState(State.追跡);
            }
        }

        //////////

        private void OnValidate()
        {
            // 出現状態は強制解除
            if (gameObject.activeSelf)
            {
                // Deactivates the object whenever the editor validates it, so it stays inactive
                // until something activates it at run time.
                gameObject.SetActive(false);
            }
        }

        //////////

        // 通常逃亡状態 : 不使用

        // 這いずり逃亡状態 : 不使用
    }
}
