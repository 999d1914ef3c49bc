/*
 * Sets a spore particle renderer's tag and material from the enemy name. 毒花 and the two 毒タイプ names
 * get the Poison tag and material 0. ウイルス花 and the two ウイルスタイプ names get the Virus tag and
 * material 1. Any other name leaves the renderer unchanged.
 */
using UnityEngine;

namespace ZaldaLia
{
    public static class SporeSwitcher
    {
        public static void Switch(ParticleSystemRenderer particle, EnemyName enemyName)
        {
            switch(enemyName)
            {
                case EnemyName.毒花:
                    SetPoison(particle);
                    break;

                case EnemyName.ウイルス花:
                    SetVirus(particle);
                    break;

                case EnemyName.寄生花_毒タイプ:
                    SetPoison(particle);
                    break;

                case EnemyName.寄生花_ウイルスタイプ:
                    SetVirus(particle);
                    break;

                case EnemyName.花人間_毒タイプ:
                    SetPoison(particle);
                    break;

                case EnemyName.花人間_ウイルスタイプ:
                    SetVirus(particle);
                    break;
            }
        }

        /// <summary>
        /// Reads EnemySkinChanger.instance, so that component's Awake must have run. The Poison tag
        /// must be defined in the project's tag list.
        /// </summary>
        private static void SetPoison(ParticleSystemRenderer particle)
        {
            // タグ挿げ替え
            particle.tag = "Poison";

            // マテリアル挿げ替え
            particle.material = EnemySkinChanger.instance.m_SporeMatArray[0];
        }

        /// <summary>
        /// Reads element 1 of m_SporeMatArray, so that array needs at least two entries. The Virus
        /// tag must also be defined in the project.
        /// </summary>
        private static void SetVirus(ParticleSystemRenderer particle)
        {
            // タグ挿げ替え
            particle.tag = "Virus";

            // マテリアル挿げ替え
            particle.material = EnemySkinChanger.instance.m_SporeMatArray[1];
        }
    }
}
