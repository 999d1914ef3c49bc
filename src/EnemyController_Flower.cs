/*
 * Drives a stationary enemy that loops between 待機 and 攻撃, each state ending when its Execute
 * returns true; every other state falls to the default case, which runs m_Dead. The agent, patrol,
 * chase, falter and fall-down setup overrides are left empty. InitWait picks a fixed or ranged
 * wait from EnemyBaseData, and DamageEvent only lowers HP and switches to 死亡 at zero.
 */
using UnityEngine;

namespace ZaldaLia
{
    /////////////////////////////////////////////////////////////////////////////

    public class EnemyController_Flower : EnemyControllerDerive_Normal
    {
        /// <summary>
        /// Passed whole to the animation-only attack built in InitAttack.
        /// </summary>
        [Header("武器配列")]
        [SerializeField]
        EnemyWeaponObjectBase[] m_WeaponArray;

        //////////

        private void Update()
        {
            switch(m_CurState)
            {
                case State.待機:
                {
                    // Passes false where the sighted controllers pass their sight result.
                    if (m_Wait.Execute(m_Anim, EnemyAnimationHashContainer.instance.m_IdleHash, false))
                    {
                        SetState(State.攻撃);
                    }
                }
                break;                

                //////////

                case State.攻撃:
                {
                    if (m_Attack.Execute(m_Anim))
                    {
                        SetState(State.待機);
                    }
                }
                break;

                //////////

                default: 
                {
                    // Any state other than 待機 and 攻撃 lands here; within this file, 死亡 is the only
                    // other state set. Once Execute returns true the component is disabled, so
                    // Update stops calling it.
                    if (m_Dead.Execute(m_Anim, m_Attack, m_Activator.m_EnemyName, m_Activator.m_EnemyId, m_DamageReceiver))
                    {
                        enabled = false;
                    }
                }
                break;
            }
        }

        //////////

        public void Init(EnemyActivator_Flower activator)
        {
            // アクティベータ特有情報 -> 基本情報
            base.Init(activator);
        }

        // エージェント不使用
        public override void InitAgent()
        {

        }

        // 待機状態
        public override void InitWait()
        {
            // ランダム挙動有無/時間範囲
            bool useRandomTime = EnemyBaseData.GetRandomWaitTime(m_Activator.m_EnemyName);
            // Both limits are read up front, but the fixed-time branch uses only m_Min. For a
            // range of 2 to 5, a non-random enemy waits on 2 and a random one gets both values.
            EnemyBaseData.WaitTimeRange timeRange = EnemyBaseData.GetWaitTimeRange(m_Activator.m_EnemyName);

            // [待機時間指定]ポインタ生成
            if (useRandomTime == false)
            {
                // ポインタ再利用
                if(m_Wait != null && m_Wait is EnemyWaitDerive_WaitForFixedTime)
                {
                    m_Wait.Init(timeRange.m_Min);
                }

                // ポインタ生成
                else
                {
                    // A wait object of the other type fails the type test and is replaced rather
                    // than reused.
                    m_Wait = new EnemyWaitDerive_WaitForFixedTime(timeRange.m_Min);
                }
            }

            // [待機時間範囲]ポインタ生成
            else
            {
                // ポインタ再利用
                if(m_Wait != null && m_Wait is EnemyWaitDerive_WaitForRangeTime)
                {
                    m_Wait.Init(timeRange.m_Min, timeRange.m_Max);
                }

                // ポインタ生成
                else
                {
                    m_Wait = new EnemyWaitDerive_WaitForRangeTime(timeRange.m_Min, timeRange.m_Max);
                }
            }
        }

        // 巡回状態不使用
        public override void InitPatrol()
        {

        }

        // 追跡状態不使用
        public override void InitChase()
        {

        }

        // 攻撃状態
        public override void InitAttack()
        {
            // ポインタ再利用
            if(m_Attack != null && m_Attack is EnemyAttackDerive_AnimationOnly)
            {
                m_Attack.Init(m_Activator.m_EnemyName, 0, m_WeaponArray);
            }

            // ポインタ生成
            else
            {
                m_Attack = new EnemyAttackDerive_AnimationOnly(m_Activator.m_EnemyName, 0, m_WeaponArray);
            }
        }

        // 怯み不使用
        public override void InitFalter()
        {

        }

        // 転倒不使用
        public override void InitFallDown()
        {

        }

        // 消去不使用
        public override void InitDead()
        {
            // ポインタ再利用
            if(m_Dead != null && m_Dead is EnemyDeadDerive_NoErase)
            {
                // Death reuses or builds a no-erase handler whose only animation entry is the dead
                // hash.
                m_Dead.Init(new int[] { EnemyAnimationHashContainer.instance.m_DeadHash });
            }

            // ポインタ生成
            else
            {
                m_Dead = new EnemyDeadDerive_NoErase(new int[] { EnemyAnimationHashContainer.instance.m_DeadHash });
            }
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
                // No voice, exit or stagger follows a hit; damage changes state only when HP
                // reaches zero.
                SetState(State.死亡);
            }
        }        

        // 通常逃亡状態
        public override void SetNormalEscapeState()
        {
            // 不使用
        }

        // 這いずり逃亡状態
        public override void SetCrawlingEscapeState()
        {
            // 不使用
        }
    }
}
