/*
 * Reuses and limits enemy instances around the player. GetAvailableEnemy hands out an inactive
 * enemy of type T from the Inspector array or the clone list, and instantiates a new clone only
 * when none is free. Each Update first drops enemies that stopped chasing from the chase list.
 * Then, if ten or more are chasing, it calls Return on the one farthest from the player. Finally
 * it culls active array enemies beyond the squared culling distance. Forced pushes state changes
 * to every chasing enemy.
 */
using System.Collections.Generic;
using UnityEngine;

namespace ZaldaLia
{
    /// <summary>
    /// Culling >> 範囲から外れ第一敵情報を消す、EnemyPoolSystem <<
    /// </summary>
    public class EnemyPoolSystem : MonoBehaviour
    {
        /// <summary>
        /// Set in Awake, so callers must use it after Awake has run.
        /// </summary>
        public static EnemyPoolSystem instance; // シングルトン化

        [Header("プール対象敵キャラクター配列")]

        public EnemyControllerDerive_Normal[] m_Enemy; // Poolさせたい敵配列を入れる
        /// <summary>
        /// Only GetAvailableEnemy adds to this list, and nothing here removes clones from it.
        /// </summary>
        [HideInInspector] public List<EnemyControllerDerive_Normal> m_CloneEnemyList = new List<EnemyControllerDerive_Normal>(); // Pool配列から複製した敵のリスト
        /// <summary>
        /// Enemies enter through AddToChasingList and leave in RemoveFromChasingList once
        /// GetChasingState returns false.
        /// </summary>
        private List<EnemyControllerDerive_Normal> m_ChasingEnemyList = new List<EnemyControllerDerive_Normal>(); // 追跡中の敵のリスト

        [Header("カリング距離(2乗値)")]

        [SerializeField] private int m_CullingSqrDistance = 40000; // カリング距離

        /// <summary>
        /// シングルトンの準備と初期化処理
        /// </summary>
        private void Awake()
        {
            instance = this;
        }

        /// <summary>
        /// 追跡リストの整理、最遠の敵の帰還、カリングを呼び出す
        /// </summary>
        private void Update()
        {
            // Runs first so that enemies that stopped chasing neither count toward the ten-enemy
            // threshold nor get picked as farthest.
            RemoveFromChasingList(); // 追跡中の敵情報の解除
            if (GetFarthestEnemy(out EnemyControllerDerive_Normal enemy)) // もっとも遠い場所に居る敵の情報を取得
            {
                enemy.Return(); // その敵を元の場所へと帰還させる
            }
            EnemyCulling(); // 敵情報消去カリング
        }

        private void RemoveFromChasingList()
        {
            for (int i = 0; i < m_ChasingEnemyList.Count; i++)
            {
                // Keeps only enemies whose GetChasingState is true.
                if (!m_ChasingEnemyList[i].GetChasingState() &&
                    m_ChasingEnemyList.Contains(m_ChasingEnemyList[i]))
                {
                    m_ChasingEnemyList.Remove(m_ChasingEnemyList[i]);
                }
            }
        }

        /// <summary>
        /// Pool配列、Clone配列から非アクティブのものを取得する
        /// </summary>
        /// <typeparam name="T">型(母体ID判定に使用する、EnemyControllerDerive_Normalクラスを継承していればなんでも可能)</typeparam>
        /// <param name="check"> >> 使用禁止 << 頭頂部、首、心臓にコライダーを持つ場所限定で選別する</param>
        /// <returns>Pool、Clone元配列の中に非アクティブのものが有ればそれを返却する。無ければ 配列データの中からT型のものを複製して、その参照を返却する</returns>
        public EnemyControllerDerive_Normal GetAvailableEnemy<T>(bool check) where T : EnemyControllerDerive_Normal
        {
            // Both branches search in the same order. First come inactive array enemies, then
            // inactive clones, then a new clone of the first array enemy of type T, whether that
            // template is active or not. With check set, every step also applies the Check filter.
            if (!check)
            {
                // 登録された敵の中に非アクティブ状態の敵を返却する
                for (int i = 0; i < m_Enemy.Length; i++)
                {
                    // activeSelf tests only the object's own active flag, not its parents'.
                    if (!m_Enemy[i].gameObject.activeSelf && m_Enemy[i] is T)
                    {
                        return m_Enemy[i];
                    }
                }

                // 複製した敵の中に非アクティブ状態の敵を返却する
                for (int i = 0; i < m_CloneEnemyList.Count; i++)
                {
                    if (!m_CloneEnemyList[i].gameObject.activeSelf && m_CloneEnemyList[i] is T)
                    {
                        return m_CloneEnemyList[i];
                    }
                }

                // 当該タイプの母体の情報を登録(複製の為に)
                T enemy = null;

                // T型のものを複製して返却する
                for (int i = 0; i < m_Enemy.Length; i++)
                {
                    if (m_Enemy[i] is T)
                    {
                        // New clones are registered with the damage receiver container so that
                        // raycast hits can find them, and kept for reuse.
                        enemy = Instantiate(m_Enemy[i] as T);
                        m_CloneEnemyList.Add(enemy);
                        EnemyDamageReceiverContainer.instance.AddToCloneList(enemy.GetComponent<EnemyDamageReceiverAbstract>(), false);
                        return enemy;
                    }
                }

                // Null when the array holds no enemy of type T, so callers must handle a null
                // result.
                return enemy;
            }
            else
            {
                // 登録された敵の中に非アクティブ状態の敵を返却する
                for (int i = 0; i < m_Enemy.Length; i++)
                {
                    if (!m_Enemy[i].gameObject.activeSelf && Check(m_Enemy[i]) && m_Enemy[i] is T)
                    {
                        return m_Enemy[i];
                    }
                }

                // 複製した敵の中に非アクティブ状態の敵を返却する
                for (int i = 0; i < m_CloneEnemyList.Count; i++)
                {
                    if (!m_CloneEnemyList[i].gameObject.activeSelf && Check(m_CloneEnemyList[i]) && m_CloneEnemyList[i] is T)
                    {
                        return m_CloneEnemyList[i];
                    }
                }

                // 当該タイプの母体の情報を登録(複製の為に)
                T enemy = null;

                // T型のものを複製して返却する
                for (int i = 0; i < m_Enemy.Length; i++)
                {
                    // The clone template must also pass Check. If none does, the result is null.
                    if (Check(m_Enemy[i]) && m_Enemy[i] is T)
                    {
                        enemy = Instantiate(m_Enemy[i] as T);
                        m_CloneEnemyList.Add(enemy);
                        EnemyDamageReceiverContainer.instance.AddToCloneList(enemy.GetComponent<EnemyDamageReceiverAbstract>(), false);
                        return enemy;
                    }
                }

                return enemy;
            }
        }

        private bool Check(EnemyControllerDerive_Normal controller)
        {
            // True for EnemyController_Citizen types other than EnemyController_Breast and
            // EnemyController_Staff. Also true for EnemyController_Parasite types other than
            // EnemyController_FlowerMan. Every other type is filtered out.
            if (controller is EnemyController_Citizen &&
                !(controller is EnemyController_Breast) &&
                !(controller is EnemyController_Staff))
            {
                return true;
            }
            else if (controller is EnemyController_Parasite &&
                 !(controller is EnemyController_FlowerMan))
            {
                return true;
            }

            return false;
        }

        /// <summary>
        /// 追跡中のリストへ加える
        /// </summary>
        /// <param name="enemy">判定を行う対象</param>
        public void AddToChasingList(EnemyControllerDerive_Normal enemy)
        {
            // Duplicates are ignored, so each enemy counts once toward the threshold.
            if (!m_ChasingEnemyList.Contains(enemy))
            {
                m_ChasingEnemyList.Add(enemy);
            }
        }

        /// <summary>
        /// プレイヤーから一番距離の離れた位置の敵を取得する
        /// </summary>
        /// <param name="enemy">一番遠くに居る敵を記憶する変数</param>
        /// <returns>指定数以上の敵が存在した場合 true を返す</returns>
        private bool GetFarthestEnemy(out EnemyControllerDerive_Normal enemy)
        {
            // 追跡中の敵が指定数未満だったら
            if (m_ChasingEnemyList.Count < 10)
            {
                // With fewer than ten chasers, no enemy is chosen.
                enemy = null;
                return false;
            }

            // 一番遠い距離の添え字を取得
            int farthestIndex = -1;
            float farthest = 0.0f;
            for (int i = 0; i < m_ChasingEnemyList.Count; i++)
            {
                float sqrMagnitude = m_ChasingEnemyList[i].GetSqrMagnitudeToPlayer();

                // The comparison is strict and starts from 0, so an enemy at squared distance 0 is
                // never picked. Ties keep the earlier index: distances 50, 80, 80 pick index 1.
                if (farthest < sqrMagnitude)
                {
                    farthest = sqrMagnitude;
                    farthestIndex = i;
                }
            }

            // 敵を検知出来た
            if (farthestIndex != -1)
            {
                // 一番遠くに位置する敵を返す
                enemy = m_ChasingEnemyList[farthestIndex];
                return true;
            }
            else
            {
                // Every chaser was at squared distance 0.
                enemy = null;
                return false;
            }
        }

        /// <summary>
        /// プレイヤーから遠くに離れた敵を非アクティブ化させる
        /// </summary>
        private void EnemyCulling()
        {
            for (int i = 0; i < m_Enemy.Length; i++)
            {
                // アクティブ状態で カリング距離以上 離れたら
                if (m_Enemy[i].gameObject.activeSelf &&
                    m_Enemy[i].GetSqrMagnitudeToPlayer() >= m_CullingSqrDistance)
                {
                    // Only array enemies are checked; clones in m_CloneEnemyList are not culled
                    // here. An enemy 250 units away (62500) is culled, while one 150 units away
                    // (22500) is not.
                    m_Enemy[i].Culling();
                }
            }
        }

        /// <summary>
        /// 追跡中の敵全てのステートを変更する
        /// </summary>
        /// <param name="chaseState">移動ステートを変更するときは入れる</param>
        /// <param name="attackState">攻撃ステートを変更するときは入れる</param>
        public void Forced(EnemyChaseAbstract.State chaseState, EnemyAttackAbstract.State attackState)
        {
            for (int i = 0; i < m_ChasingEnemyList.Count; i++)
            {
                // Both states are passed to each chaser, and ForcedStateChange decides what to do
                // with them.
                m_ChasingEnemyList[i].ForcedStateChange(chaseState, attackState);
            }
        }
    }
}
