/*
 * Runs an animal enemy's per-frame state machine on top of the normal controller. The animal waits
 * until it sees the player, then chases, attacks when in range, falters, dies or returns home, and
 * the voice object announces most changes. Damage goes through the activator first and then
 * decides between death, faltering and renewed pursuit. Update has no patrol case, and the escape
 * setters are disabled.
 */
using UnityEngine;

namespace ZaldaLia
{
	public class EnemyController_Animal : EnemyControllerDerive_Normal       // 動物エネミーコントローラー
	{
		[Header("視点")]
		public Transform m_Eye;     // 視点

		[Header("武器配列")]
		public EnemyWeaponObjectBase[] m_WeaponArray;


        // 動作処理-----------------------------------------------------------------------------------
        private void Update()
        {
            // States without a case here, such as 巡回 and 転倒, do nothing in Update.
            switch (m_CurState)
            {
                case State.待機:

                    bool isFind = EnemyEyeSearch.Execute(transform, m_Eye, m_SqrVisibleRange);

                    // Only sight counts here, with no hearing check. A wait that ends without a
                    // sighting leaves the state at 待機.
                    if (m_Wait.Execute(m_Agent, m_Anim, EnemyAnimationHashContainer.instance.m_IdleHash, isFind) && isFind) 
                    {
                        m_Voice.FoundVoice();

                        SetState(State.追跡);
                    }

                    break;

                case State.追跡:

                    // The range check runs before the chase so the chase can use it. When the
                    // chase reports completion, isReturn decides between 帰還 and 攻撃.
                    bool isAttack = m_Attack.CheckSqrDist(transform);

                    if (m_Chase.Execute(m_Agent, m_Anim, EnemyAnimationHashContainer.instance.m_RunHash, isAttack, m_Eye, out bool isReturn))
                    {
                        if (isReturn == false)
                        {
                            m_Voice.AttackVoice();

                            SetState(State.攻撃);
                        }
                        else
                        {
                            SetState(State.帰還);
                        }
                    }

                    break;

                case State.攻撃:

                    if (m_Attack.Execute(m_Agent, m_Anim)) SetState(State.追跡);

                    break;

                case State.怯み:

                    if (m_Falter.Execute(m_Agent, m_Anim, EnemyAnimationHashContainer.instance.m_FalterHash)) SetState(State.追跡);

                    break;

                case State.死亡:

                    // The death behaviour runs every frame while the state is 死亡. It receives the
                    // attack, the enemy identity and the damage receiver.
                    m_Dead.Execute(m_Agent, m_Anim, -1, m_Attack, m_Activator.m_EnemyName, m_Activator.m_EnemyId, m_DamageReceiver);

                    break;

                // The activator's transform is the home point, and arriving there leads back to
                // 待機.
                case State.帰還:

                    // 移動と次のステートへ
                    if (m_Return.Execute(m_Activator.transform, m_Agent, m_Anim, EnemyAnimationHashContainer.instance.m_RunHash)) SetState(State.待機);

                    break;
            }
        }


        // ***初期化***------------------------------------------------------------------------------------
        public void Initialize(EnemyActivator_Animal activator)
        {
            Init(activator);
        }
        public override void InitAttack()
        {
            if (m_Attack != null && m_Attack is EnemyAttackDerive_Normal)
            {
                // An attack object of the right type is re-initialised in place, using the weapon
                // array set in the Inspector.
                m_Attack.Init(m_Activator.m_EnemyName, 0, m_WeaponArray);
            }
            else
            {
                m_Attack = new EnemyAttackDerive_Normal(m_Activator.m_EnemyName, 0, m_WeaponArray);
            }

        }

        /// <summary>
        /// Overrides the base with an empty body, so this controller creates no fall-down
        /// behaviour.
        /// </summary>
        public override void InitFallDown()
        {
            
        }
        public override void InitDead()
        {
            if (m_Dead != null && m_Dead is EnemyDeadDerive_Erase)
            {
                // Uses a single death animation hash, unlike the two used by the normal base.
                m_Dead.Init(new int[1] { EnemyAnimationHashContainer.instance.m_DeadHash });
            }
            else
            {
                m_Dead = new EnemyDeadDerive_Erase(m_Skin, new int[1] { EnemyAnimationHashContainer.instance.m_DeadHash });
            }
        }

        // ***メソッド***-----------------------------------------------------------------------------------
        public override void DamageEvent(int damage)
        {
            // Hits are ignored once the animal is dead, so the death voice and state are set only
            // once.
            if (m_CurState == State.死亡) return;

            base.DamageEvent(damage);

            // Checked after base.DamageEvent, so the hit just applied counts. For example, HP 10
            // with damage 10 gives 0, which triggers death.
            if (m_Activator.m_CurHp <= 0)
            {
                m_Voice.DeadVoice();

                SetState(State.死亡);

                return;
            }

            m_Voice.DamageVoice();


            // The current state's behaviour is exited first, and then m_Falter.Random decides
            // between 怯み and 追跡. A hit therefore always ends in one of those two states, even for
            // an animal that was returning home.
            switch (m_CurState)
            {
                case State.待機:

                    m_Wait.Exit();

                    break;

                case State.追跡:

                    m_Chase.Exit(m_Anim);

                    break;

                case State.攻撃:

                    m_Attack.Exit();

                    break;

                case State.怯み:

                    m_Falter.Exit();

                    break;

                case State.帰還:

                    m_Return.Exit();

                    break;
            }

            // 怯むかどうかを判定する
            if (m_Falter.Random()) SetState(State.怯み);
            else SetState(State.追跡);
        }

        /// <summary>
        /// Both escape setters are emptied, so an animal keeps its current state when told to flee.
        /// </summary>
        public override void SetNormalEscapeState()
        {
            return;
        }
        public override void SetCrawlingEscapeState()
        {
            return;
        }
    }
}
