/*
 * Adds a projectile path to the base attack cycle, flagging after each selection whether the
 * attack throws. Ordinary attacks start their weapons and follow the base Attack, wait and Exit
 * steps. A throw records the player's position and its first weapon at Start, launches a
 * projectile at half the clip, re-activates the weapon at 80% and finishes at 100%. Exit
 * re-activates the thrown weapon in case the cycle reached it before 補充 ran.
 */
using UnityEngine;
using UnityEngine.AI;

namespace ZaldaLia
{
    public class EnemyAttackDerive_Normal : EnemyAttackAbstract
    {
        #region 補正値無し攻撃用
        private bool m_ThrowType;

        /// <summary>
        /// The player position is captured at Start, so the projectile flies toward it even if the
        /// player has moved by the time of 発射.
        /// </summary>
        private Vector3 m_ThrowTarget;
        /// <summary>
        /// The first weapon grouped under the throw attack. It stays assigned during later
        /// non-throw attacks, so Exit keeps re-activating it.
        /// </summary>
        private EnemyWeaponObjectBase m_ThrowWeapon;
        #endregion



        // コンストラクタ
        public EnemyAttackDerive_Normal(EnemyName enemyName, int targetPhase, params EnemyWeaponObjectBase[] weapons) => Init(enemyName, targetPhase, weapons);


        // 攻撃を選択してプロパティに設定する
        public override void SelectNextAttack()
        {
            // Init calls this virtual method during construction, so m_ThrowType is already set
            // for the first attack before Execute runs.
            base.SelectNextAttack();

            m_ThrowType = EnemyAttackData.GetThrowType(m_AttackDataArray[m_Index].m_AttackName);
        }

        // 実行
        public override bool Execute(NavMeshAgent agent, Animator anim)
        {
            switch (m_CurState)
            {
                case State.開始: Start(agent, anim); break;
                case State.実行中: Attack(anim); break;
                case State.発射: Throw(); break;
                case State.補充待機: WaitForReplenishment(anim); break;
                case State.補充: Replenishment(); break;
                case State.補充完了待機: WaitForReplenishmentEnd(anim); break;
                case State.終了待機: WaitForExitTime(); break;
                case State.終了: return Exit();
                case State.イベント中: break;
            }

            return false;
        }

        // 開始
        public override void Start(NavMeshAgent agent, Animator anim)
        {
            // If base.Start returns early during an animator transition, the state stays 開始 and
            // this whole method runs again on the next frame. These steps therefore repeat until
            // the clip actually starts.
            if (!m_ThrowType)
            {
                // 攻撃開始
                m_AttackDataArray[m_Index].WeaponsStartAttack();
            }
            else
            {
                // 発射物をプレイヤーの位置にターゲッティングさせる
                m_ThrowTarget = PlayerManager.instance.transform.position;


                // 発射武器
                m_ThrowWeapon = m_AttackDataArray[m_Index].m_Weapons[0];
            }


            base.Start(agent, anim);
        }


        // 攻撃
        public override void Attack(Animator anim)
        {
            // 処理があるか
            if (!m_ThrowType)
            {
                // Non-throw attacks finish through 終了待機 and the base 0.2 second wait.
                base.Attack(anim);
                return;
            }


            // 現在のアニメーション情報を取得
            var animInfo = anim.GetCurrentAnimatorStateInfo(0);


            // ハッシュ値が同じであり、50%時間が経過したならば、状態を発射状態へ更新
            if (animInfo.shortNameHash == m_Hash && animInfo.normalizedTime >= 0.5f) m_CurState = State.発射;
        }


        // 発射(特殊処理)
        private void Throw()
        {
            // 使用終了
            m_ThrowWeapon.Activate(false);


            // 方向を取得し発射する
            Vector3 direction = (m_ThrowTarget - m_ThrowWeapon.transform.position).normalized;


            // The projectile starts at the weapon's transform, carries the weapon's current
            // damage, and heads toward the target recorded at Start.
            EnemyThrowingWeaponContainer.instance.Throw(m_ThrowWeapon.m_WeaponName, m_ThrowWeapon.transform, m_ThrowWeapon.GetDamage(), direction.normalized);


            // From here, WaitForReplenishment waits until 80% of the clip before 補充 re-activates
            // the weapon. 補充完了待機 then ends the attack at 100%.
            m_CurState = State.補充待機;
        }

        // 補充待機(特殊処理)
        private void WaitForReplenishment(Animator anim)
        {
            // 現在のアニメーション情報を取得
            var animInfo = anim.GetCurrentAnimatorStateInfo(0);


            // ハッシュ値が同じであり、80%時間が経過したならば、状態を補充状態に更新
            if (animInfo.shortNameHash == m_Hash && animInfo.normalizedTime >= 0.8f) m_CurState = State.補充;
        }

        // 補充(特殊処理)
        private void Replenishment()
        {
            // 使用終了状態を解除
            m_ThrowWeapon.Activate(true);


            // 状態を補充完了待機に更新
            m_CurState = State.補充完了待機;
        }

        // 補充完了待機(特殊処理)
        private void WaitForReplenishmentEnd(Animator anim)
        {
            // 現在のアニメーション情報を取得
            var animInfo = anim.GetCurrentAnimatorStateInfo(0);


            // ハッシュ値が同じであり、100%時間が経過したならば、状態を終了に更新
            if (animInfo.shortNameHash == m_Hash && animInfo.normalizedTime >= 1f) m_CurState = State.終了;
        }


        // 終了(発射物を生成する攻撃である場合は、使用終了状態を解除する。専用の処理による)
        public override bool Exit()
        {
            // 使用終了状態を解除(処理を終了待機状態で終了した場合使う)
            if (m_ThrowWeapon != null) m_ThrowWeapon.Activate(true);

            // Base Exit then stops the current weapons and picks the next attack, which also
            // refreshes m_ThrowType.
            return base.Exit();
        }
    }
}
