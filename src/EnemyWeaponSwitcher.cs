/*
 * Serializable helper that shows the weapon matching a name, hides every other weapon in its
 * array, and returns the match through the out parameter.
 */
namespace ZaldaLia
{
    /// <summary>
    /// 武器切り替えクラス
    /// </summary>
    [System.Serializable]
    public class EnemyWeaponSwitcher
    {
        [UnityEngine.SerializeField][UnityEngine.HeaderAttribute("武器配列")]
        private EnemyWeaponObjectBase[] m_WeaponArray;

        /// <summary>
        /// 武器を切り替える
        /// </summary>
        public void Switch(EnemyWeaponName weaponName, out EnemyWeaponObjectBase weapon)
        {
            weapon = null;

            for (int a = 0; a < m_WeaponArray.Length; a++)
            {
                // If no entry matches, all are hidden and weapon stays null; if several match, all
                // are shown and the last one is returned.
                if (m_WeaponArray[a].m_WeaponName == weaponName)
                {
                    weapon = m_WeaponArray[a];
                    m_WeaponArray[a].Activate(true);
                }
                else
                {
                    m_WeaponArray[a].Activate(false);
                }
            }
        }
    }
}
