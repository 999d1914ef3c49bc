/*
 * Controls the half spawned by the split. Initialize passes the shared activator to Init,
 * registers this body's damage receiver and sets the audio volume from the SE setting. The body
 * then waits in 待機 for the separate animation and alternates between 追跡 and 攻撃 until its HP
 * reaches zero. Its chase cannot lose the target, skin setup is skipped, its position comes from
 * the activator's init transform, and death uses an erasing handler.
 */
using UnityEngine;
using UnityEngine.AI;

namespace ZaldaLia
{
    /////////////////////////////////////////////////////////////////////////////

    public class EnemyController_SeparatedBody : EnemyControllerDerive_Normal
    {
        /// <summary>
        /// Handed unchanged to the attack object in InitAttack.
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
                    // 移行条件:着地アニメーション終了(EnemyWaitDerive_WaitForFallToGround.cs)
                    if (m_Wait.Execute(m_Agent, m_Anim, EnemyAnimationHashContainer.instance.m_SeparateHash, false))
                    {
                        // false is passed where the sighted controllers pass their sight result,
                        // and 追跡 is the only way out of 待機.
                        SetState(State.追跡);
                    }                
                }
                break;

                //////////

                case State.追跡:
                {
                    // 攻撃評価(範囲内/範囲外)
                    bool existInRange = m_Attack.CheckSqrDist(transform);

                    // No eye is passed and miss is never read, so any true result from the chase
                    // starts an attack with the attack voice.
                    if (m_Chase.Execute(m_Agent, m_Anim, EnemyAnimationHashContainer.instance.m_WalkHash, existInRange, null, out bool miss))
                    {
                        // 攻撃時の声
                        m_Voice.AttackVoice();

                        SetState(State.攻撃);
                    }
                }
                break;
                

                //////////
              
                case State.攻撃:
                {
                    if (m_Attack.Execute(m_Agent, m_Anim))
                    {
                        // A finished attack returns to 追跡.
                        SetState(State.追跡);
                    }
                }
                break;

                //////////

                case State.死亡: 
                {
                    // Runs every frame in 死亡 with its result ignored.
                    m_Dead.Execute
                    (m_Agent, m_Anim, 
                    -1,     // 停止アニメーションなし
                    m_Attack, m_Activator.m_EnemyName, m_Activator.m_EnemyId, m_DamageReceiver);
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

            // 被弾コライダー追加
            EnemyDamageReceiverContainer.instance.AddToCloneList(m_DamageReceiver, true);

            // 音量設定
            m_AudioSource.volume = GManager.instance.m_SettingData.m_SeVolume;
        }

        // 待機状態
        public override void InitWait()
        {
            // ポインタ再利用
            if(m_Wait != null && m_Wait is EnemyWaitDerive_WaitForFallToGround)
            {
                // A reused wait object is reset with Init(); any other type is replaced.
                m_Wait.Init();
            }

            // ポインタ生成
            else
            {
                m_Wait = new EnemyWaitDerive_WaitForFallToGround();
            }
        }

        // 追跡状態
        public override void InitChase()
        {
            // ポインタ再利用
            if(m_Chase != null && m_Chase is EnemyChaseDerive_NotMiss)
            {
                m_Chase.Init();
            }

            // ポインタ生成
            else
            {
                // A new EnemyChaseDerive_NotMiss is made when the current chase is null or of
                // another type.
                m_Chase = new EnemyChaseDerive_NotMiss();
            }
        }

        // 攻撃状態
        public override void InitAttack()
        {
            // ポインタ再利用
            if(m_Attack != null && m_Attack is EnemyAttackDerive_Normal)
            {
                m_Attack.Init(m_Activator.m_EnemyName, 0, m_WeaponArray);
            }

            // ポインタ生成
            else
            {
                m_Attack = new EnemyAttackDerive_Normal(m_Activator.m_EnemyName, 0, m_WeaponArray);
            }
        }

        // 出現・巡回ポイント
        public override void InitPositionAndRotation()
        {
            // 位置 : 取得
            Transform initPosTrans = m_Activator.GetInitPosTransform();

            // 出現・巡回ポイント
            transform.SetPositionAndRotation(initPosTrans.position, initPosTrans.rotation);
        }        

        // 不使用
        public override void InitSkin()
        {

        }

        // 死亡状態(消去あり)
        public override void InitDead()
        {
            // ポインタ再利用
            if(m_Dead != null && m_Dead is EnemyDeadDerive_Erase)
            {
                // Reuse passes only the animation hashes; m_Skin reaches the erase handler only
                // when it is first built below.
                m_Dead.Init(new int[] { EnemyAnimationHashContainer.instance.m_DeadHash });
            }

            // ポインタ生成
            else
            {
                // m_Skin is passed here even though InitSkin is left empty for this controller.
                m_Dead = new EnemyDeadDerive_Erase(m_Skin, new int[] { EnemyAnimationHashContainer.instance.m_DeadHash });
            }
        }

        // 被弾
        public override void DamageEvent(int damage)
        {
            // 死亡済み
            if (m_CurState == State.死亡) return;

            // HP減算
            base.DamageEvent(damage);

            // 死亡
            if (m_Activator.CheckHP(0))
            {
                // 死亡時の声
                m_Voice.DeadVoice();

                // 死亡状態
                SetState(State.死亡);

                // With no falter or fall-down states, a hit changes state only when it is fatal;
                // otherwise just the damage voice plays.
                return;
            }

            // 被ダメージ時の声
            m_Voice.DamageVoice();
        }
    }
}
