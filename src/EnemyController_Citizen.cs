/*
 * Runs a per-frame state machine for a sighted, armed enemy. Update dispatches on m_CurState to
 * one state object (m_Wait, m_Patrol, m_Chase, m_Attack, m_Falter, m_FallDown, m_Return, m_Dead)
 * and changes state when that object's Execute returns true. DamageEvent is the other entry point:
 * after the base subtracts HP, it enters 死亡 at zero, or else exits the current state and picks 転倒,
 * 怯み or 追跡 by random rolls. InitAttack builds a one-weapon attack from the weapon switcher. The
 * escape states are entered only through SetNormalEscapeState and SetCrawlingEscapeState.
 */
using UnityEngine;
using UnityEngine.AI;

namespace ZaldaLia
{
    /////////////////////////////////////////////////////////////////////////////

    public class EnemyController_Citizen : EnemyControllerDerive_Normal
    {
        /// <summary>
        /// Sight origin, passed to EnemyEyeSearch in 待機 and 巡回 and to m_Chase.Execute in 追跡.
        /// </summary>
        [Header("目")]
        public Transform m_Eye;

        /// <summary>
        /// Picks the weapon object in InitAttack from the activator's weapon name; the attack
        /// receives it as a one-element array.
        /// </summary>
        [Header("武器切替")]
        [SerializeField]
        EnemyWeaponSwitcher m_Switcher;

        //////////

        public void Update()
        {
            // Any state value without a case here does nothing in Update.
            switch(m_CurState)
            {
                case State.待機:
                {
                    // 視野内探索
                    bool found = EnemyEyeSearch.Execute(transform, m_Eye, m_SqrVisibleRange);

                    // found is computed every frame before Execute. Once Execute returns true, it
                    // chooses the next state: 巡回 if the player was not seen, otherwise the found
                    // voice and 追跡.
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

                    // Same pattern as 待機 with the two states swapped, so an enemy that sees no one
                    // alternates between waiting and patrolling.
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

                    // The out value miss is read only when Execute returns true. False means the
                    // player is in attack range, so the attack voice plays and the state becomes
                    // 攻撃. True sends the enemy back through 帰還.
                    if (m_Chase.Execute(m_Agent, m_Anim, EnemyAnimationHashContainer.instance.m_RunHash, existInRange, m_Eye, out bool miss))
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
                            SetState(State.帰還);
                        }
                    }
                }
                break;
                

                //////////
              
                case State.攻撃:
                {
                    // A finished attack always returns to 追跡, which re-tests the attack range
                    // every frame before attacking again.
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

                case State.転倒:
                {
                    if (m_FallDown.Execute
                        (m_Agent, m_Anim, EnemyAnimationHashContainer.instance.m_FallDownHash, EnemyAnimationHashContainer.instance.m_StandUpHash))
                    {
                        SetState(State.追跡);
                    }
                }
                break;

                //////////

                case State.帰還:
                {
                    if (m_Return.Execute(m_Activator.transform, m_Agent, m_Anim, EnemyAnimationHashContainer.instance.m_RunHash))
                    {
                        // Enemies without a patrol object go back to 待機 instead of 巡回.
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

                //////////

                case State.通常逃亡:
                {
                    // Update ends here whether or not Execute returns true, so the enemy stays in
                    // 通常逃亡 and m_Return.Execute runs again next frame. The crawling case below
                    // works the same way with the crawl animation.
                    if (m_Return.Execute(m_Activator.transform, m_Agent, m_Anim, EnemyAnimationHashContainer.instance.m_RunHash))
                    {
                        return;
                    }
                }
                break;

                //////////

                case State.這いずり逃亡:
                {
                    if (m_Return.Execute(m_Activator.transform, m_Agent, m_Anim, EnemyAnimationHashContainer.instance.m_CrawlingHash))
                    {
                        return;
                    }
                }
                break;

                //////////

                case State.死亡: 
                {
                    // Runs every frame with its result ignored; no case in Update leaves 死亡.
                    m_Dead.Execute
                    (m_Agent, m_Anim, 
                    EnemyAnimationHashContainer.instance.m_FallDownHash, 
                    m_Attack, m_Activator.m_EnemyName, m_Activator.m_EnemyId, m_DamageReceiver);
                }
                break;
            }
        }

        //////////

        // アクティベーター情報 -> 自情報
        public virtual void Initialize<T>(T activator) where T : EnemyActivatorBase
        {
            // アクティベーター情報 -> 基本情報
            Init(activator);
        }

        // 攻撃状態
        public override void InitAttack()
        {
            // 武器切替
            m_Switcher.Switch(m_Activator.GetWeaponName(), out EnemyWeaponObjectBase weapon);

            // 武器配列生成
            EnemyWeaponObjectBase[] weaponArray = new EnemyWeaponObjectBase[] { weapon };

            // ポインタ再利用
            if(m_Attack != null && m_Attack is EnemyAttackDerive_Normal)
            {
                // An existing EnemyAttackDerive_Normal is re-initialised with the new weapon
                // array; a null or differently typed m_Attack is replaced with a new one.
                m_Attack.Init(m_Activator.m_EnemyName, 0, weaponArray);
            }

            // ポインタ生成
            else
            {
                m_Attack = new EnemyAttackDerive_Normal(m_Activator.m_EnemyName, 0, weaponArray);
            }
        }

        // 被弾
        public override void DamageEvent(int damage)
        {
            // 死亡(正常状態から逃亡状態で死亡した場合も含む)
            if (m_CurState == State.死亡)
            {
                // A dead enemy takes no further HP loss, voice or state change.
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

                // Returning here skips the damage voice and the whole exit-and-transition step
                // below.
                return;
            }

            // 被ダメージ時の声
            m_Voice.DamageVoice();

            // 現状態からの<退出>
            switch(m_CurState)
            {
                // Only 待機, 巡回, 追跡 and 帰還 are exited and fall through to the transition. Every
                // other case returns and keeps its current state.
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

                case State.攻撃:
                {
                    // 転倒
                    if (m_FallDown.Random())
                    {
                        // In 攻撃 the same two rolls are made, but the attack is exited only when
                        // one of them succeeds. If both fail, the attack simply carries on.
                        m_Attack.Exit();

                        SetState(State.転倒);

                        return;
                    }
                    
                    // 怯み
                    else if (m_Falter.Random())
                    {
                        m_Attack.Exit();

                        SetState(State.怯み);

                        return;
                    }
                    
                    // 状態固持
                    else
                    {
                        return;
                    }
                }             

                //////////

                case State.怯み:
                {
                    return;
                }

                //////////

                case State.帰還:
                {                    
                    m_Return.Exit();
                }
                break;

                //////////

                case State.転倒:
                {
                    return;
                }

                //////////
                
                case State.通常逃亡:
                {
                    return;
                }

                //////////
                
                case State.這いずり逃亡:
                {
                    return;
                }

                //////////

                case State.死亡:
                {
                    return;
                }

                //////////

                default:
                {
                    return;
                }
            }

            // 現状態からの<移行>
            // 転倒
            if (m_FallDown.Random())
            {
                // Fall-down is rolled first, and falter only if that fails, so a successful
                // fall-down roll wins. If both fail, a hit on a waiting or patrolling enemy starts
                // a chase.
                SetState(State.転倒);
            }

            // 怯み
            else if (m_Falter.Random())
            {
                SetState(State.怯み);
            }

            // 体力残存/無巡回
            else
            {
                SetState(State.追跡);
            }
        }

        // 通常逃亡状態
        public override void SetNormalEscapeState()
        {
            // Sets the state directly, without the Exit call on the current state object that
            // DamageEvent makes.
            SetState(State.通常逃亡);
        }

        // 這いずり逃亡状態
        public override void SetCrawlingEscapeState()
        {
            SetState(State.這いずり逃亡);
        }
    }
}
