/*
 * Static lookup tables that turn an EnemyName into gameplay values: hit points, per-part damage
 * data, reaction chances, faint and wait ranges, attack, sight, speeds and a broad EnemyType. Each
 * getter is a switch with a default, so a name left out of a table takes that default instead of
 * failing. GetEnemyBodyDataArray is the one method that combines others. It takes the private part
 * list for the name, scales GetInitialHP by each part's HP ratio and pairs the result with the
 * part's multiplier. EnemyBodyData then calls back into the tag getter and the per-part rule
 * getters when a part's HP runs out.
 */
namespace ZaldaLia
{
    public static class EnemyBaseData
    {
        /// <summary>
        /// Lower and upper bound of a faint duration as returned by GetFaintingTimeRange. The
        /// constructor stores both values as given and nothing checks that min is not above max,
        /// though every entry in that table keeps min ≤ max.
        /// </summary>
        public struct FaintingTimeRange
        {
            public int m_Min;
            
            public int m_Max;

            public FaintingTimeRange(int min, int max)
            {
                m_Min = min;
                m_Max = max;
            }
        }

        /// <summary>
        /// Same shape as FaintingTimeRange, filled by GetWaitTimeRange. Its default value, made
        /// with the parameterless constructor, has both bounds at 0.
        /// </summary>
        public struct WaitTimeRange
        {
            public int m_Min;
            
            public int m_Max;

            public WaitTimeRange(int min, int max)
            {
                m_Min = min;
                m_Max = max;
            }
        }

        /// <summary>
        /// Broad category returned by GetEnemyType. It is not derived from any other table here, so
        /// a new name needs its own case there or it is counted as 人間男.
        /// </summary>
        public enum EnemyType
        {
            人間男,
            人間女,
            動物,
            化物,
            特殊
        }
        
        /// <summary>
        /// 体力(ゲーム開始時)
        /// </summary>
        public static int GetInitialHP(EnemyName enemyName)
        {
            // Base values go through DifficultyApplicant.Apply, but the default branch returns a
            // raw 100 that is not passed through it. A name missing here therefore gets 100 at
            // every difficulty. This value is also the pool that GetEnemyBodyDataArray hands out
            // to each body part.
            switch (enemyName)
            {
                case EnemyName.男性市民A : return DifficultyApplicant.Apply(500);
                case EnemyName.男性市民B : return DifficultyApplicant.Apply(500);
                case EnemyName.女性市民A : return DifficultyApplicant.Apply(500);
                case EnemyName.女性市民B : return DifficultyApplicant.Apply(500);
                case EnemyName.メンズスーツ : return DifficultyApplicant.Apply(500);
                case EnemyName.レディーススーツ : return DifficultyApplicant.Apply(500);
                case EnemyName.男性警官 : return DifficultyApplicant.Apply(1200);
                case EnemyName.女性警官 : return DifficultyApplicant.Apply(1200);
                case EnemyName.男性囚人 : return DifficultyApplicant.Apply(1500);
                case EnemyName.女性囚人 : return DifficultyApplicant.Apply(1500);
                case EnemyName.裁判所男性職員 : return DifficultyApplicant.Apply(2000);
                case EnemyName.裁判所女性職員 : return DifficultyApplicant.Apply(2000);
                case EnemyName.花犬 : return DifficultyApplicant.Apply(1000);
                case EnemyName.毒花 : return DifficultyApplicant.Apply(1000);
                case EnemyName.ウイルス花 : return DifficultyApplicant.Apply(1000);
                case EnemyName.寄生花_毒タイプ : return DifficultyApplicant.Apply(1300);
                case EnemyName.寄生花_ウイルスタイプ : return DifficultyApplicant.Apply(1300);
                case EnemyName.花人間_毒タイプ : return DifficultyApplicant.Apply(2500);
                case EnemyName.花人間_ウイルスタイプ : return DifficultyApplicant.Apply(2500);
                // If Apply leaves 10 unchanged, each of ガンマン's arms and legs starts with (int)(10
                // * 0.5f) = 5 once GetEnemyBodyDataArray applies the limb ratio.
                case EnemyName.ガンマン : return DifficultyApplicant.Apply(10);
                case EnemyName.死刑囚 : return DifficultyApplicant.Apply(1500);
                case EnemyName.チェーンソーおじさん : return DifficultyApplicant.Apply(10000);
                case EnemyName.執行者 : return DifficultyApplicant.Apply(20000);
                case EnemyName.審判者 : return DifficultyApplicant.Apply(30000);
                case EnemyName.審判者分身 : return DifficultyApplicant.Apply(500);
                case EnemyName.守護者 : return DifficultyApplicant.Apply(50000);
                default: return 100;
            }
        }
        
        /// <summary>
        /// 敵の部位のデータ
        /// </summary>
        public static EnemyBodyData[] GetEnemyBodyDataArray(EnemyName enemyName)
        {
            // The part list comes first because its length sets the array size: one entry for 毒花
            // and ウイルス花, six for every other name.
            EnemyBodyParts[] enemyBodyParts = GetEnemyBodyParts(enemyName);
            
            // Each part is seeded from this same whole-body value and does not draw from a shared
            // pool. For six parts the starting values add up to 1 + 1 + 4 × 0.5 = 4 times the
            // initial HP.
            int initialHP = GetInitialHP(enemyName);
            
            var enemyBodyDataArray = new EnemyBodyData[enemyBodyParts.Length];
            for (int i = 0; i < enemyBodyDataArray.Length; i++)
            {
                float hpRatio = GetEnemyBodyPartsHpRatio(enemyBodyParts[i]);
                float multiplier = GetEnemyBodyPartsMultiplier(enemyBodyParts[i]);
                
                // The cast truncates toward zero. With an initial HP of 1200, the head and body
                // get 1200 and each limb gets (int)(1200 * 0.5f) = 600. With 1001, a limb gets
                // 500. The part's multiplier is stored next to its HP for Damage to report.
                enemyBodyDataArray[i] = new EnemyBodyData(enemyBodyParts[i], (int) (initialHP * hpRatio), multiplier);
            }

            return enemyBodyDataArray;
        }

        /// <summary>
        /// 敵の部位(GameObject名称、Scene上には存在しない)
        /// </summary>
        private static EnemyBodyParts[] GetEnemyBodyParts(EnemyName enemyName)
        {
            // Private overload keyed by EnemyName. The public overload with the same name takes an
            // EnemyBodyParts and returns a tag string, and C# picks between them by argument type.
            // The order of the default array is the order of the EnemyBodyData entries built from
            // it.
            switch (enemyName)
            {
                // 毒花 and ウイルス花 get only a body part, so their whole HP sits in one entry with
                // ratio 1 and multiplier 1, and they have no head entry.
                case EnemyName.毒花 : return new[] {EnemyBodyParts.胴体};
                case EnemyName.ウイルス花 : return new[] {EnemyBodyParts.胴体};
                default : return new[] {EnemyBodyParts.頭部, EnemyBodyParts.左腕, EnemyBodyParts.右腕, EnemyBodyParts.左脚, EnemyBodyParts.右脚, EnemyBodyParts.胴体};
            }
        }

        /// <summary>
        /// 敵の部位HP割合
        /// </summary>
        private static float GetEnemyBodyPartsHpRatio(EnemyBodyParts enemyBodyParts)
        {
            // Share of GetInitialHP that each part starts with. The default of 1 covers any part
            // value not listed.
            switch (enemyBodyParts)
            {
                case EnemyBodyParts.頭部 : return 1;
                case EnemyBodyParts.胴体 : return 1;
                case EnemyBodyParts.左腕 : return 0.5f;
                case EnemyBodyParts.右腕 : return 0.5f;
                case EnemyBodyParts.左脚 : return 0.5f;
                case EnemyBodyParts.右脚 : return 0.5f;
                default : return 1;
            }
        }

        /// <summary>
        /// 敵の部位掛け率(頭部にダメージを与えると2倍)
        /// </summary>
        private static float GetEnemyBodyPartsMultiplier(EnemyBodyParts enemyBodyParts)
        {
            // Value handed back through the multiplier output of EnemyBodyData.Damage when this
            // part is hit. Damage itself subtracts the unscaled damage from the part's HP, so
            // applying this factor is left to whoever reads that output.
            switch (enemyBodyParts)
            {
                case EnemyBodyParts.頭部 : return 2;
                case EnemyBodyParts.胴体 : return 1;
                case EnemyBodyParts.左腕 : return 0.8f;
                case EnemyBodyParts.右腕 : return 0.8f;
                case EnemyBodyParts.左脚 : return 0.8f;
                case EnemyBodyParts.右脚 : return 0.8f;
                default : return 1;
            }
        }

        /// <summary>
        /// 敵の部位(GameObject名称、Scene上には存在しない)
        /// </summary>
        public static string GetEnemyBodyParts(EnemyBodyParts enemyBodyParts)
        {
            // Maps a part to the tag that EnemyBodyData.Damage compares against the hit transform.
            // These strings have to match the tags on the objects a raycast hits, and any part
            // value not listed gives null.
            switch (enemyBodyParts)
            {
                case EnemyBodyParts.頭部 : return "Enemy_Head";
                case EnemyBodyParts.胴体 : return "Enemy_Body";
                case EnemyBodyParts.左腕 : return "Enemy_LeftArm";
                case EnemyBodyParts.右腕 : return "Enemy_RightArm";
                case EnemyBodyParts.左脚 : return "Enemy_LeftLeg";
                case EnemyBodyParts.右脚 : return "Enemy_RightLeg";
                default : return null;
            }
        }

        /// <summary>
        /// 部位の損壊許可
        /// </summary>
        public static bool GetPartsDestruction(EnemyName enemyName, EnemyBodyParts enemyBodyParts)
        {
            // 花犬、毒花、ウイルス花、寄生花_毒タイプ、寄生花_ウイルスタイプ、花人間_毒タイプ、花人間_ウイルスタイプは、全身が破損しない
            switch (enemyName)
            {
                // EnemyBodyData.Damage reads this only when a part's HP reaches zero. False means
                // the part never breaks for these names, whichever part was hit.
                case EnemyName.花犬 : return false;
                case EnemyName.毒花 : return false;
                case EnemyName.ウイルス花 : return false;
                case EnemyName.寄生花_毒タイプ : return false;
                case EnemyName.寄生花_ウイルスタイプ : return false;
                case EnemyName.花人間_毒タイプ : return false;
                case EnemyName.花人間_ウイルスタイプ : return false;
                
                // ガンマン is the one listed name whose result depends on the part: only its head can
                // break, and every other part returns false.
                case EnemyName.ガンマン : return (enemyBodyParts == EnemyBodyParts.頭部);
            
                // 死刑囚、チェーンソーおじさん、執行者、審判者、守護者、審判者分身は、全身が破損しない
                case EnemyName.死刑囚 : return false;
                case EnemyName.チェーンソーおじさん : return false;
                case EnemyName.執行者 : return false;
                case EnemyName.審判者 : return false;
                case EnemyName.守護者 : return false;
                case EnemyName.審判者分身 : return false;
                
                // Of the names in GetInitialHP, only the twelve human names reach this branch. For
                // them the body is the one part that never breaks.
                default : return (enemyBodyParts != EnemyBodyParts.胴体); // 頭部、手足にダメージを受けると損壊
            }
        }

        /// <summary>
        /// 即死判定
        /// </summary>
        public static bool GetInstanceDeath(EnemyName enemyName, EnemyBodyParts enemyBodyParts)
        {
            // 死刑囚、チェーンソーおじさん、執行者、審判者、守護者は、即死しない
            switch (enemyName)
            {
                // 審判者分身 has no case here. It falls through to the default and dies instantly on a
                // depleted head, like ordinary enemies.
                case EnemyName.死刑囚 : return false;
                case EnemyName.チェーンソーおじさん : return false;
                case EnemyName.執行者 : return false;
                case EnemyName.審判者 : return false;
                case EnemyName.守護者 : return false;
                
                // Only the head triggers instant death. EnemyBodyData.Damage calls this only at
                // the hit that brings that part's HP to zero or below.
                default : return (enemyBodyParts == EnemyBodyParts.頭部);
            }
        }
        
        /// <summary>
        /// 武器を落とす判定
        /// </summary>
        public static bool GetLostWeapon(EnemyName enemyName, EnemyBodyParts enemyBodyParts)
        {
            // 花犬や毒花には武器がない

            switch (enemyName)
            {
                // Every non-human name is listed except 審判者分身, so only the twelve human names and
                // 審判者分身 reach the default.
                case EnemyName.花犬 : return false;
                case EnemyName.毒花 : return false;
                case EnemyName.ウイルス花 : return false;
                case EnemyName.寄生花_毒タイプ : return false;
                case EnemyName.寄生花_ウイルスタイプ : return false;
                case EnemyName.花人間_毒タイプ : return false;
                case EnemyName.花人間_ウイルスタイプ : return false;
                case EnemyName.ガンマン : return false;
                case EnemyName.死刑囚 : return false;
                case EnemyName.チェーンソーおじさん : return false;
                case EnemyName.執行者 : return false;
                case EnemyName.審判者 : return false;
                case EnemyName.守護者 : return false;
                
                // Only the right arm drops the weapon. Depleting the left arm does not.
                default : return (enemyBodyParts == EnemyBodyParts.右腕);
            }
        }

        /// <summary>
        /// 匍匐行動の判定
        /// </summary>
        public static bool GetCrawling(EnemyName enemyName, EnemyBodyParts enemyBodyParts)
        {
            switch (enemyName)
            {
                // Same exclusions as GetLostWeapon, so again only the twelve human names and 審判者分身
                // can get a true result.
                case EnemyName.花犬 : return false;
                case EnemyName.毒花 : return false;
                case EnemyName.ウイルス花 : return false;
                case EnemyName.寄生花_毒タイプ : return false;
                case EnemyName.寄生花_ウイルスタイプ : return false;
                case EnemyName.花人間_毒タイプ : return false;
                case EnemyName.花人間_ウイルスタイプ : return false;
                case EnemyName.ガンマン : return false;
                case EnemyName.死刑囚 : return false;
                case EnemyName.チェーンソーおじさん : return false;
                case EnemyName.執行者 : return false;
                case EnemyName.審判者 : return false;
                case EnemyName.守護者 : return false;
                
                // Either leg reaching zero HP sets crawling. If both legs are depleted, each leg
                // reports the flag on its own depleting hit.
                default : return (enemyBodyParts == EnemyBodyParts.左脚 || enemyBodyParts == EnemyBodyParts.右脚);
            }
        }

        /// <summary>
        /// ひるみやすさ(ダメージを受けた際にダメージモーションを実行する確率の設定)
        /// 0 (痛がらない)、100 (必ず痛がる)の間で設定
        /// </summary>
        public static int GetFalterPercent(EnemyName enemyName)
        {
            // Values are chances from 0 to 100, and most listed names sit between 0 and 20. Names
            // with no case get the default of 100, the highest value in the table. These include
            // 寄生花_ウイルスタイプ, 花人間_ウイルスタイプ, 執行者, 審判者, 審判者分身 and 守護者.
            switch (enemyName)
            {
                case EnemyName.男性市民A : return 15;
                case EnemyName.男性市民B : return 15;
                case EnemyName.女性市民A : return 15;
                case EnemyName.女性市民B : return 15;
                case EnemyName.メンズスーツ : return 15;
                case EnemyName.レディーススーツ : return 15;
                case EnemyName.男性警官 : return 10;
                case EnemyName.女性警官 : return 10;
                case EnemyName.男性囚人 : return 8;
                case EnemyName.女性囚人 : return 8;
                case EnemyName.裁判所男性職員 : return 0;
                case EnemyName.裁判所女性職員 : return 0;
                case EnemyName.花犬 : return 0;
                case EnemyName.毒花 : return 0;
                case EnemyName.ウイルス花 : return 0;
                case EnemyName.寄生花_毒タイプ : return 20;
                case EnemyName.花人間_毒タイプ : return 20;
                case EnemyName.ガンマン : return 0;
                case EnemyName.死刑囚 : return 8;
                case EnemyName.チェーンソーおじさん : return 0;
                
                default : return 100;
            }
        }
        
        /// <summary>
        /// 転倒しやすさ(ダメージを受けた際に転倒する確率の設定)
        /// 0 (倒れない)、100 (必ず倒れる)の間で設定
        /// </summary>
        public static int GetFallDownPercent(EnemyName enemyName)
        {
            // Lists the same names as GetFalterPercent and also gives 100 to every unlisted one.
            // For each listed name the fall chance is at most its falter chance, for example 15
            // and 5 for citizens, and 8 and 8 for 死刑囚.
            switch (enemyName)
            {
                case EnemyName.男性市民A : return 5;
                case EnemyName.男性市民B : return 5;
                case EnemyName.女性市民A : return 5;
                case EnemyName.女性市民B : return 5;
                case EnemyName.メンズスーツ : return 5;
                case EnemyName.レディーススーツ : return 5;
                case EnemyName.男性警官 : return 3;
                case EnemyName.女性警官 : return 3;
                case EnemyName.男性囚人 : return 3;
                case EnemyName.女性囚人 : return 3;
                case EnemyName.裁判所男性職員 : return 0;
                case EnemyName.裁判所女性職員 : return 0;
                case EnemyName.花犬 : return 0;
                case EnemyName.毒花 : return 0;
                case EnemyName.ウイルス花 : return 0;
                case EnemyName.寄生花_毒タイプ : return 5;
                case EnemyName.花人間_毒タイプ : return 5;
                case EnemyName.ガンマン : return 0;
                case EnemyName.死刑囚 : return 8;
                case EnemyName.チェーンソーおじさん : return 0;
                
                default : return 100;
            }
        }

        /// <summary>
        /// 気絶時間
        /// </summary>
        public static FaintingTimeRange GetFaintingTimeRange(EnemyName enemyName)
        {
            // Lists every name in GetInitialHP except 寄生花_ウイルスタイプ and 花人間_ウイルスタイプ, which fall to
            // the default (3, 6). The range (0, 0) goes to 花犬, 毒花, ウイルス花, ガンマン, チェーンソーおじさん, 執行者,
            // 審判者 and 守護者.
            switch (enemyName)
            {
                case EnemyName.男性市民A : return new FaintingTimeRange(3, 6);
                case EnemyName.男性市民B : return new FaintingTimeRange(3, 6);
                case EnemyName.女性市民A : return new FaintingTimeRange(3, 6);
                case EnemyName.女性市民B : return new FaintingTimeRange(3, 6);
                case EnemyName.メンズスーツ : return new FaintingTimeRange(3, 6);
                case EnemyName.レディーススーツ : return new FaintingTimeRange(3, 6);
                case EnemyName.男性警官 : return new FaintingTimeRange(3, 5);
                case EnemyName.女性警官 : return new FaintingTimeRange(3, 5);
                case EnemyName.男性囚人 : return new FaintingTimeRange(3, 5);
                case EnemyName.女性囚人 : return new FaintingTimeRange(3, 5);
                case EnemyName.裁判所男性職員 : return new FaintingTimeRange(3, 6);
                case EnemyName.裁判所女性職員 : return new FaintingTimeRange(3, 6);
                case EnemyName.花犬 : return new FaintingTimeRange(0, 0);
                case EnemyName.毒花 : return new FaintingTimeRange(0, 0);
                case EnemyName.ウイルス花 : return new FaintingTimeRange(0, 0);
                case EnemyName.寄生花_毒タイプ : return new FaintingTimeRange(2, 5);
                case EnemyName.花人間_毒タイプ : return new FaintingTimeRange(2, 3);
                case EnemyName.ガンマン : return new FaintingTimeRange(0, 0);
                case EnemyName.死刑囚 : return new FaintingTimeRange(3, 5);
                case EnemyName.チェーンソーおじさん : return new FaintingTimeRange(0, 0);
                case EnemyName.執行者 : return new FaintingTimeRange(0, 0);
                case EnemyName.審判者 : return new FaintingTimeRange(0, 0);
                // 審判者分身 gets the same (3, 6) range as the citizens, unlike 審判者 itself, which gets
                // (0, 0).
                case EnemyName.審判者分身 : return new FaintingTimeRange(3, 6);
                case EnemyName.守護者 : return new FaintingTimeRange(0, 0);
                
                default : return new FaintingTimeRange(3, 6);
            }
        }

        /// <summary>
        /// 攻撃力倍率
        /// </summary>
        public static float GetAtkMultiplier(EnemyName enemyName)
        {
            // Returns a factor, not a damage value. The 1.0f entries and the default of 1 give the
            // same result, so only human names differ from 1, ranging from 0.7 for レディーススーツ to 1.3
            // for 女性市民B.
            switch (enemyName)
            {
                case EnemyName.男性市民A : return 1.2f;
                case EnemyName.男性市民B : return 1.1f;
                case EnemyName.女性市民A : return 0.9f;
                case EnemyName.女性市民B : return 1.3f;
                case EnemyName.メンズスーツ : return 0.8f;
                case EnemyName.レディーススーツ : return 0.7f;
                case EnemyName.男性警官 : return 1.2f;
                case EnemyName.女性警官 : return 1.0f;
                case EnemyName.男性囚人 : return 1.2f;
                case EnemyName.女性囚人 : return 1.0f;
                case EnemyName.裁判所男性職員 : return 1.2f;
                case EnemyName.裁判所女性職員 : return 1.0f;
                case EnemyName.花犬 : return 1.0f;
                case EnemyName.毒花 : return 1.0f;
                case EnemyName.ウイルス花 : return 1.0f;
                case EnemyName.寄生花_毒タイプ : return 1.0f;
                case EnemyName.花人間_毒タイプ : return 1.0f;
                case EnemyName.ガンマン : return 1.0f;
                case EnemyName.死刑囚 : return 1.0f;
                case EnemyName.チェーンソーおじさん : return 1.0f;
                
                default : return 1;
            }
        }

        /// <summary>
        /// 索敵範囲(範囲内に世界最高水準のステルス戦闘力を誇る芸術家がいたら発見される)
        /// </summary>
        public static int GetSqrVisibleRange(EnemyName enemyName)
        {
            // Each value is the square of a range (25 * 25 = 625), so it has to be compared with a
            // squared distance: a plain distance of 30 would pass a check against 625. 毒花, ウイルス花
            // and 死刑囚 return 0, and unlisted names get 20 * 20 = 400.
            switch (enemyName)
            {
                case EnemyName.男性市民A : return 15 * 15;
                case EnemyName.男性市民B : return 15 * 15;
                case EnemyName.女性市民A : return 15 * 15;
                case EnemyName.女性市民B : return 15 * 15;
                case EnemyName.メンズスーツ : return 15 * 15;
                case EnemyName.レディーススーツ : return 15 * 15;
                case EnemyName.男性警官 : return 25 * 25;
                case EnemyName.女性警官 : return 25 * 25;
                case EnemyName.男性囚人 : return 20 * 20;
                case EnemyName.女性囚人 : return 20 * 20;
                case EnemyName.裁判所男性職員 : return 15 * 15;
                case EnemyName.裁判所女性職員 : return 15 * 15;
                case EnemyName.花犬 : return 25 * 25;
                case EnemyName.毒花 : return 0;
                case EnemyName.ウイルス花 : return 0;
                case EnemyName.寄生花_毒タイプ : return 20 * 20;
                case EnemyName.寄生花_ウイルスタイプ : return 20 * 20;
                case EnemyName.花人間_毒タイプ : return 20 * 20;
                case EnemyName.ガンマン : return 25 * 25;
                case EnemyName.死刑囚 : return 0;
                case EnemyName.チェーンソーおじさん : return 30 * 30;
                
                default : return 20 * 20;
            }
        }

        /// <summary>
        /// 歩く速度
        /// </summary>
        public static float GetWalkSpeed(EnemyName enemyName)
        {
            // Paired with GetRunSpeed. For every listed name except チェーンソーおじさん, the run speed is
            // exactly twice the walk speed (0.9 → 1.8, 1.3 → 2.6), and the defaults of 1 and 2
            // keep that ratio. チェーンソーおじさん walks at 1 but runs at 5.
            switch (enemyName)
            {
                case EnemyName.男性市民A : return 1;
                case EnemyName.男性市民B : return 1;
                case EnemyName.女性市民A : return 1.2f;
                case EnemyName.女性市民B : return 1.2f;
                case EnemyName.メンズスーツ : return 0.9f;
                case EnemyName.レディーススーツ : return 1;
                case EnemyName.男性警官 : return 1.2f;
                case EnemyName.女性警官 : return 1.3f;
                case EnemyName.男性囚人 : return 1.2f;
                case EnemyName.女性囚人 : return 1.3f;
                case EnemyName.裁判所男性職員 : return 1;
                case EnemyName.裁判所女性職員 : return 0.9f;
                case EnemyName.花犬 : return 1;
                // 毒花, ウイルス花 and 死刑囚 have 0 for both speeds, along with 0 for visible range and
                // miss time.
                case EnemyName.毒花 : return 0;
                case EnemyName.ウイルス花 : return 0;
                case EnemyName.寄生花_毒タイプ : return 1;
                case EnemyName.花人間_毒タイプ : return 1;
                case EnemyName.ガンマン : return 1;
                case EnemyName.死刑囚 : return 0;
                case EnemyName.チェーンソーおじさん : return 1;
                
                default : return 1;
            }
        }
        
        /// <summary>
        /// 走る速さ
        /// </summary>
        public static float GetRunSpeed(EnemyName enemyName)
        {
            switch (enemyName)
            {
                case EnemyName.男性市民A : return 2;
                case EnemyName.男性市民B : return 2;
                case EnemyName.女性市民A : return 2.4f;
                case EnemyName.女性市民B : return 2.4f;
                case EnemyName.メンズスーツ : return 1.8f;
                case EnemyName.レディーススーツ : return 2;
                case EnemyName.男性警官 : return 2.4f;
                case EnemyName.女性警官 : return 2.6f;
                case EnemyName.男性囚人 : return 2.4f;
                case EnemyName.女性囚人 : return 2.6f;
                case EnemyName.裁判所男性職員 : return 2;
                case EnemyName.裁判所女性職員 : return 1.8f;
                case EnemyName.花犬 : return 2;
                case EnemyName.毒花 : return 0;
                case EnemyName.ウイルス花 : return 0;
                case EnemyName.寄生花_毒タイプ : return 2;
                case EnemyName.花人間_毒タイプ : return 2;
                case EnemyName.ガンマン : return 2;
                case EnemyName.死刑囚 : return 0;
                case EnemyName.チェーンソーおじさん : return 5;
                
                default : return 2;
            }
        }

        /// <summary>
        /// 見失う時間
        /// </summary>
        public static int GetMissTime(EnemyName enemyName)
        {
            // Listed values run from 0 to 100. Names with no case, such as 寄生花_ウイルスタイプ or 執行者, get
            // 20 * 20 = 400, four times the largest listed value.
            switch (enemyName)
            {
                case EnemyName.男性市民A : return 10;
                case EnemyName.男性市民B : return 10;
                case EnemyName.女性市民A : return 10;
                case EnemyName.女性市民B : return 10;
                case EnemyName.メンズスーツ : return 10;
                case EnemyName.レディーススーツ : return 10;
                case EnemyName.男性警官 : return 20;
                case EnemyName.女性警官 : return 20;
                case EnemyName.男性囚人 : return 25;
                case EnemyName.女性囚人 : return 25;
                case EnemyName.裁判所男性職員 : return 10;
                case EnemyName.裁判所女性職員 : return 10;
                case EnemyName.花犬 : return 10;
                case EnemyName.毒花 : return 0;
                case EnemyName.ウイルス花 : return 0;
                case EnemyName.寄生花_毒タイプ : return 15;
                case EnemyName.花人間_毒タイプ : return 15;
                case EnemyName.ガンマン : return 100;
                case EnemyName.死刑囚 : return 0;
                case EnemyName.チェーンソーおじさん : return 100;
                
                default : return 20 * 20;
            }
        }

        /// <summary>
        /// ランダム待機時間
        /// </summary>
        public static bool GetRandomWaitTime(EnemyName enemyName)
        {
            // Returns a flag, not a duration: false only for ガンマン and チェーンソーおじさん, true for every
            // other name. Both of those names have min equal to max, (5, 5), in GetWaitTimeRange.
            switch (enemyName)
            {
                case EnemyName.ガンマン : return false;
                case EnemyName.チェーンソーおじさん : return false;
                default : return true;
            }
        }

        /// <summary>
        /// 待機時間の範囲
        /// </summary>
        public static WaitTimeRange GetWaitTimeRange(EnemyName enemyName)
        {
            // Unlike most per-name tables, this one covers every name that GetInitialHP lists. Its
            // default is reached only by an EnemyName value outside those cases.
            switch (enemyName)
            {
                case EnemyName.男性市民A : return new WaitTimeRange(5, 10);
                case EnemyName.男性市民B : return new WaitTimeRange(4, 9);
                case EnemyName.女性市民A : return new WaitTimeRange(6, 7);
                case EnemyName.女性市民B : return new WaitTimeRange(6, 8);
                case EnemyName.メンズスーツ : return new WaitTimeRange(7, 10);
                case EnemyName.レディーススーツ : return new WaitTimeRange(6, 9);
                case EnemyName.男性警官 : return new WaitTimeRange(3, 7);
                case EnemyName.女性警官 : return new WaitTimeRange(4, 8);
                case EnemyName.男性囚人 : return new WaitTimeRange(6, 9);
                case EnemyName.女性囚人 : return new WaitTimeRange(7, 10);
                case EnemyName.裁判所男性職員 : return new WaitTimeRange(3, 8);
                case EnemyName.裁判所女性職員 : return new WaitTimeRange(4, 9);
                case EnemyName.花犬 : return new WaitTimeRange(5, 5);
                case EnemyName.毒花 : return new WaitTimeRange(5, 8);
                case EnemyName.ウイルス花 : return new WaitTimeRange(5, 8);
                case EnemyName.寄生花_毒タイプ : return new WaitTimeRange(8, 12);
                case EnemyName.花人間_毒タイプ : return new WaitTimeRange(5, 9);
                case EnemyName.寄生花_ウイルスタイプ : return new WaitTimeRange(8, 12);
                case EnemyName.花人間_ウイルスタイプ : return new WaitTimeRange(5, 9);
                case EnemyName.ガンマン : return new WaitTimeRange(5, 5);
                case EnemyName.死刑囚 : return new WaitTimeRange(5, 10);
                case EnemyName.チェーンソーおじさん : return new WaitTimeRange(5, 5);
                case EnemyName.執行者 : return new WaitTimeRange(5, 5);
                case EnemyName.審判者 : return new WaitTimeRange(5, 5);
                case EnemyName.審判者分身 : return new WaitTimeRange(5, 5);
                case EnemyName.守護者 : return new WaitTimeRange(5, 5);
                
                // new WaitTimeRange() is the struct's zeroed value, so both bounds are 0.
                default : return new WaitTimeRange();
            }
        }

        /// <summary>
        /// Covers the same 26 names as GetInitialHP. The default of 人間男 applies to any other value.
        /// </summary>
        public static EnemyType GetEnemyType(EnemyName enemyName)
        {
            switch (enemyName)
            {
                case EnemyName.男性市民A : return EnemyType.人間男;
                case EnemyName.男性市民B : return EnemyType.人間男;
                case EnemyName.女性市民A : return EnemyType.人間女;
                case EnemyName.女性市民B : return EnemyType.人間女;
                case EnemyName.メンズスーツ : return EnemyType.人間男;
                case EnemyName.レディーススーツ : return EnemyType.人間女;
                case EnemyName.男性警官 : return EnemyType.人間男;
                case EnemyName.女性警官 : return EnemyType.人間女;
                case EnemyName.男性囚人 : return EnemyType.人間男;
                case EnemyName.女性囚人 : return EnemyType.人間女;
                case EnemyName.裁判所男性職員 : return EnemyType.人間男;
                case EnemyName.裁判所女性職員 : return EnemyType.人間女;
                case EnemyName.花犬 : return EnemyType.動物;
                case EnemyName.毒花 : return EnemyType.化物;
                case EnemyName.ウイルス花 : return EnemyType.化物;
                case EnemyName.寄生花_毒タイプ : return EnemyType.化物;
                case EnemyName.寄生花_ウイルスタイプ : return EnemyType.化物;
                case EnemyName.花人間_毒タイプ : return EnemyType.化物;
                case EnemyName.花人間_ウイルスタイプ : return EnemyType.化物;
                case EnemyName.ガンマン : return EnemyType.特殊;
                case EnemyName.死刑囚 : return EnemyType.特殊;
                case EnemyName.チェーンソーおじさん : return EnemyType.特殊;
                case EnemyName.執行者 : return EnemyType.特殊;
                case EnemyName.審判者 : return EnemyType.特殊;
                case EnemyName.審判者分身 : return EnemyType.特殊;
                case EnemyName.守護者 : return EnemyType.特殊;
                
                default : return EnemyType.人間男;
            }
        }
    }
}
