/*
 * Static lookup tables keyed by EnemyWeaponName: base attack power, the attack moves a weapon can
 * use, and the hit sound played on the player. Weapon components read these when they start or
 * when stats are applied. For example, EnemyWeaponObject_Collider passes GetAtk through
 * DifficultyApplicant.Apply and caches GetSE, while EnemyWeaponObjectDerive_Ray reads the 銃 value
 * directly. A new weapon name needs a case in each method, or it falls into the defaults of 0,
 * null and 無音.
 */
namespace ZaldaLia
{
    public static class EnemyWeaponData
    {
        /// <summary>
        /// 攻撃力取得
        /// </summary>
        public static int GetAtk(EnemyWeaponName weaponName)
        {
            // Values are raw, before any scaling; in EnemyWeaponObject_Collider the dealt damage
            // is this value after DifficultyApplicant.Apply, times the enemy multiplier, times the
            // move's technical multiplier.
            switch (weaponName)
            {
                case EnemyWeaponName.弱拳:
                    // Example: 弱拳 15, with an enemy multiplier of 2 and a technical multiplier of
                    // 1, gives 30 before any phase multiplier, if Apply leaves 15 unchanged.
                    return 15;
                case EnemyWeaponName.小型ナイフ:
                    return 25;
                case EnemyWeaponName.金属バット:
                    return 20;
                case EnemyWeaponName.鉄パイプ:
                    return 20;
                case EnemyWeaponName.拳:
                    return 50;
                case EnemyWeaponName.大型ナイフ:
                    return 60;
                case EnemyWeaponName.特殊警棒:
                    return 55;
                case EnemyWeaponName.牙:
                    return 50;
                case EnemyWeaponName.寄生花触手:
                    return 60;
                case EnemyWeaponName.強拳:
                    return 60;
                case EnemyWeaponName.斧:
                    return 70;
                case EnemyWeaponName.釘バット:
                    return 75;
                case EnemyWeaponName.刀:
                    return 80;
                case EnemyWeaponName.囚人の歯:
                    return 55;
                case EnemyWeaponName.金槌:
                    return 80;
                case EnemyWeaponName.鉈:
                    return 90;
                case EnemyWeaponName.スタンロッド:
                    return 95;
                case EnemyWeaponName.花人触手:
                    return 120;
                case EnemyWeaponName.胞子:
                    // 胞子 deals 0 here, so EnemyWeaponObject_DamageParticle computes its
                    // DamageAmount for 胞子 as whatever DifficultyApplicant.Apply returns for 0.
                    return 0;
                case EnemyWeaponName.銃:
                    // EnemyWeaponObjectDerive_Ray uses this 10000 as its hit damage as is, with no
                    // difficulty or enemy scaling.
                    return 10000;
                case EnemyWeaponName.チェーンソー:
                    // If a collider weapon carries this name, the 10000 still passes through
                    // DifficultyApplicant.Apply and the multipliers before it is dealt.
                    return 10000;
                case EnemyWeaponName.大剣:
                    return 130;
                case EnemyWeaponName.ハルパー:
                    return 150;
                case EnemyWeaponName.審判の手:
                    return 50;
                case EnemyWeaponName.偽ハルパー:
                    return 50;
                case EnemyWeaponName.神拳:
                    return 200;
                case EnemyWeaponName.神脚:
                    return 180;

                // Any name without a case yields 0. EnemyWeaponObject_Collider treats a base of 0
                // as not yet loaded, so for such names its ApplyTechnicalMultiplier re-reads this
                // table on every call.
                default:
                    return 0;
            }
        }

        /// <summary>
        /// 攻撃配列取得
        /// </summary>
        public static EnemyAttackName[] GetAttackArray(EnemyWeaponName weaponName)
        {
            // Each call allocates a new array, so a caller can keep or change the result without
            // affecting other callers.
            switch (weaponName)
            {
                case EnemyWeaponName.弱拳:
                    // Every named case returns at least one move; only the default returns null.
                    return new EnemyAttackName[]
                    {
                        EnemyAttackName.殴る,
                    };
                case EnemyWeaponName.小型ナイフ:
                    return new EnemyAttackName[]
                    {
                        EnemyAttackName.振る,
                        EnemyAttackName.刺す,
                    };
                case EnemyWeaponName.金属バット:
                    return new EnemyAttackName[]
                    {
                        EnemyAttackName.振る,
                    };
                case EnemyWeaponName.鉄パイプ:
                    // 投げる appears only for 鉄パイプ, 斧 and 金槌, the three names that
                    // EnemyThrowingWeaponContainer keeps projectile pools for.
                    return new EnemyAttackName[]
                    {
                        EnemyAttackName.振る,
                        EnemyAttackName.投げる,
                    };
                case EnemyWeaponName.拳:
                    return new EnemyAttackName[]
                    {
                        EnemyAttackName.殴る,
                    };
                case EnemyWeaponName.大型ナイフ:
                    return new EnemyAttackName[]
                    {
                        EnemyAttackName.振る,
                        EnemyAttackName.刺す,
                    };
                case EnemyWeaponName.特殊警棒:
                    return new EnemyAttackName[]
                    {
                        EnemyAttackName.振る,
                    };
                case EnemyWeaponName.牙:
                    return new EnemyAttackName[]
                    {
                        EnemyAttackName.飛び掛かる,
                    };
                case EnemyWeaponName.寄生花触手:
                    return new EnemyAttackName[]
                    {
                        EnemyAttackName.振る,
                        EnemyAttackName.刺す,
                    };
                case EnemyWeaponName.強拳:
                    return new EnemyAttackName[]
                    {
                        EnemyAttackName.殴る,
                    };
                case EnemyWeaponName.斧:
                    return new EnemyAttackName[]
                    {
                        EnemyAttackName.振る,
                        EnemyAttackName.投げる,
                    };
                case EnemyWeaponName.釘バット:
                    return new EnemyAttackName[]
                    {
                        EnemyAttackName.振る,
                    };
                case EnemyWeaponName.刀:
                    return new EnemyAttackName[]
                    {
                        EnemyAttackName.振る,
                        EnemyAttackName.刺す,
                    };
                case EnemyWeaponName.囚人の歯:
                    return new EnemyAttackName[]
                    {
                        EnemyAttackName.飛び掛かる,
                    };
                case EnemyWeaponName.金槌:
                    return new EnemyAttackName[]
                    {
                        EnemyAttackName.振る,
                        EnemyAttackName.投げる,
                    };
                case EnemyWeaponName.鉈:
                    return new EnemyAttackName[]
                    {
                        EnemyAttackName.振る,
                    };
                case EnemyWeaponName.スタンロッド:
                    return new EnemyAttackName[]
                    {
                        EnemyAttackName.振る,
                    };
                case EnemyWeaponName.花人触手:
                    return new EnemyAttackName[]
                    {
                        EnemyAttackName.振る,
                        EnemyAttackName.刺す,
                    };
                case EnemyWeaponName.胞子:
                    return new EnemyAttackName[]
                    {
                        EnemyAttackName.胞子散布,
                    };
                case EnemyWeaponName.銃:
                    // 射撃 is the move whose animation hash EnemyWeaponObjectDerive_Ray caches in
                    // Start and cross-fades to when it fires.
                    return new EnemyAttackName[]
                    {
                        EnemyAttackName.射撃,
                    };
                case EnemyWeaponName.チェーンソー:
                    return new EnemyAttackName[]
                    {
                        EnemyAttackName.チェーンソーを振り回す,
                    };
                case EnemyWeaponName.大剣:
                    // 大剣 has the longest list, at five moves; 振る is last here, but it is first in
                    // every other list that contains it.
                    return new EnemyAttackName[]
                    {
                        EnemyAttackName.連続斬り,
                        EnemyAttackName.牙突,
                        EnemyAttackName.回転斬り,
                        EnemyAttackName.ジャンプ斬り,
                        EnemyAttackName.振る,
                    };
                case EnemyWeaponName.ハルパー:
                    return new EnemyAttackName[]
                    {
                        EnemyAttackName.振る,
                        EnemyAttackName.連続刺突,
                    };
                case EnemyWeaponName.審判の手:
                    return new EnemyAttackName[]
                    {
                        EnemyAttackName.衝撃波,
                    };
                // 偽ハルパー has the same moves as ハルパー but a different attack value (50 against 150)
                // and no case in GetSE.
                case EnemyWeaponName.偽ハルパー:
                    return new EnemyAttackName[]
                    {
                        EnemyAttackName.振る,
                        EnemyAttackName.連続刺突,
                    };
                case EnemyWeaponName.神拳:
                    return new EnemyAttackName[]
                    {
                        EnemyAttackName.連打,
                        EnemyAttackName.アッパー,
                        EnemyAttackName.掌底,
                    };
                case EnemyWeaponName.神脚:
                    return new EnemyAttackName[]
                    {
                        EnemyAttackName.蹴り,
                        EnemyAttackName.回し蹴り,
                        EnemyAttackName.ジャンプ蹴り,
                    };

                // Unlisted names get null rather than an empty array, so callers must check before
                // reading Length.
                default:
                    return null;
            }
        }

        /// <summary>
        /// 武器に応じたSE取得
        /// </summary>
        public static SE GetSE(EnemyWeaponName weaponName)
        {
            // Only three outcomes: 殴られる, 斬られる and 無音. EnemyWeaponObject_Collider caches the result
            // in Start and plays it when a hit lands on a player who is neither guarding nor in
            // cooldown.
            switch (weaponName)
            {
                case EnemyWeaponName.弱拳:
                    return SE.殴られる;
                case EnemyWeaponName.小型ナイフ:
                    return SE.斬られる;
                case EnemyWeaponName.金属バット:
                    return SE.殴られる;
                case EnemyWeaponName.鉄パイプ:
                    return SE.殴られる;
                case EnemyWeaponName.拳:
                    return SE.殴られる;
                case EnemyWeaponName.大型ナイフ:
                    return SE.斬られる;
                case EnemyWeaponName.特殊警棒:
                    return SE.殴られる;
                case EnemyWeaponName.牙:
                    return SE.斬られる;
                case EnemyWeaponName.寄生花触手:
                    return SE.斬られる;
                case EnemyWeaponName.強拳:
                    return SE.殴られる;
                case EnemyWeaponName.斧:
                    return SE.斬られる;
                case EnemyWeaponName.釘バット:
                    return SE.殴られる;
                case EnemyWeaponName.刀:
                    return SE.斬られる;
                case EnemyWeaponName.囚人の歯:
                    return SE.斬られる;
                case EnemyWeaponName.金槌:
                    return SE.殴られる;
                case EnemyWeaponName.鉈:
                    return SE.斬られる;
                case EnemyWeaponName.スタンロッド:
                    return SE.殴られる;
                case EnemyWeaponName.花人触手:
                    return SE.斬られる;
                case EnemyWeaponName.胞子:
                    // 胞子, 銃 and 審判の手 map to 無音; EnemyWeaponObjectDerive_Ray plays its own gunshot
                    // source instead of this table's sound.
                    return SE.無音;
                case EnemyWeaponName.銃:
                    return SE.無音;
                case EnemyWeaponName.チェーンソー:
                    return SE.斬られる;
                case EnemyWeaponName.大剣:
                    return SE.斬られる;
                case EnemyWeaponName.ハルパー:
                    return SE.斬られる;
                case EnemyWeaponName.審判の手:
                    return SE.無音;
                case EnemyWeaponName.神拳:
                    return SE.殴られる;
                case EnemyWeaponName.神脚:
                    return SE.殴られる;

                // 偽ハルパー has no case and lands here, so it returns 無音 like any unlisted name.
                default:
                    return SE.無音;
            }
        }
    }
}
