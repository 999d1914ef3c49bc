/*
 * One pooled grenade. Activate snaps it to ThrowingController's transform and parents it there
 * while turning it on or off. Throw switches it to physics, pushes it along the camera's forward
 * direction, unparents it and starts the fuse. After m_Time seconds, Update plays the child
 * explosion effect and damages every registered enemy and clone within 10 units that has no
 * blocker between it and the grenade. It then triggers nearby explosive objects and deactivates
 * itself, which returns it to the pool.
 */
using UnityEngine;

namespace ZaldaLia
{
    public class ThrowingWeapon : MonoBehaviour
    {
        private Rigidbody m_Rb;
        /// <summary>
        /// The first child must carry the ExplosionEffect.
        /// </summary>
        private ExplosionEffect m_Effect;

        /// <summary>
        /// Used both as the throw impulse and as the length of the occlusion ray.
        /// </summary>
        private const int m_Power = 10;             // 力
        /// <summary>
        /// Negative means not thrown, so Update does nothing. Throw sets it to 0 to start the fuse.
        /// </summary>
        private float m_TimeCounter;                // タイムカウンター
        private const int m_Time = 3;               // 何秒後に爆発するか

        [Header("レイヤーマスク(遮蔽物)")]
        [SerializeField] private LayerMask m_LayerMask;                     // レイヤーマスク


        private void Awake()
        {
            m_Rb = GetComponent<Rigidbody>();
            m_Effect = transform.GetChild(0).GetComponent<ExplosionEffect>();

            // Kinematic, so the grenade follows the hand transform instead of falling.
            m_Rb.isKinematic = true;
            m_TimeCounter = -1.0f;
        }

        public void Activate(bool activate)
        {
            transform.SetPositionAndRotation(ThrowingController.instance.transform.position,
                ThrowingController.instance.transform.rotation);
            transform.SetParent(ThrowingController.instance.transform);

            gameObject.SetActive(activate);
        }

        private void OnEnable()
        {
            // Resets every time the grenade is reused, so it reappears in hand unarmed and not
            // falling.
            m_Rb.isKinematic = true;
            m_TimeCounter = -1.0f;
        }

        public void Throw()
        {
            m_Rb.isKinematic = false;

            // An impulse of 10 along the camera's forward direction. The resulting speed is the
            // impulse divided by the Rigidbody's mass.
            m_Rb.AddForce(PlayerManager.m_Camera.transform.forward * m_Power, ForceMode.Impulse);
            transform.parent = null;

            m_TimeCounter = 0.0f;
        }

        private void Update()
        {
            // Counts only after Throw has armed the fuse.
            if (m_TimeCounter >= 0.0f)
            {
                m_TimeCounter += Time.deltaTime;

                // For example, 3 seconds after Throw the grenade explodes. The effect unparents
                // itself synchronously inside Explosion, so it keeps playing after this object
                // deactivates below.
                if (m_TimeCounter >= m_Time)
                {
                    // エフェクト再生
                    m_Effect.Explosion();

                    // 存在するすべての敵からダメージ受けるスクリプトを取得
                    var watchArray = EnemyDamageReceiverContainer.instance.m_EnemyDamageReceiverArray;
                    // Distances are compared as squares to avoid square roots.
                    for (int i = 0; i < watchArray.Length; i++)
                    {
                        // 自分と敵の距離
                        var sqrDistance = Vector3.SqrMagnitude(watchArray[i].transform.position - transform.position);
                        // A squared distance of 100 means a 10-unit blast radius.
                        if (sqrDistance <= 100.0f)
                        {
                            // 手榴弾と敵の間に遮蔽物があるか
                            if (!CheckOcclusion(watchArray[i].transform, sqrDistance))
                            {
                                // Damage falls linearly with squared distance: 1000 at the centre,
                                // 750 at 5 units (25/100) and 0 at 10 units.
                                float damage = 1000.0f * (1.0f - sqrDistance / 100.0f);

                                watchArray[i].ThrowDamage(damage);
                            }
                        }
                    }

                    // Cloneも同様の処理
                    var listArray = EnemyDamageReceiverContainer.instance.m_CloneEnemyDamageReceiverList;
                    // Clones are kept in a separate list and go through the same checks.
                    for (int i = 0; i < listArray.Count; i++)
                    {
                        // 自分と敵の距離
                        var sqrDistance = Vector3.SqrMagnitude(listArray[i].transform.position - transform.position);
                        if (sqrDistance <= 100.0f)
                        {
                            // 手榴弾と敵の間に遮蔽物があるか
                            if (!CheckOcclusion(listArray[i].transform, sqrDistance))
                            {
                                float damage = 1000.0f * (1.0f - sqrDistance / 100.0f);

                                listArray[i].ThrowDamage(damage);
                            }
                        }
                    }

                    // 爆発物も、実装してあれば連鎖的に爆発する
                    ExplosionObjectContainer.instance.Execute(transform.position);

                    // Active falseにする
                    gameObject.SetActive(false);
                }
            }
        }

        /// <summary>
        /// Returns true when something on m_LayerMask lies between the grenade and the enemy. The
        /// ray is only m_Power (10) units long, matching the blast radius. For example, with an
        /// enemy at 8 units (squared 64) and a wall hit at 5 units (squared 25), the enemy is
        /// occluded. With no mask hit within range, it is not.
        /// </summary>
        private bool CheckOcclusion(Transform enemy,float sqrDistToEnemy)
        {
            // 手榴弾から敵へのベクトル
            Vector3 direction = (enemy.position - transform.position).normalized;

            // レイを作成(敵方向)
            Ray ray = new Ray(transform.position, direction);

            // レイが当たってたら
            if (Physics.Raycast(ray, out RaycastHit hit, m_Power, m_LayerMask))
            {
                // The hit distance is squared so it can be compared with the squared enemy
                // distance without a square root.
                float sqrDistToHit = hit.distance * hit.distance;

                // A blocker beyond the enemy does not count.
                if (sqrDistToEnemy < sqrDistToHit) return false;
                else return true;
            }

            return false;
        }
    }
}
