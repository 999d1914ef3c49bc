/*
 * Serves as the base for boss enemies. On Start it checks an appearance flag and a death flag, and
 * then either switches the object off or enables it and runs the full chain of Init methods. It
 * keeps the boss's own name and HP instead of reading them from an activator, and it always
 * reports itself as chasing.
 */
using UnityEngine;

namespace ZaldaLia
{
    public abstract class EnemyControllerDerive_Boss : EnemyControllerAbstract          // エネミーコントローラー(ボス専用)
    {
        [Header("敵名")]
        public EnemyName m_EnemyName;                      // 敵名

        [Header("出現フラグ")]
        public Flag m_ActivateFlag;                        // 出現フラグ

        [Header("死亡フラグ")]
        public Flag m_DeadFlag;                            // 死亡フラグ

        [Header("現在HP")]
        public int m_CurHP;                                // 現在のHP

        // 初期化------------------------------------------------------------------------------------------
        public virtual void Start()
        {
            Initialize();
        }

        public override void Initialize()
        {
            // 出現フラグ
            if (Activate() == false)
            {
                // Both the GameObject and the component are turned off, so Update stops. The
                // checks skip calls that would change nothing.
                if (gameObject.activeSelf) gameObject.SetActive(false);

                if (enabled) enabled = false;
            }
            else
            {
                if (gameObject.activeSelf == false) gameObject.SetActive(true);

                if (enabled == false) enabled = true;

                // InitSqrVisbleRange and InitHP both read m_EnemyName, so that field must be set
                // in the Inspector before Start runs.
                InitAgent();                          // ナビ

                InitWait();                           // 待機行動

                InitPatrol();                         // 巡回行動

                InitChase();                          // 追跡行動

                InitAttack();                         // 攻撃行動

                InitFalter();                         // 怯み行動

                InitFallDown();                       // 転倒行動

                InitDead();                           // 死亡行動

                InitSqrVisbleRange();                 // 視認範囲

                InitHP();                             // 体力

                InitDamageReceiver();                 // ダメージ
            }
        }

        // 出現判定
        private bool Activate()
        {
            // A flag value of 0 means the flag is not configured. The boss appears when the
            // appearance flag is unset or raised, and the death flag is unset or not raised. For
            // example, with the appearance flag raised and the death flag raised, the result is
            // false, so a defeated boss stays hidden.
            if (m_ActivateFlag != 0)
            {
                if (BitCalculator.FlagCheck(m_ActivateFlag) == false) return false;

                if (m_DeadFlag != 0)
                {
                    if (BitCalculator.FlagCheck(m_DeadFlag) == false) return true;
                    else return false;
                }
                else return true;
            }
            else 
            { 
                if (m_DeadFlag != 0)
                {
                    if (BitCalculator.FlagCheck(m_DeadFlag) == false) return true;
                    else return false;
                }
                else return true;
            }
        }

        // Agent初期化
        public override void InitAgent()
        {
            // The agent still moves the transform but no longer turns it.
            m_Agent.updateRotation = false;
        }

        // ダメージイベント(ボス用)
        public virtual void DamageEvent() { }

        // 現在HPを返す
        public override int GetCurrentHP()
        {
            return m_CurHP;
        }

        // HP初期化
        public override void InitHP()
        {
            m_CurHP = EnemyBaseData.GetInitialHP(m_EnemyName);
        }

        // 指定したHP以下か判定する
        public bool CheckHP(int targetHP)
        {
            // The comparison is inclusive: with m_CurHP at 50, CheckHP(50) returns true.
            return m_CurHP <= targetHP;
        }

        // 敵名を返す
        public override EnemyName GetEnemyName()
        {
            return m_EnemyName;
        }

        public override void Culling()
        {
           
        }

        public override void Return()
        {
            
        }

        public override bool GetChasingState()
        {
            // Always true, so a boss counts as chasing whatever its state.
            return true;
        }

        public override void InitDamageReceiver()
        {
            m_DamageReceiver.Initialize();
        }
    }
}
