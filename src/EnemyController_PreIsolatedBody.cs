/*
 * Runs an enemy that splits in two once its HP falls to a threshold. InitHP sets m_SeparateHP to
 * half the initial HP, and each non-fatal hit calls Separate. Separate plays the blood particle,
 * drops this body's damage receiver, enables the MASK shader keyword, sets 転倒 and spawns an
 * EnemyController_SeparatedBody at m_SeparatedBodyTargetPos, initialised with the same activator.
 * While in 転倒, Update plays the fall-down and then disables this component, and DamageEvent,
 * SetNormalEscapeState and Culling all return early. Otherwise it follows the usual wait, patrol,
 * chase, attack, falter, return and escape states.
 */
using UnityEngine;
using UnityEngine.AI;

namespace ZaldaLia
{
    /////////////////////////////////////////////////////////////////////////////

    public class EnemyController_PreIsolatedBody : EnemyControllerDerive_Normal
    {
        [Header("視点")]
        [SerializeField]
        Transform m_Eye;

        [Header("武器切替")]
        [SerializeField]
        EnemyWeaponSwitcher m_Switcher;

        /// <summary>
        /// Index 0 is used only for 男性囚人 and index 1 for every other enemy name, so the array needs
        /// both entries.
        /// </summary>
        [Header("分離後コントローラー(アセット)/0:男,1:女")]
        [SerializeField]
        EnemyController_SeparatedBody[] m_SeparatedBodyController;

        [Header("分離後出現位置")]
        public Transform m_SeparatedBodyTargetPos;

        /// <summary>
        /// Start value only; InitHP overwrites it.
        /// </summary>
        int m_SeparateHP = 500;

        /// <summary>
        /// Played once, when the body splits.
        /// </summary>
        [Header("大出血")]
        [SerializeField]
        ParticleSystem m_Particle;

        //////////

        private void Update()
        {
            switch(m_CurState)
            {
                case State.待機:
                {
                    // 視野内探索
                    bool found = EnemyEyeSearch.Execute(transform, m_Eye, m_SqrVisibleRange);

                    // found decides the next state once Execute returns true: 巡回 if unseen,
                    // otherwise the found voice and 追跡.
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
                            // Losing the target leads to 待機, not 帰還.
                            SetState(State.待機);
                        }
                    }
                }
                break;
                

                //////////
              
                case State.攻撃:
                {
                    if (m_Attack.Execute(m_Agent, m_Anim))
                    {
                        // A finished attack returns to 追跡, which re-tests the range every frame.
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
                    // 分離後は自コントローラー停止 : EnemyController_SeparatedBody.cs
                    if (m_FallDown.Execute(m_Agent, m_Anim, EnemyAnimationHashContainer.instance.m_FallDownHash))
                    {
                        // Disabling the component stops Update once the fall-down finishes; the
                        // spawned separated body has its own controller.
                        enabled = false;
                    }
                }
                break;

                //////////

                case State.死亡: 
                {
                    // Death reuses the fall-down hash as its animation and ignores the result, so
                    // the state stays 死亡.
                    m_Dead.Execute
                    (m_Agent, m_Anim, 
                    EnemyAnimationHashContainer.instance.m_FallDownHash, 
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

                //////////

                case State.通常逃亡:
                {
                    // Update ends here either way, so the escape continues every frame until
                    // something else changes the state.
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
            }
        }

        //////////

        // アクティベーター情報 -> 自情報
        public void Initialize(EnemyActivatorBase activator)
        {
            // アクティベーター特有情報 -> 基本情報
            Init(activator);
        }

        // HP(分離判定を追加)
        public override void InitHP()
        {
            // The base HP setup runs first. The threshold then uses integer division of the
            // initial HP, so 301 gives 150 and 1 gives 0.
            base.InitHP();

            // 分離状態に移行するHP(初期値の半分)
            m_SeparateHP = EnemyBaseData.GetInitialHP(m_Activator.m_EnemyName) / 2;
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
                // The weapon from m_Switcher becomes a one-element array. An existing
                // EnemyAttackDerive_Normal is re-initialised; anything else is replaced.
                m_Attack.Init(m_Activator.m_EnemyName, 0, weaponArray);
            }

            // ポインタ生成
            else
            {
                m_Attack = new EnemyAttackDerive_Normal(m_Activator.m_EnemyName, 0, weaponArray);
            }
        }

        // 転倒状態:アニメーション終了時の挙動(分離 : EnemyFallDownDerive_FallDownOnly.cs)
        public override void InitFallDown()
        {
            // ポインタ再利用
            if(m_FallDown != null && m_FallDown is EnemyFallDownDerive_FallDownOnly)
            {
                // Built with the enemy name from GetEnemyName rather than read from m_Activator
                // directly.
                m_FallDown.Init(GetEnemyName());
            }

            // ポインタ生成
            else
            {
                // A null or differently typed m_FallDown is replaced with a new
                // EnemyFallDownDerive_FallDownOnly.
                m_FallDown = new EnemyFallDownDerive_FallDownOnly(GetEnemyName());
            }
        }

        // 被弾
        public override void DamageEvent(int damage)
        {
            // 死亡(正常状態から逃亡状態で死亡した場合も含む) < 転倒状態 : EnemyController_SeparatedBody.cs
            if (m_CurState == State.転倒 || m_CurState == State.死亡)
            {
                // Once split (転倒) or dead, hits change nothing, not even HP.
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

                // A fatal hit returns before Separate, so a hit that reaches zero kills instead of
                // splitting.
                return;
            }

            // 被ダメージ時の声
            m_Voice.DamageVoice();

            // 分離HP判定
            if(Separate())
            {
                // The damage voice has already played for the splitting hit; no exit or transition
                // runs, and the state stays 転倒.
                return;
            }

            // 逃亡中遷移阻止(逃亡中に「待機」「戻り」「転倒」「死亡」に遷移せず倒せてしまうため)
            if(m_CurState == State.這いずり逃亡)
            {
                // A crawling enemy takes the HP loss and plays the damage voice but skips the exit
                // and transition below, so it keeps crawling.
                return;
            }

            // 現状態からの<退出>
            switch(m_CurState)
            {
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
                    // An attack is always exited by a non-fatal hit here; no roll decides whether
                    // it continues.
                    m_Attack.Exit();
                }
                break;
                
                //////////                
                case State.怯み:
                {
                    m_Falter.Exit();
                }
                break;

                //////////              
                case State.転倒:
                {
                    m_FallDown.Exit();
                }
                break;

                //////////

                case State.帰還:
                {                    
                    m_Return.Exit();
                }
                break;

                //////////
                
                case State.通常逃亡:
                {

                }
                // A hit during 通常逃亡 exits nothing here and then moves to 怯み or 追跡, which ends the
                // escape.
                break;

                //////////
                
                case State.這いずり逃亡:
                {

                }
                break;
            }

            // 現状態からの<移行>
            // 怯み
            if (m_Falter.Random())
            {
                // Only falter is rolled; 転倒 is entered only through the split.
                SetState(State.怯み);
            }

            // 体力残存/無巡回
            else
            {
                SetState(State.追跡);
            }
        }

        // 分離判定
        private bool Separate()
        {            
            // Tested after the death check on every non-fatal hit. Because it sets 転倒, the guard
            // at the top of DamageEvent keeps later hits from reaching it while that state holds.
            if (m_Activator.CheckHP(m_SeparateHP))
            {             
                // 大出血
                m_Particle.Play();

                // 当たり判定不使用化
                EnemyDamageReceiverContainer.instance.RemoveFromCloneList(m_DamageReceiver);

                // マスク有効化
                m_Skin.material.EnableKeyword("MASK");

                // 上下分離状態
                SetState(State.転倒);

                // 分離後コントローラー出現(インスタンス化 + 初期化)
                EnemyController_SeparatedBody sepBodyCtrl;

                if (m_Activator.m_EnemyName == EnemyName.男性囚人)
                {
                    // Instantiate clones the prefab asset at the target transform's position and
                    // rotation, leaving this body where it is.
                    sepBodyCtrl = Instantiate(m_SeparatedBodyController[0], m_SeparatedBodyTargetPos.position, m_SeparatedBodyTargetPos.rotation);
                }

                else
                {
                    sepBodyCtrl = Instantiate(m_SeparatedBodyController[1], m_SeparatedBodyTargetPos.position, m_SeparatedBodyTargetPos.rotation);
                }

                // The clone gets this enemy's activator object, so its Init reads the same
                // activator data as this body.
                sepBodyCtrl.Initialize(m_Activator);

                return true;
            }

            // The check failed, so DamageEvent goes on to the crawl guard and the normal reaction.
            return false;
        }

        // 通常逃亡状態(分離中は無視)
        public override void SetNormalEscapeState()
        {
            // 分離状態
            if (m_CurState == State.転倒)
            {
                // Ignored once split, so a split enemy never switches to 通常逃亡.
                return;
            }

            // 通常逃亡状態
            base.SetNormalEscapeState();
        }

        // 這いずり逃亡状態(死亡中/分離HP到達時は無視)
        public override void SetCrawlingEscapeState()
        {
            // 死亡状態 || 分離HP判定
            if (m_CurState == State.死亡 || m_Activator.CheckHP(m_SeparateHP))
            {
                // Refused when dead or when the separation HP check holds. Otherwise m_CurState is
                // set directly, bypassing SetState, and the crawl guard in DamageEvent then skips
                // the reaction on later non-fatal, non-splitting hits.
                return;
            }

            // 這いずり逃亡状態
            m_CurState = State.這いずり逃亡;
        }

        // 当たり判定
        public override void Culling()
        {
            // 分離中は不使用
            if (m_CurState == State.転倒)
            {
                // Culling is skipped for as long as the body stays split.
                return;
            }

            // 当たり判定
            base.Culling();
        }
    }
}
