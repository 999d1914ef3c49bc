/*
 * Holds one pool of EnemyThrowingWeapon objects per throwable weapon and exposes itself through a
 * static instance set in Awake. Throw picks the pool by weapon name and launches the first free
 * object in it.
 */
namespace ZaldaLia
{
    public class EnemyThrowingWeaponContainer : UnityEngine.MonoBehaviour
    {
        public static EnemyThrowingWeaponContainer instance;

        [UnityEngine.HeaderAttribute("金槌配列")]
        public EnemyThrowingWeapon[] m_Hammers;

        [UnityEngine.HeaderAttribute("斧配列")]
        public EnemyThrowingWeapon[] m_Axes;

        [UnityEngine.HeaderAttribute("鉄パイプ配列")]
        public EnemyThrowingWeapon[] m_IronPipes;

        private void Awake()
        {
            instance = this;
        }

        public void Throw(EnemyWeaponName name, UnityEngine.Transform pos, float atk, UnityEngine.Vector3 vec)
        {
            // Only 斧, 鉄パイプ and 金槌 have pools; these are the same three weapons whose attack arrays
            // in EnemyWeaponData include 投げる. Any other name throws nothing.
            switch (name)
            {
                case EnemyWeaponName.斧:
                    Throw(m_Axes, pos, atk, vec);
                    break;
                case EnemyWeaponName.鉄パイプ:
                    Throw(m_IronPipes, pos, atk, vec);
                    break;
                case EnemyWeaponName.金槌:
                    Throw(m_Hammers, pos, atk, vec);
                    break;
            }
        }

        private void Throw(EnemyThrowingWeapon[] objs,UnityEngine.Transform pos, float atk, UnityEngine.Vector3 vec)
        {
            // Scans in array order; if every object in the pool is still active, the throw is
            // dropped silently.
            for (int a = 0; a < objs.Length; a++)
            {
                if (objs[a].GetState())
                {
                    objs[a].Throw(pos, atk, vec);
                    return;
                }
            }
        }
    }
}
