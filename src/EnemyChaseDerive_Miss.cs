/*
 * A chase that gives up when the player has been out of sight. Each frame Execute updates the
 * movement blend tree, starts the chase if needed, then moves toward the player. While chasing, a
 * forced termination or a positive Miss check ends it through Exit, and miss is set to true only
 * in the latter case. Miss accumulates time and, once it reaches m_MissTime, casts a ray of up to
 * 10 units from the eye toward the player.
 */
using UnityEngine;
using UnityEngine.AI;

namespace ZaldaLia
{
	public class EnemyChaseDerive_Miss : EnemyChaseAbstract
	{
		/// <summary>
		/// Seconds since the last line-of-sight ray. Start clears it, as does each ray that hits
		/// something.
		/// </summary>
		private float m_TimeCounter;


		/// <summary>
		/// 見失うまでの時間
		/// </summary>
		private int m_MissTime;

		/// <summary>
		/// 見失う距離
		/// </summary>
		private const int m_MissDist = 10;


		// コンストラクタ
		public EnemyChaseDerive_Miss(EnemyName enemyName)
		{
			// 見失うまでの時間を取得
			m_MissTime = EnemyBaseData.GetMissTime(enemyName);
		}

        /// <summary>
        /// Unlike the constructor, Init also resets the state, so the chase restarts from 追跡開始.
        /// </summary>
        public override void Init(EnemyName enemyName)
        {
            // 見失うまでの時間を取得
            m_MissTime = EnemyBaseData.GetMissTime(enemyName);


            // 状態を更新
            m_CurState = EnemyChaseAbstract.State.追跡開始;
        }


		#region パブリック関数

		/// <summary>
		/// 実行
		/// </summary>
		/// <param name="miss">見失ったかの判定結果を返す</param>
		/// <returns>状態が終了ならばtrueを返す</returns>
		public override bool Execute(NavMeshAgent agent, Animator anim, int hash, bool forcedTermination, Transform eye, out bool miss)
		{
			miss = false;


            // アニメーターにパラメーター送信(足が動くモーション)
            EnemyMoveBlendTreeController.SetFloat(agent, anim);


            switch (m_CurState)
            {
                case State.追跡開始: Start(agent, anim, hash, State.プレイヤー追跡中); break;
                case State.プレイヤー追跡中:
                    // The agent still gets its approach update on the frame the chase ends.
                    ApproachToPlayer(agent);

                    // 強制終了ならば終了に更新
                    if (forcedTermination) return Exit(anim);


                    // 見失う条件を満たしているならば、終了に更新
                    if (Miss(eye))
                    {
                        // miss is set before Exit so the caller can tell a lost target from a
                        // forced end.
                        miss = true;
                        return Exit(anim);
                    }

                    break;

                case State.イベント中:
                    // 運動停止
                    if (!agent.isStopped) agent.isStopped = true;
                    break;
            }


            return false;
        }

        public override void Start(NavMeshAgent agent, Animator anim, int hash, State nextState)
		{
			// 見失うための値を初期化
			m_TimeCounter = 0f;

			base.Start(agent, anim, hash, nextState);
		}

		#endregion

		/// <summary>
		/// 指定時間見失っているか
		/// </summary>
		private bool Miss(Transform enemyEye)
		{
			// 時間を加算
			m_TimeCounter += Time.deltaTime;



			// 指定時間見失っているならば真
			if (m_TimeCounter >= m_MissTime)
			{
				// プレイヤーへの方向ベクトルを求める
				Vector3 direction = PlayerManager.instance.transform.position - enemyEye.position;


				// 敵からプレイヤー方向に対してレイを発射し、当たった場合プレイヤータグであるならば見失っていないため、値を初期化し偽を返す
				if (Physics.Raycast(new Ray(enemyEye.position, direction.normalized), out RaycastHit hit, m_MissDist))
				{
					// プレイヤーが当たった
					if (hit.transform.CompareTag("Player"))
					{
						// 値を初期化
						m_TimeCounter = 0f;


						// The ray hit the player, so the timer restarts. With an m_MissTime of 3,
						// a visible player is rechecked every 3 seconds.
						return false;
					}


					// プレイヤー以外が当たった(障害物に当たった)
					else
					{
						// 値を初期化
						m_TimeCounter = 0f;


						// 障害物などに当たったので、見失ったという判定を返して終了
						return true;
					}
				}


				// プレイヤーが当たらなかった
				else
				{
					// 何にも当たらなかったので、見失ったという判定を返して終了
					return true;
				}
			}

			// Before m_MissTime has elapsed, no ray is cast and the player counts as seen.
			return false;
		}
	}
}
