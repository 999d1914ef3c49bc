/*
 * Lets an enemy open registered doors by touching them. Trigger and collision contacts with
 * objects tagged Furniture or GameEvent are both matched against EnemyTargetDoorContainer's
 * controller array. A match calls Execute with the enemy's position and starts a one-second
 * cooldown, during which further contacts are ignored.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

namespace ZaldaLia
{
    // 必要コンポーネント
    [RequireComponent(typeof(Rigidbody))]
    public class EnemyDoorOpener : MonoBehaviour
    {
        /// <summary>
        /// True while the Wait coroutine runs. The trigger and collision paths share this flag, so
        /// one cooldown covers both.
        /// </summary>
        private bool m_Cool;

        private void OnTriggerEnter(Collider other)
        {
            // クールタイムかどうか確認
            if (m_Cool)
            {
                return;
            }

            // タグ確認
            if (other.CompareTag("Furniture") || other.CompareTag("GameEvent"))
            {
                // 接触オブジェクト
                GameObject obj = other.gameObject;

                // ドアコントローラー照合
                for (int i = 0; i < EnemyTargetDoorContainer.instance.m_Controllers.Length; i++)
                {
                    // 対象を発見
                    if (EnemyTargetDoorContainer.instance.m_Controllers[i].gameObject == obj)
                    {
                        // A match requires the collider to be on the same GameObject as the
                        // FurnitureController. The enemy's position is passed along.
                        EnemyTargetDoorContainer.instance.m_Controllers[i].Execute(transform.position);

                        StartCoroutine(Wait());

                        break;
                    }
                }
            }
        }

        /// <summary>
        /// Handles solid contacts the same way OnTriggerEnter handles trigger contacts.
        /// </summary>
        private void OnCollisionEnter(Collision collision)
        {
            // クールタイムかどうか確認
            if (m_Cool)
            {
                return;
            }

            // タグ確認
            if (collision.gameObject.CompareTag("Furniture") || collision.gameObject.CompareTag("GameEvent"))
            {
                // 接触オブジェクト
                GameObject obj = collision.gameObject;

                // ドアコントローラー照合
                for (int i = 0; i < EnemyTargetDoorContainer.instance.m_Controllers.Length; i++)
                {
                    // 対象を発見
                    if (EnemyTargetDoorContainer.instance.m_Controllers[i].gameObject == obj)
                    {
                        EnemyTargetDoorContainer.instance.m_Controllers[i].Execute(transform.position);

                        StartCoroutine(Wait());

                        break;
                    }
                }
            }
        }

        /// <summary>
        /// 開く動作に移行するまでのクールタイム
        /// </summary>
        private IEnumerator Wait()
        {
            m_Cool = true;
            // The cooldown lasts one second of scaled game time.
            yield return new WaitForSeconds(1.0f);
            m_Cool = false;
        }
    }
}
