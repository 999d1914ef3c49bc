/*
 * A chase that first patrols a loop of relay points and only then goes after the player. Start
 * reorders the points so the one nearest the enemy comes first, randomly reverses the direction of
 * travel, and resets m_Index. Execute then repeats three steps: set a destination, wait until the
 * agent is within 1 unit of it, and advance the index. After the last point it switches to
 * approaching the player. A forced termination ends the chase from any state, and miss is always
 * false.
 */
using UnityEngine;
using UnityEngine.AI;

namespace ZaldaLia
{
    public class EnemyChaseDerive_Relay_Normal : EnemyChaseAbstract
    {
        #region 変数

        /// <summary>
        /// Each Start replaces this with a rotated, possibly reversed ordering of the same points.
        /// It must not be empty, because RelayStart indexes it.
        /// </summary>
        public Transform[] m_RelayPoints;

        /// <summary>
        /// Index of the relay point being travelled to. It is reset to 0 at Start and advanced up
        /// to Length - 1.
        /// </summary>
        public int m_Index;

        #endregion

        /// <summary>
        /// コンストラクタ
        /// </summary>
        /// <param name="relayPoints">中継地点群</param>
        public EnemyChaseDerive_Relay_Normal(Transform[] relayPoints) => m_RelayPoints = relayPoints;

        /// <summary>
        /// 実行
        /// </summary>
        public override bool Execute(NavMeshAgent agent, Animator anim, int hash, bool forcedTermination, Transform eye, out bool miss)
        {
            // 見失わない
            miss = false;


            // アニメーターにパラメーター送信(足が動くモーション)
            EnemyMoveBlendTreeController.SetFloat(agent, anim);

            // 「強制終了」ならば終了を更新
            if (forcedTermination) return Exit(anim);


            switch (m_CurState)
            {
                // Start passes 中継点移動開始 as the next state, so the patrol begins at the nearest
                // point.
                case State.追跡開始: Start(agent, anim, hash, State.中継点移動開始); break;
                case State.中継点移動開始: RelayStart(agent); break;
                case State.中継点移動中: Relay(agent); break;
                case State.中継点更新: UpdateRelayPoint(); break;
                case State.プレイヤー追跡開始: StartApproach(agent, anim); break;
                // The patrol is over once this state is reached; the relay points are only
                // revisited if the chase is started again.
                case State.プレイヤー追跡中: ApproachToPlayer(agent); break;
            }

            return false;
        }

        public override void Start(NavMeshAgent agent, Animator anim, int hash, State nextState)
        {
            // 中継点を設定する
            RelayPointsSetting(agent.transform);


            // Indexを初期化
            m_Index = 0;


            base.Start(agent, anim, hash, nextState);
        }

        /// <summary>
        /// 中継点の設定
        /// </summary>
        private void RelayPointsSetting(Transform enemy)
        {
            // 最も近い中継地点を取得
            int index = GetNearestPointIndex(enemy);


            // 新たな中継地点群を作成。
            // 最も近い地点をスタート地点として、そこからスタートし、次の地点、次の地点・・・とループして最後に最初の地点と回る
            Transform[] newRelayPoints = GetNewRelayPoints(index);


            // ランダムで反転
            if (Random.Range(0, 2) == 0)
            {
                // 格納
                m_RelayPoints = newRelayPoints;
            }
            else
            {
                // 地点を反転させて格納
                ReverseSet(newRelayPoints);
            }
        }

        /// <summary>
        /// 最も近い中継地点インデックスを取得
        /// </summary>
        private int GetNearestPointIndex(Transform enemy)
        {
            // Both values are seeded from index 0 inside the loop. For an empty array the method
            // returns 0.
            float shortestSqrDist = 0;
            int shortestIndex = 0;


            // 最も近い中継地点を見つける
            for (int i = 0; i < m_RelayPoints.Length; i++)
            {
                float sqrDist = Vector3.SqrMagnitude(m_RelayPoints[i].position - enemy.position);

                if (i == 0)
                {
                    shortestSqrDist = sqrDist;
                    shortestIndex = i;
                }
                else
                {
                    // The strict comparison keeps the earlier point on a tie: with squared
                    // distances 9, 4, 4 the result is index 1.
                    if (shortestSqrDist > sqrDist)
                    {
                        shortestSqrDist = sqrDist;
                        shortestIndex = i;
                    }
                }
            }


            return shortestIndex;
        }

        /// <summary>
        /// 新たな中継地点群を作成して取得する
        /// </summary>
        private Transform[] GetNewRelayPoints(int index)
        {
            Transform[] newRelayPoints = new Transform[m_RelayPoints.Length];

            for (int i = 0; i < newRelayPoints.Length; i++)
            {
                // Rotates the array to start at index. With 4 points and index 2, i = 0..3 reads 2
                // and 3, then wraps to 0 and 1.
                if (index + i < m_RelayPoints.Length)
                {
                    // 最も近い地点から後にある地点を代入
                    newRelayPoints[i] = m_RelayPoints[index + i];
                }
                else
                {
                    // 最初から配置する
                    newRelayPoints[i] = m_RelayPoints[index + i - m_RelayPoints.Length];
                }
            }


            return newRelayPoints;
        }

        /// <summary>
        /// 地点を反転させてセットする
        /// </summary>
        private void ReverseSet(Transform[] relayPoints)
        {
            // Writes into the current array, which is separate from relayPoints; e.g. 2,3,0,1
            // becomes 2,1,0,3, so the nearest point stays first.
            for (int i = 0; i < m_RelayPoints.Length; i++)
            {
                // The modulo keeps slot 0 on the nearest point and reads the rest from the end:
                // for Length 4, i = 1, 2, 3 read slots 3, 2, 1.
                m_RelayPoints[i] = relayPoints[(relayPoints.Length - i) % relayPoints.Length];
            }
        }


        /// <summary>
        /// 中継地点移動開始
        /// </summary>
        public virtual void RelayStart(NavMeshAgent agent)
        {
            // 移動位置設定
            agent.SetDestination(m_RelayPoints[m_Index].position);


            // The destination is set once per point, and Relay then only polls distance. It
            // compares against agent.destination, so arrival means a squared distance of at most 1
            // from where the agent was actually sent.
            m_CurState = State.中継点移動中;
        }


        /// <summary>
        /// 中継地点
        /// </summary>
        private void Relay(NavMeshAgent agent)
        {
            // 目的地までが指定距離以内であるならば、状態を更新
            if (Vector3.SqrMagnitude(agent.destination - agent.transform.position) <= 1f) m_CurState = State.中継点更新;
        }


        /// <summary>
        /// 中継地点更新
        /// </summary>
        private void UpdateRelayPoint()
        {
            // 最後の中継地点ではないならば
            // Indexを加算
            // 状態を中継地点移動開始に更新
            if (m_Index < m_RelayPoints.Length - 1)
            {
                // Returning to 中継点移動開始 makes the next frame issue SetDestination for the new
                // point.
                m_Index++;

                m_CurState = State.中継点移動開始;
            }

            // 最後の中継地点ならば
            // 状態をプレイヤー追跡開始に更新
            else
            {
                // After the last point, for example index 3 of 4, the chase moves on to the player
                // instead of wrapping around.
                m_CurState = State.プレイヤー追跡開始;
            }
        }

        /// <summary>
        /// プレイヤーへの追跡開始
        /// </summary>
        public virtual void StartApproach(NavMeshAgent agent, Animator anim)
        {

            // Here only the state changes; agent and anim go unused in this class.
            m_CurState = State.プレイヤー追跡中;
        }
    }
}
