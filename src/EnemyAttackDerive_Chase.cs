/*
 * Runs attacks on a chosen animator layer so the enemy can keep moving while it attacks. Unlike
 * the base Start, it neither stops nor turns the NavMeshAgent, and it starts the weapons itself.
 * Attack refreshes the blend-tree parameters each frame and jumps straight to State.終了 when the
 * clip on that layer completes, skipping the base wait.
 */
using UnityEngine;
using UnityEngine.AI;

namespace ZaldaLia
{
    // 同時に攻撃と移動を可能にしたサンプル用敵の攻撃スクリプト
    public class EnemyAttackDerive_Chase : EnemyAttackAbstract
    {
        #region 移動中に攻撃できるように追加した変数

        // アニメーターのレイヤー
        private int m_Layer;

        #endregion



        // コンストラクタ
        public EnemyAttackDerive_Chase(EnemyName enemyName, int targetPhase, int layer, params EnemyWeaponObjectBase[] weapons)
        {
            // 初期化
            Init(enemyName, targetPhase, weapons);

            // アニメーターのレイヤーをセット
            m_Layer = layer;
        }


        // 実行
        public override bool Execute(NavMeshAgent agent, Animator anim)
        {
            switch (m_CurState)
            {
                case State.開始: Start(agent, anim); break;
                case State.実行中: Attack(anim); break;
                // Exit returns true and sets State.開始 with a new attack. Other states, such as
                // 終了待機, are not reached by this cycle and do nothing here.
                case State.終了: return Exit();
            }

            return false;
        }

        // 開始
        public override void Start(NavMeshAgent agent, Animator anim)
        {
            // アニメーションがトランジション中であるならば処理をスキップ
            if (anim.IsInTransition(m_Layer)) return;


            // アニメーション開始
            anim.CrossFade(m_Hash, 0.1f, m_Layer);


            // 攻撃開始
            m_AttackDataArray[m_Index].WeaponsStartAttack();


            // アニメーターにパラメーター送信(攻撃モーション時)
            EnemyAttackBlendTreeController.SetParameter(anim);


            // 状態を更新
            m_CurState = State.実行中;
        }


        // 攻撃中処理
		public override void Attack(Animator anim)
		{
            // アニメーターにパラメーター送信(攻撃モーション時)
            EnemyAttackBlendTreeController.SetParameter(anim);


            // 現在のアニメーション情報を取得
            var animInfo = anim.GetCurrentAnimatorStateInfo(m_Layer);


			// ハッシュ値が同じであり、規定値以上であるならば、状態を終了に更新
			if (animInfo.shortNameHash == m_Hash && animInfo.normalizedTime >= 1f) m_CurState = State.終了;
		}
	}
}
