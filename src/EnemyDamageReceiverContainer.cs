/*
 * A scene-wide registry that maps hit transforms and explosion positions to enemy damage
 * receivers. The Inspector array holds receivers placed in the scene.
 * m_CloneEnemyDamageReceiverList holds receivers added at runtime, such as those EnemyPoolSystem
 * registers when it instantiates a clone. Every lookup searches the array first and the clone list
 * second, so callers see both through one query. Access goes through the static instance set in
 * Awake, so lookups must happen after Awake has run.
 */
using System.Collections.Generic;
using UnityEngine;

namespace ZaldaLia
{
    public class EnemyDamageReceiverContainer : MonoBehaviour
    {
        /// <summary>
        /// Each Awake overwrites this reference, so if several containers exist, the last one to
        /// wake wins.
        /// </summary>
        public static EnemyDamageReceiverContainer instance; // シングルトン化

        [Header("シーン内の全ての敵キャラクターダメージレシーバー配列")]

        public EnemyDamageReceiverAbstract[] m_EnemyDamageReceiverArray; // 敵の配列
        /// <summary>
        /// Starts empty. AddToCloneList and RemoveFromCloneList keep it free of duplicates.
        /// </summary>
        public List<EnemyDamageReceiverAbstract> m_CloneEnemyDamageReceiverList = new List<EnemyDamageReceiverAbstract>(); // クローンされた敵のリスト

        /// <summary>
        /// シングルトンの準備と初期化処理
        /// </summary>
        private void Awake()
        {
            instance = this;
        }

        /// <summary>
        /// 引数で与えられたオブジェクトに親子関係があるかどうか比較し対象のダメージレシーバーを返す
        /// </summary>
        /// <param name="enemyObj">判定を行う対象オブジェクト</param>
        /// <param name="receiver">一致した場合に参照を返す変数</param>
        /// <returns>一致した場合に true を返す</returns>
        public bool GetEnemyDamageReceiver(Transform enemyObj, out EnemyDamageReceiverAbstract receiver)
        {
            // 元々の配列の中に母体が存在するか
            for (int i = 0; i < m_EnemyDamageReceiverArray.Length; i++)
            {
                // 対象オブジェクトの親子関係の照合
                if (m_EnemyDamageReceiverArray[i].transform == enemyObj)
                {
                    // The match is on the receiver's own transform only. A child collider's
                    // transform passed as enemyObj finds nothing.
                    receiver = m_EnemyDamageReceiverArray[i];
                    return true;
                }
            }

            // クローンの中に母体が存在するか
            for (int i = 0; i < m_CloneEnemyDamageReceiverList.Count; i++)
            {
                // 対象オブジェクトの親子関係の照合
                if (m_CloneEnemyDamageReceiverList[i].transform == enemyObj)
                {
                    receiver = m_CloneEnemyDamageReceiverList[i];
                    return true;
                }
            }

            // Neither collection holds the transform.
            receiver = null;
            return false;
        }

        public bool GetEnemyDamageReceiverForExplosion(Vector3 pos, out List<EnemyDamageReceiverAbstract> receiverList)
        {
            receiverList = new List<EnemyDamageReceiverAbstract>();

            for (int i = 0; i < m_EnemyDamageReceiverArray.Length; i++)
            {
                // Squared distance avoids a square root; 25 means a radius of 5 units. A receiver
                // offset by 3 on x and 3 on y (18) is included, while one offset by 4 and 4 (32)
                // is not.
                if (Vector3.SqrMagnitude(pos - m_EnemyDamageReceiverArray[i].transform.position) <= 25.0f)
                {
                    receiverList.Add(m_EnemyDamageReceiverArray[i]);
                }
            }

            for (int i = 0; i < m_CloneEnemyDamageReceiverList.Count; i++)
            {
                if (Vector3.SqrMagnitude(pos - m_CloneEnemyDamageReceiverList[i].transform.position) <= 25.0f)
                {
                    receiverList.Add(m_CloneEnemyDamageReceiverList[i]);
                }
            }

            // receiverList is always a new list, and it is empty when this returns false.
            if (receiverList.Count != 0)
            {
                return true;
            }

            return false;
        }

        /// <summary>
        /// 引数で与えられたダメージレシーバーをリストに登録
        /// </summary>
        /// <param name="receiver">判定を行う対象のダメージレシーバー</param>
        /// <param name="arrayCheck">配列に登録されていないかどうか調べる時はtrue</param>
        public void AddToCloneList(EnemyDamageReceiverAbstract receiver, bool arrayCheck)
        {
            // 配列の中に同じものが登録されているかどうか
            if (arrayCheck && CheckArray(receiver))
            {
                return; // 同じものが登録されているので処理しない
            }

            // With arrayCheck false the scene array is not scanned, as EnemyPoolSystem does for
            // fresh clones. Contains keeps one entry per receiver.
            if (!m_CloneEnemyDamageReceiverList.Contains(receiver))
            {
                m_CloneEnemyDamageReceiverList.Add(receiver);
            }
        }

        /// <summary>
        /// 毒花クローン化をして入れる場合に使用、配列の中に同じものが入っていないか調べる
        /// </summary>
        /// <param name="receiver">探してる対象のダメージレシーバー</param>
        /// <returns>登録されていた場合 true を返す</returns>
        private bool CheckArray(EnemyDamageReceiverAbstract receiver)
        {
            // 母体探索
            for (int i = 0; i < m_EnemyDamageReceiverArray.Length; i++)
            {
                // This is a reference comparison against the scene array only; the clone list is
                // not checked.
                if (m_EnemyDamageReceiverArray[i] == receiver)
                {
                    return true;
                }
            }

            return false;
        }

        /// <summary>
        /// 引数で与えられたダメージレシーバーをリストから削除
        /// </summary>
        /// <param name="receiver">判定を行う対象のダメージレシーバー</param>
        public void RemoveFromCloneList(EnemyDamageReceiverAbstract receiver)
        {
            // Removing a receiver that is not in the list does nothing.
            if (m_CloneEnemyDamageReceiverList.Contains(receiver))
            {
                m_CloneEnemyDamageReceiverList.Remove(receiver);
            }
        }
    }
}
