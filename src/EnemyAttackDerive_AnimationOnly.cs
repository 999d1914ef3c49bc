/*
 * Drives the base attack cycle with only an Animator. Start plays the clip and starts the weapons,
 * and Attack waits for the clip to finish. Any later state, including 終了待機, goes straight to Exit
 * and skips the wait.
 */
using UnityEngine;

namespace ZaldaLia
{
    public class EnemyAttackDerive_AnimationOnly : EnemyAttackAbstract
    {
        // コンストラクタ
        public EnemyAttackDerive_AnimationOnly(EnemyName enemyName, int targetPhase, params EnemyWeaponObjectBase[] weapon) => Init(enemyName, targetPhase, weapon);


        // 実行
        public override bool Execute(Animator anim)
        {
            switch (m_CurState)
            {
                case State.開始: Start(anim); break;
                case State.実行中: Attack(anim); break;
                default: return Exit();
            }

            return false;
        }
    }
}
