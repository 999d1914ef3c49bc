/*
 * Static lookup tables map each EnemyAttackName to the data the attack state machine needs. These
 * are the squared distance at which the attack may begin, a damage multiplier, the animator state
 * hash to cross-fade to, whether it launches a projectile, and the phases in which it may be
 * chosen. Each lookup is a switch with a fallback return for names it does not list. A new attack
 * name therefore needs a case in every table where the fallback is not wanted.
 */
using UnityEngine;

namespace ZaldaLia
{
    public static class EnemyAttackData
    {
        /// <summary>
        /// 攻撃開始可能な最大距離を取得
        /// </summary>
        public static int GetSqrAttackStartMaxRange(EnemyAttackName attackName)
        {
            // Values are squared distances, so CheckSqrDist can compare them directly with
            // Vector3.SqrMagnitude without a square root. For example, 4 means 2 units, 36 means 6
            // units and 5 * 5 means 5 units.
            switch (attackName)
            {
                #region 集団雑魚
                case EnemyAttackName.殴る: return 4;
                case EnemyAttackName.振る: return 4;
                case EnemyAttackName.刺す: return 4;
                // 10 is a squared value, giving a start range of about 3.16 units.
                case EnemyAttackName.投げる: return 10;    // 査定用
                case EnemyAttackName.飛び掛かる: return 36;
                #endregion

                #region 単体雑魚
                case EnemyAttackName.胞子散布: return 9;
                case EnemyAttackName.触手ぶん回し歩行: return 1;
                case EnemyAttackName.触手伸ばし: return 1;
                #endregion

                #region ボス①
                case EnemyAttackName.射撃: return 100;
                case EnemyAttackName.チェーンソーを振り回す: return 100;
                #endregion

                #region ボス②
                case EnemyAttackName.連続斬り: return 5 * 5;
                case EnemyAttackName.牙突: return 5 * 5;
                case EnemyAttackName.回転斬り: return 5 * 5;
                // 12 * 12 lets this attack start from up to 12 units away, more than twice the
                // reach of the 5 unit attacks beside it.
                case EnemyAttackName.ジャンプ斬り: return 12 * 12;
                case EnemyAttackName.連続刺突: return 5 * 5;
                case EnemyAttackName.衝撃波: return 10 * 10;
                #endregion



                #region ボス③
                case EnemyAttackName.連打: return 5 * 5;
                case EnemyAttackName.アッパー: return 5 * 5;
                case EnemyAttackName.掌底: return 10 * 10;
                case EnemyAttackName.蹴り: return 5 * 5;
                case EnemyAttackName.回し蹴り: return 10 * 10;
                case EnemyAttackName.ジャンプ蹴り: return 10 * 10;
                #endregion
            }

            // Unlisted attacks fall back to a squared range of 1, so the player must be within 1
            // unit.
            return 1;
        }

        /// <summary>
        /// 専門の攻撃であるならば、使用武器のダメージを乗算する
        /// </summary>
        public static int GetTechnicalMultiplier(EnemyAttackName attackName)
        {
            // Only 掌底 and ジャンプ蹴り return 2. Every other listed attack and the fallback return 1,
            // which leaves damage unchanged when multiplied.
            switch (attackName)
            {
                #region 集団雑魚
                case EnemyAttackName.殴る: return 1;
                case EnemyAttackName.振る: return 1;
                case EnemyAttackName.刺す: return 1;
                case EnemyAttackName.投げる: return 1;
                case EnemyAttackName.飛び掛かる: return 1;
                #endregion

                #region 単体雑魚
                case EnemyAttackName.胞子散布: return 1;
                case EnemyAttackName.触手ぶん回し歩行: return 1;
                case EnemyAttackName.触手伸ばし: return 1;
                #endregion

                #region ボス①
                case EnemyAttackName.射撃: return 1;   // 消失タイプ(ボス①専門の攻撃)
                case EnemyAttackName.チェーンソーを振り回す: return 1;   // 消失タイプ(ボス①専門の攻撃)
                #endregion

                #region ボス②
                case EnemyAttackName.連続斬り: return 1;
                case EnemyAttackName.牙突: return 1;
                case EnemyAttackName.回転斬り: return 1;
                case EnemyAttackName.ジャンプ斬り: return 1;
                case EnemyAttackName.連続刺突: return 1;
                case EnemyAttackName.衝撃波: return 1; // 消失タイプ(ボス②専門の攻撃)
                #endregion



                #region ボス③
                case EnemyAttackName.連打: return 1;
                case EnemyAttackName.アッパー: return 1;
                case EnemyAttackName.掌底: return 2;
                case EnemyAttackName.蹴り: return 1;
                case EnemyAttackName.回し蹴り: return 1;
                case EnemyAttackName.ジャンプ蹴り: return 2;
                #endregion
            }

            return 1;
        }


        /// <summary>
        /// 攻撃のハッシュ値を取得する
        /// </summary>
        public static int GetHash(EnemyAttackName attackName)
        {
            // The first two groups read cached hashes from EnemyAnimationHashContainer.instance,
            // so that instance must be set before this is called. The others hash the state name
            // at call time with Animator.StringToHash, and that name must match the Animator
            // state's name exactly.
            switch (attackName)
            {
                #region 集団雑魚
                case EnemyAttackName.殴る: return EnemyAnimationHashContainer.instance.m_HitHash;
                case EnemyAttackName.振る: return EnemyAnimationHashContainer.instance.m_SwingHash;
                case EnemyAttackName.刺す: return EnemyAnimationHashContainer.instance.m_StabHash;
                case EnemyAttackName.投げる: return EnemyAnimationHashContainer.instance.m_ThrowHash;
                case EnemyAttackName.飛び掛かる: return EnemyAnimationHashContainer.instance.m_PounceHash;
                #endregion

                #region 単体雑魚
                case EnemyAttackName.胞子散布: return EnemyAnimationHashContainer.instance.m_SpoutHash;
                case EnemyAttackName.触手ぶん回し歩行: return EnemyAnimationHashContainer.instance.m_TentacleSwingingWalkHash;
                case EnemyAttackName.触手伸ばし: return EnemyAnimationHashContainer.instance.m_ExtendingTentaclesHash;
                #endregion

                #region ボス①
                case EnemyAttackName.射撃: return Animator.StringToHash("Shoot");
                case EnemyAttackName.チェーンソーを振り回す: return Animator.StringToHash("SwingChainsaw");
                #endregion

                #region ボス②
                case EnemyAttackName.連続斬り: return Animator.StringToHash("ContinuousSlash");
                case EnemyAttackName.牙突: return Animator.StringToHash("Gatotsu");
                case EnemyAttackName.回転斬り: return Animator.StringToHash("RotatingSlash");
                case EnemyAttackName.ジャンプ斬り: return Animator.StringToHash("JumpSlash");
                case EnemyAttackName.連続刺突: return Animator.StringToHash("ContinuousStab");
                case EnemyAttackName.衝撃波: return Animator.StringToHash("ShockWave");
                #endregion

                #region ボス③
                case EnemyAttackName.連打: return Animator.StringToHash("ContinuousHit");
                case EnemyAttackName.アッパー: return Animator.StringToHash("Uppercut");
                case EnemyAttackName.掌底: return Animator.StringToHash("SoleOfPalm");
                case EnemyAttackName.蹴り: return Animator.StringToHash("Kick");
                case EnemyAttackName.回し蹴り: return Animator.StringToHash("RotatingKick");
                case EnemyAttackName.ジャンプ蹴り: return Animator.StringToHash("JumpKick");
                    #endregion
            }

            // Unlisted attacks get hash 0, which callers then cross-fade to and compare against.
            return 0;
        }

        /// <summary>
        /// 発射物を生成して攻撃するタイプであるかチェックする
        /// </summary>
        public static bool GetThrowType(EnemyAttackName attackName)
        {
            // Only 投げる counts as a projectile attack. When this is true, EnemyAttackDerive_Normal
            // switches to its throw and replenish states.
            if (attackName == EnemyAttackName.投げる) return true;

            return false;
        }

        /// <summary>
        /// 攻撃が有効なフェーズを取得する
        /// </summary>
        public static int[] GetPhase(EnemyAttackName attackName)
        {
            // Each call allocates a new array; PhaseCheck only reads it while Init builds the
            // attack list.
            switch (attackName)
            {
                #region ボス②
                case EnemyAttackName.連続斬り: return new int[] { 0 };
                case EnemyAttackName.牙突: return new int[] { 0 };
                // Attacks listed for several phases stay in the pool when the owner is initialised
                // for a later phase. For phase 1, this group offers only 回転斬り and ジャンプ斬り.
                case EnemyAttackName.回転斬り: return new int[] { 0, 1, 2 };
                case EnemyAttackName.ジャンプ斬り: return new int[] { 0, 1, 2 };
                case EnemyAttackName.連続刺突: return new int[] { 0 };
                case EnemyAttackName.衝撃波: return new int[] { 0 };
                #endregion

                #region ボス③
                case EnemyAttackName.連打: return new int[] { 0, 1, 2, 3 };
                case EnemyAttackName.アッパー: return new int[] { 0, 1, 2, 3 };
                case EnemyAttackName.掌底: return new int[] { 0, 1, 2, 3 };
                case EnemyAttackName.蹴り: return new int[] { 0, 1, 2, 3 };
                case EnemyAttackName.回し蹴り: return new int[] { 0, 1, 2, 3 };
                case EnemyAttackName.ジャンプ蹴り: return new int[] { 0, 1, 2, 3 };
                    #endregion



                // 他の攻撃はフェーズ0で有効とする
            }

            // An attack without a case is valid only in phase 0, so an owner initialised with any
            // other phase never selects it.
            return new int[] { 0 };
        }
    }
}
