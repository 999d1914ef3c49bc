/*
 * Static lookup tables for items. Each method switches on an ItemName, or on a parameter enum, and
 * returns a category, stack limit, price, gun stat, upgrade cost, repair cost or recovery figure.
 * Nothing is stored: every answer is a constant in a switch arm. A new item must be added to each
 * table that should know it, because otherwise the default arm answers, often with 0, 1 or a
 * fallback category. Gun stats go through a per-gun method that passes six per-level values to a
 * shared level indexer. Upgrade costs work the same way, with five costs keyed on the next level.
 */
namespace ZaldaLia
{
    public static class ItemInformation
    {
        /// <summary>
        /// Chooses which stat GetGunParameter and GetGunReinforcementCost read; each per-gun method
        /// has one row per value.
        /// </summary>
        public enum GunParameterName
        {
            攻撃力,
            連射速度,
            射程距離,
            クリティカル率,
            最大装弾数
        }

        /// <summary>
        /// Chooses which of the three values GetMeleeParameter returns.
        /// </summary>
        public enum MeleeParameterName
        {
            攻撃力,
            射程距離,
            最大耐久値
        }

        /// <summary>
        /// Result type of GetHealthItemType, one value for each of the three status items.
        /// </summary>
        public enum HealthItemType
        {
            解毒,
            止血,
            治癒
        }

        /// <summary>
        /// This constant is also the rifle's level-4 attack, the 刀剣 durability and the ボロボロアーマー
        /// value in GetConsumableItemParameter, so changing it changes all of those too.
        /// </summary>
        public const int GranadeAtk = 1000;
        public const int GranadeSqrRange = 100;

        /// <summary>
        /// Coarse category of an item. 未登録 maps to 未分類, but any name not listed falls to the
        /// default arm and is reported as キー, so a new item left out of this switch becomes キー.
        /// </summary>
        public static ItemType GetItemType(ItemName itemName)
        {
            switch (itemName)
            {
                case ItemName.未登録:
                    return ItemType.未分類;
                case ItemName.ハンドガン:
                case ItemName.ショットガン:
                case ItemName.サブマシンガン:
                case ItemName.ライフル:
                case ItemName.マグナム:
                case ItemName.傘:
                case ItemName.サバイバルナイフ:
                case ItemName.鉄パイプ:
                case ItemName.刀剣:
                case ItemName.手榴弾:
                    // 手榴弾 counts as 武器 here, although GetWeaponType gives it its own class and
                    // ItemGetHelper stores it with the plain slot class.
                    return ItemType.武器;

                case ItemName.ハンドガンの弾:
                case ItemName.ショットガンの弾:
                case ItemName.サブマシンガンの弾:
                case ItemName.ライフルの弾:
                case ItemName.マグナムの弾:
                    return ItemType.弾薬;

                case ItemName.レッドポーション:
                case ItemName.グリーンポーション:
                case ItemName.ブルーポーション:
                case ItemName.イエローポーション:
                case ItemName.アクアポーション:
                    return ItemType.HP回復;

                case ItemName.パープルポーション:
                case ItemName.ホワイトポーション:
                case ItemName.栄養剤:
                    return ItemType.HP増強;

                case ItemName.解毒剤:
                case ItemName.包帯:
                case ItemName.抗生物質:
                    return ItemType.状態回復;

                case ItemName.ボロボロアーマー:
                case ItemName.普通のアーマー:
                case ItemName.ピカピカアーマー:
                    return ItemType.防具;

                case ItemName.ガスマスク:
                    return ItemType.ガスマスク;

                case ItemName.結晶:
                    return ItemType.換金;

                default:
                    return ItemType.キー;
            }
        }

        /// <summary>
        /// Most units of one item a single slot holds. The default of 1 means the item never
        /// stacks, which is how ItemGetHelper decides to skip its top-up pass. Example: 130 handgun
        /// rounds fill slots of 50, 50 and 30.
        /// </summary>
        public static int GetMaxNumOfStorage(ItemName itemName)
        {
            switch (itemName)
            {
                case ItemName.ハンドガンの弾:
                    return 50;
                case ItemName.ショットガンの弾:
                    return 30;
                case ItemName.サブマシンガンの弾:
                case ItemName.結晶:
                    // Two different items share the limit of 100 through case fall-through;
                    // changing one means splitting the case.
                    return 100;
                case ItemName.ライフルの弾:
                    return 20;
                case ItemName.マグナムの弾:
                    return 10;
                case ItemName.手榴弾:
                    return 3;

                default:
                    return 1;
            }
        }

        /// <summary>
        /// Weapon class: 手榴弾 is the only 投てき entry, and every unlisted name, non-weapons included,
        /// returns 未分類.
        /// </summary>
        public static WeaponType GetWeaponType(ItemName itemName)
        {
            switch (itemName)
            {
                case ItemName.ハンドガン:
                case ItemName.ショットガン:
                case ItemName.サブマシンガン:
                case ItemName.ライフル:
                case ItemName.マグナム:
                    return WeaponType.銃;
                case ItemName.傘:
                case ItemName.サバイバルナイフ:
                case ItemName.鉄パイプ:
                case ItemName.刀剣:
                    return WeaponType.近接;
                case ItemName.手榴弾:
                    return WeaponType.投てき;

                default:
                    return WeaponType.未分類;
            }
        }

        /// <summary>
        /// True for the same five guns that GetWeaponType maps to 銃.
        /// </summary>
        public static bool CheckGunType(ItemName itemName)
        {
            switch (itemName)
            {
                case ItemName.ハンドガン:
                case ItemName.ショットガン:
                case ItemName.サブマシンガン:
                case ItemName.ライフル:
                case ItemName.マグナム:
                    return true;

                default:
                    return false;
            }
        }

        /// <summary>
        /// Price per unit. Items not listed, guns and melee weapons included, cost 0.
        /// </summary>
        public static int GetPurchasePrice(ItemName itemName)
        {
            switch (itemName)
            {
                case ItemName.ハンドガンの弾:
                    return 100;
                case ItemName.ショットガンの弾:
                    return 300;
                case ItemName.サブマシンガンの弾:
                    return 100;
                case ItemName.ライフルの弾:
                    return 500;
                case ItemName.マグナムの弾:
                    return 1000;
                case ItemName.手榴弾:
                    return 2000;

                case ItemName.レッドポーション:
                    return 3000;
                case ItemName.グリーンポーション:
                    return 5000;
                case ItemName.ブルーポーション:
                    return 2000;
                case ItemName.イエローポーション:
                    return 10000;
                case ItemName.パープルポーション:
                    return 8000;
                case ItemName.アクアポーション:
                    return 8000;
                case ItemName.ホワイトポーション:
                    return 15000;
                case ItemName.栄養剤:
                    return 20000;
                case ItemName.解毒剤:
                    return 5000;
                case ItemName.包帯:
                    return 3000;
                case ItemName.抗生物質:
                    return 5000;

                case ItemName.ボロボロアーマー:
                    return 100000;
                case ItemName.普通のアーマー:
                    return 300000;
                case ItemName.ピカピカアーマー:
                    return 500000;
                case ItemName.ガスマスク:
                    return 100000;

                case ItemName.結晶:
                    return 2000;

                default:
                    return 0;
            }
        }

        /// <summary>
        /// Half the purchase price, rounded down by integer division: 結晶 at 2000 sells for 1000,
        /// and any item with purchase price 0 sells for 0.
        /// </summary>
        public static int GetSalePrice(ItemName itemName)
        {
            return GetPurchasePrice(itemName) / 2;
        }

        /// <summary>
        /// Lists exactly the items that have a nonzero purchase price, so a new shop item must be
        /// added both here and to GetPurchasePrice.
        /// </summary>
        public static bool CheckAvailableForSale(ItemName itemName)
        {
            switch (itemName)
            {
                case ItemName.ハンドガンの弾:
                case ItemName.ショットガンの弾:
                case ItemName.サブマシンガンの弾:
                case ItemName.ライフルの弾:
                case ItemName.マグナムの弾:
                case ItemName.手榴弾:

                case ItemName.レッドポーション:
                case ItemName.グリーンポーション:
                case ItemName.ブルーポーション:
                case ItemName.イエローポーション:
                case ItemName.パープルポーション:
                case ItemName.アクアポーション:
                case ItemName.ホワイトポーション:
                case ItemName.栄養剤:
                case ItemName.解毒剤:
                case ItemName.包帯:
                case ItemName.抗生物質:

                case ItemName.ボロボロアーマー:
                case ItemName.普通のアーマー:
                case ItemName.ピカピカアーマー:
                case ItemName.ガスマスク:

                case ItemName.結晶:
                    return true;

                default:
                    return false;
            }
        }

        /// <summary>
        /// Stat of a gun at upgrade level curLv, where 0 to 5 have their own values. Non-gun names
        /// return 0. Example: ハンドガン, 攻撃力, level 3 gives 180.
        /// </summary>
        public static int GetGunParameter(ItemName gunItemName, GunParameterName param, int curLv)
        {
            switch (gunItemName)
            {
                case ItemName.ハンドガン:
                    return GetHandgunParameter(param, curLv);
                case ItemName.ショットガン:
                    return GetShotgunParameter(param, curLv);
                case ItemName.サブマシンガン:
                    return GetSubmachineGunParameter(param, curLv);
                case ItemName.ライフル:
                    return GetRifleParameter(param, curLv);
                case ItemName.マグナム:
                    return GetMagnumParameter(param, curLv);

                default:
                    return 0;
            }
        }

        /// <summary>
        /// Each row gives the level 0 to 5 values of one stat, in the order the level indexer reads
        /// them.
        /// </summary>
        private static int GetHandgunParameter(GunParameterName param, int curLv)
        {
            switch (param)
            {
                case GunParameterName.攻撃力:
                    return GetGunParameter(curLv, 100, 120, 150, 180, 200, 250);
                case GunParameterName.連射速度:
                    return GetGunParameter(curLv, 10, 11, 12, 13, 14, 15);
                case GunParameterName.射程距離:
                    return GetGunParameter(curLv, 100, 120, 140, 160, 180, 200);
                case GunParameterName.クリティカル率:
                    return GetGunParameter(curLv, 5, 8, 10, 12, 14, 20);
                case GunParameterName.最大装弾数:
                    return GetGunParameter(curLv, 6, 8, 10, 12, 14, 20);

                default:
                    return 0;
            }
        }

        private static int GetShotgunParameter(GunParameterName param, int curLv)
        {
            switch (param)
            {
                case GunParameterName.攻撃力:
                    return GetGunParameter(curLv, 300, 360, 450, 540, 600, 750);
                case GunParameterName.連射速度:
                    return GetGunParameter(curLv, 10, 11, 12, 13, 14, 15);
                case GunParameterName.射程距離:
                    // The shortest range of the five guns, 10 at level 0 rising to 50 at level 5.
                    return GetGunParameter(curLv, 10, 15, 20, 25, 30, 50);
                case GunParameterName.クリティカル率:
                    return GetGunParameter(curLv, 5, 8, 10, 12, 14, 20);
                case GunParameterName.最大装弾数:
                    return GetGunParameter(curLv, 3, 4, 5, 6, 7, 10);

                default:
                    return 0;
            }
        }

        private static int GetSubmachineGunParameter(GunParameterName param, int curLv)
        {
            switch (param)
            {
                case GunParameterName.攻撃力:
                    return GetGunParameter(curLv, 20, 40, 60, 80, 100, 150);
                case GunParameterName.連射速度:
                    return GetGunParameter(curLv, 10, 11, 12, 13, 14, 15);
                case GunParameterName.射程距離:
                    return GetGunParameter(curLv, 50, 80, 100, 120, 150, 200);
                case GunParameterName.クリティカル率:
                    return GetGunParameter(curLv, 5, 8, 10, 12, 14, 20);
                case GunParameterName.最大装弾数:
                    // The largest magazine of the five guns, 30 at level 0 and 100 at level 5.
                    return GetGunParameter(curLv, 30, 40, 50, 60, 70, 100);

                default:
                    return 0;
            }
        }

        private static int GetRifleParameter(GunParameterName param, int curLv)
        {
            switch (param)
            {
                case GunParameterName.攻撃力:
                    // The level-4 entry is the GranadeAtk constant, so it follows any change to
                    // that constant.
                    return GetGunParameter(curLv, 500, 600, 750, 900, GranadeAtk, 1250);
                case GunParameterName.連射速度:
                    return GetGunParameter(curLv, 10, 11, 12, 13, 14, 15);
                case GunParameterName.射程距離:
                    return GetGunParameter(curLv, 200, 220, 240, 260, 280, 300);
                case GunParameterName.クリティカル率:
                    return GetGunParameter(curLv, 10, 15, 20, 25, 30, 35);
                case GunParameterName.最大装弾数:
                    return GetGunParameter(curLv, 6, 8, 10, 12, 14, 18);

                default:
                    return 0;
            }
        }
        private static int GetMagnumParameter(GunParameterName param, int curLv)
        {
            switch (param)
            {
                case GunParameterName.攻撃力:
                    return GetGunParameter(curLv, 1000, 1200, 1500, 1800, 2000, 2500);
                case GunParameterName.連射速度:
                    return GetGunParameter(curLv, 10, 11, 12, 13, 14, 15);
                case GunParameterName.射程距離:
                    return GetGunParameter(curLv, 100, 120, 140, 160, 180, 200);
                case GunParameterName.クリティカル率:
                    return GetGunParameter(curLv, 10, 12, 15, 18, 20, 25);
                case GunParameterName.最大装弾数:
                    return GetGunParameter(curLv, 3, 5, 7, 9, 11, 15);
                default:
                    return 0;
            }
        }

        /// <summary>
        /// Maps curLv 0 to 5 onto the six values. Any other level, negative or above 5, falls back
        /// to the level-0 value, so curLv 9 on the handgun attack row gives 100. Every caller here
        /// passes six values.
        /// </summary>
        private static int GetGunParameter(int curLv, params int[] value)
        {
            switch (curLv)
            {
                case 0:
                    return value[0];
                case 1:
                    return value[1];
                case 2:
                    return value[2];
                case 3:
                    return value[3];
                case 4:
                    return value[4];
                case 5:
                    return value[5];
                default:
                    return value[0];
            }
        }

        /// <summary>
        /// Price of raising one stat of the given gun by one level. The per-gun method reads the
        /// current level of that stat from data and asks for the cost of the next level. Non-gun
        /// names cost 0.
        /// </summary>
        public static int GetGunReinforcementCost(GunItemVariableData data, GunParameterName param)
        {
            switch (data.m_ItemName)
            {
                case ItemName.ハンドガン:
                    return GetHandgunReinforcementCost(data, param);
                case ItemName.ショットガン:
                    return GetShotgunReinforcementCost(data, param);
                case ItemName.サブマシンガン:
                    return GetSubmachineGunReinforcementCost(data, param);
                case ItemName.ライフル:
                    return GetRifleReinforcementCost(data, param);
                case ItemName.マグナム:
                    return GetMagnumReinforcementCost(data, param);

                default:
                    return 0;
            }
        }

        private static int GetHandgunReinforcementCost(GunItemVariableData data, GunParameterName param)
        {
            switch (param)
            {
                case GunParameterName.攻撃力:
                    // Level + 1 is the target level. A handgun at attack level 2 pays 10000 to
                    // reach 3; at level 5 the target is 6, which has no entry, so the cost is 0.
                    return GunReinforcementCost((data.GetAtkLevel() + 1), 5000, 8000, 10000, 12000, 15000);
                case GunParameterName.連射速度:
                    return GunReinforcementCost((data.GetSpdLevel() + 1), 1000, 2000, 3000, 4000, 5000);
                case GunParameterName.射程距離:
                    return GunReinforcementCost((data.GetRanLevel() + 1), 2000, 4000, 6000, 8000, 10000);
                case GunParameterName.クリティカル率:
                    return GunReinforcementCost((data.GetCriLevel() + 1), 5000, 10000, 15000, 20000, 25000);
                case GunParameterName.最大装弾数:
                    return GunReinforcementCost((data.GetCapLevel() + 1), 3000, 6000, 9000, 12000, 15000);
                default:
                    return 0;
            }
        }

        private static int GetShotgunReinforcementCost(GunItemVariableData data, GunParameterName param)
        {
            switch (param)
            {
                case GunParameterName.攻撃力:
                    // The five rows of each gun are costs for reaching levels 1 to 5, so each row
                    // holds one number fewer than the stat rows, which start at level 0.
                    return GunReinforcementCost((data.GetAtkLevel() + 1), 10000, 12000, 15000, 18000, 20000);
                case GunParameterName.連射速度:
                    return GunReinforcementCost((data.GetSpdLevel() + 1), 2000, 4000, 6000, 8000, 10000);
                case GunParameterName.射程距離:
                    return GunReinforcementCost((data.GetRanLevel() + 1), 3000, 6000, 9000, 12000, 15000);
                case GunParameterName.クリティカル率:
                    return GunReinforcementCost((data.GetCriLevel() + 1), 8000, 13000, 18000, 23000, 30000);
                case GunParameterName.最大装弾数:
                    return GunReinforcementCost((data.GetCapLevel() + 1), 3000, 6000, 9000, 12000, 20000);
                default:
                    return 0;
            }
        }
        private static int GetSubmachineGunReinforcementCost(GunItemVariableData data, GunParameterName param)
        {
            switch (param)
            {
                case GunParameterName.攻撃力:
                    return GunReinforcementCost((data.GetAtkLevel() + 1), 3000, 6000, 9000, 12000, 20000);
                case GunParameterName.連射速度:
                    return GunReinforcementCost((data.GetSpdLevel() + 1), 1000, 2000, 3000, 4000, 5000);
                case GunParameterName.射程距離:
                    return GunReinforcementCost((data.GetRanLevel() + 1), 3000, 6000, 9000, 12000, 15000);
                case GunParameterName.クリティカル率:
                    return GunReinforcementCost((data.GetCriLevel() + 1), 5000, 10000, 15000, 20000, 30000);
                case GunParameterName.最大装弾数:
                    return GunReinforcementCost((data.GetCapLevel() + 1), 5000, 8000, 11000, 14000, 20000);
                default:
                    return 0;
            }
        }

        private static int GetRifleReinforcementCost(GunItemVariableData data, GunParameterName param)
        {
            switch (param)
            {
                case GunParameterName.攻撃力:
                    return GunReinforcementCost((data.GetAtkLevel() + 1), 12000, 15000, 18000, 20000, 25000);
                case GunParameterName.連射速度:
                    return GunReinforcementCost((data.GetSpdLevel() + 1), 2000, 4000, 6000, 8000, 10000);
                case GunParameterName.射程距離:
                    return GunReinforcementCost((data.GetRanLevel() + 1), 3000, 6000, 9000, 12000, 15000);
                case GunParameterName.クリティカル率:
                    return GunReinforcementCost((data.GetCriLevel() + 1), 10000, 15000, 20000, 25000, 30000);
                case GunParameterName.最大装弾数:
                    return GunReinforcementCost((data.GetCapLevel() + 1), 4000, 8000, 12000, 16000, 20000);
                default:
                    return 0;
            }
        }

        private static int GetMagnumReinforcementCost(GunItemVariableData data, GunParameterName param)
        {
            switch (param)
            {
                case GunParameterName.攻撃力:
                    return GunReinforcementCost((data.GetAtkLevel() + 1), 15000, 20000, 25000, 30000, 40000);
                case GunParameterName.連射速度:
                    return GunReinforcementCost((data.GetSpdLevel() + 1), 3000, 6000, 9000, 12000, 15000);
                case GunParameterName.射程距離:
                    return GunReinforcementCost((data.GetRanLevel() + 1), 5000, 7500, 10000, 12500, 15000);
                case GunParameterName.クリティカル率:
                    return GunReinforcementCost((data.GetCriLevel() + 1), 5000, 10000, 15000, 20000, 30000);
                case GunParameterName.最大装弾数:
                    return GunReinforcementCost((data.GetCapLevel() + 1), 5000, 10000, 15000, 20000, 30000);
                default:
                    return 0;
            }
        }

        /// <summary>
        /// Only target levels 1 to 5 have a price. Any other value, 0, negatives and 6 or more
        /// included, returns 0, so a fully upgraded stat reports a cost of 0.
        /// </summary>
        private static int GunReinforcementCost(int targetLevel, int lv1Cost, int lv2Cost, int lv3Cost, int lv4Cost, int lv5Cost)
        {
            switch (targetLevel)
            {
                case 1:
                    return lv1Cost;
                case 2:
                    return lv2Cost;
                case 3:
                    return lv3Cost;
                case 4:
                    return lv4Cost;
                case 5:
                    return lv5Cost;
                default:
                    return 0;
            }
        }

        /// <summary>
        /// For melee weapons it returns the requested attack, range or maximum durability. For
        /// armours it returns one fixed value, whatever param is asked. Any other name returns 0.
        /// </summary>
        public static int GetConsumableItemParameter(ItemName itemName, MeleeParameterName param)
        {
            switch (itemName)
            {
                case ItemName.傘:
                    return GetMeleeParameter(param, 50, 2, 100);
                case ItemName.サバイバルナイフ:
                    return GetMeleeParameter(param, 200, 1, 300);
                case ItemName.鉄パイプ:
                    return GetMeleeParameter(param, 150, 2, 500);
                case ItemName.刀剣:
                    return GetMeleeParameter(param, 300, 2, GranadeAtk);

                case ItemName.ボロボロアーマー:
                    // Armours have no per-parameter table, so the same figure comes back for every
                    // param.
                    return GranadeAtk;
                case ItemName.普通のアーマー:
                    return 2000;
                case ItemName.ピカピカアーマー:
                    return 3000;

                default:
                    return 0;
            }
        }

        /// <summary>
        /// Picks one of the three given values; any param other than 攻撃力 or 射程距離 gets
        /// maxDurability.
        /// </summary>
        public static int GetMeleeParameter(MeleeParameterName param, int atk, int ran, int maxDurability)
        {
            switch (param)
            {
                case MeleeParameterName.攻撃力:
                    return atk;
                case MeleeParameterName.射程距離:
                    return ran;
                case MeleeParameterName.最大耐久値:
                default:
                    return maxDurability;
            }
        }

        /// <summary>
        /// True for the same seven items that ItemGetHelper stores with the consumable slot class
        /// and that GetConsumableItemParameter and GetRepairCost price.
        /// </summary>
        public static bool CheckConsumableItem(ItemName itemName)
        {
            switch (itemName)
            {
                case ItemName.傘:
                case ItemName.サバイバルナイフ:
                case ItemName.鉄パイプ:
                case ItemName.刀剣:

                case ItemName.ボロボロアーマー:
                case ItemName.普通のアーマー:
                case ItemName.ピカピカアーマー:
                    return true;

                default:
                    return false;
            }
        }

        /// <summary>
        /// Repair price for the seven consumable weapons and armours; every other item returns 0.
        /// </summary>
        public static int GetRepairCost(ItemName itemName)
        {
            switch (itemName)
            {
                case ItemName.傘:
                    return 5000;
                case ItemName.サバイバルナイフ:
                    return 10000;
                case ItemName.鉄パイプ:
                    return 10000;
                case ItemName.刀剣:
                    return 20000;

                case ItemName.ボロボロアーマー:
                    return 10000;
                case ItemName.普通のアーマー:
                    return 30000;
                case ItemName.ピカピカアーマー:
                    return 50000;

                default:
                    return 0;
            }
        }

        /// <summary>
        /// A ratio for each of the five items GetItemType files under HP回復, from 0.1 up to 1 for
        /// イエローポーション; every other item returns 0.
        /// </summary>
        public static float GetRecoveryRatio(ItemName itemName)
        {
            switch (itemName)
            {
                case ItemName.レッドポーション:
                    return  0.2f;
                case ItemName.グリーンポーション:
                    return 0.3f;
                case ItemName.ブルーポーション:
                    return 0.1f;
                case ItemName.イエローポーション:
                    return 1f;
                case ItemName.アクアポーション:
                    return 0.8f;

                default:
                    return 0;
            }
        }

        /// <summary>
        /// A whole-number amount, not a ratio, for the three items GetItemType files under HP増強;
        /// every other item returns 0.
        /// </summary>
        public static int GetAugmentationAmount(ItemName itemName)
        {
            switch (itemName)
            {
                case ItemName.パープルポーション:
                    return 10;
                case ItemName.ホワイトポーション:
                    return 30;
                case ItemName.栄養剤:
                    return 50;

                default:
                    return 0;
            }
        }

        /// <summary>
        /// Unlisted items also return 解毒, so this result alone cannot tell 解毒剤 apart from an item
        /// that is not a status item.
        /// </summary>
        public static HealthItemType GetHealthItemType(ItemName itemName)
        {
            switch (itemName)
            {
                case ItemName.解毒剤:
                    return HealthItemType.解毒;
                case ItemName.包帯:
                    return HealthItemType.止血;
                case ItemName.抗生物質:
                    return HealthItemType.治癒;

                default:
                    return HealthItemType.解毒;
            }
        }

        /// <summary>
        /// Armours return values below 1, falling in the order 0.9, 0.8, 0.7 across the three;
        /// every other item returns 1.
        /// </summary>
        public static float GetProtectorDamageReductionRatio(ItemName itemName)
        {
            switch (itemName)
            {
                case ItemName.ボロボロアーマー:
                    return 0.9f;
                case ItemName.普通のアーマー:
                    return 0.8f;
                case ItemName.ピカピカアーマー:
                    return 0.7f;

                default:
                    return 1;
            }
        }

        /// <summary>
        /// Same shape as the damage ratio: 1 for anything that is not an armour, then 0.8 and 0.5,
        /// down to 0 for ピカピカアーマー.
        /// </summary>
        public static float GetProtectorBleedRatio(ItemName itemName)
        {
            switch (itemName)
            {
                case ItemName.ボロボロアーマー:
                    return 0.8f;
                case ItemName.普通のアーマー:
                    return 0.5f;
                case ItemName.ピカピカアーマー:
                    return 0;

                default:
                    return 1;
            }
        }
    }
}
