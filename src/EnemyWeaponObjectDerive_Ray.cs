/*
 * Gun weapon that casts a ray from the muzzle every frame, toward the player when the player lies
 * in a cone ahead of the muzzle, otherwise along the object's forward. The hit point drives a
 * LineRenderer laser sight. While StartAttack has armed shoot mode, the first frame the ray hits
 * the player fires one shot: animation, sound, damage, then ExitAttack disarms it.
 */
using UnityEngine;

namespace ZaldaLia
{
    /// <summary>
    /// Rayで攻撃を行う武器オブジェクトスクリプト
    /// </summary>
    public class EnemyWeaponObjectDerive_Ray : EnemyWeaponObjectBase
    {
        [UnityEngine.SerializeField][UnityEngine.HeaderAttribute("銃口")]
        private UnityEngine.Transform m_Muzzle;

        [UnityEngine.SerializeField][UnityEngine.HeaderAttribute("レーザーサイト照射距離")]
        private int m_LaserSightRange = 50;

        [UnityEngine.SerializeField][UnityEngine.HeaderAttribute("ラインレンダラー")]
        private UnityEngine.LineRenderer m_LineRenderer;

        [UnityEngine.SerializeField][UnityEngine.HeaderAttribute("アニメーター")]
        private UnityEngine.Animator m_Anim;

        [UnityEngine.SerializeField][UnityEngine.HeaderAttribute("銃声")]
        private UnityEngine.AudioSource m_Source;

        private int m_Atk;

        private int m_Hash;

        private bool m_ShootMode;

        private void Start()
        {
            // Damage is always the 銃 table value as is, whatever m_WeaponName holds, with no
            // difficulty or enemy scaling.
            m_Atk = EnemyWeaponData.GetAtk(EnemyWeaponName.銃);

            m_Hash = EnemyAttackData.GetHash(EnemyAttackName.射撃);
        }

        private void Update()
        {
            UnityEngine.Ray ray = new(m_Muzzle.position, this.transform.forward);

            if (CheckDot(out var dirToPlayer))
            {
                ray = new UnityEngine.Ray(m_Muzzle.position, dirToPlayer);
            }
            else
            {
                ray = new UnityEngine.Ray(m_Muzzle.position, this.transform.forward);
            }

            // When nothing is hit within m_LaserSightRange, the line keeps the positions from the
            // last frame that hit something.
            if (Physics.Raycast(ray, out var hit, m_LaserSightRange))
            {
                m_LineRenderer.SetPositions(new Vector3[]
                {
                    m_Muzzle.position,
                    hit.point,
                });

                if (m_ShootMode && hit.collider.CompareTag("Player"))
                {
                    m_Anim.CrossFade(m_Hash, 0.1f);

                    m_Source.PlayOneShot(m_Source.clip);

                    PlayerDamageReceiver.instance.Damage(m_Atk);

                    // Disarming here means each StartAttack yields at most one shot, however many
                    // frames the ray stays on the player.
                    ExitAttack();
                }
            }
        }

        private bool CheckDot(out UnityEngine.Vector3 dirToPlayer)
        {
            UnityEngine.Vector3 forward = m_Muzzle.forward;
            dirToPlayer = (PlayerManager.instance.transform.position - m_Muzzle.position).normalized;

            // The dot of two unit vectors is the cosine of the angle between them, so 0.7 admits a
            // player within about 45.6 degrees of the muzzle's forward.
            return UnityEngine.Vector3.Dot(forward, dirToPlayer) > 0.7f;
        }

        public override void StartAttack()
        {
            m_ShootMode = true;
        }

        public override void ExitAttack()
        {
            m_ShootMode = false;
        }
    }
}
