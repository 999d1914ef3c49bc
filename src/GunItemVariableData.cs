/*
 * Holds one gun's per-instance state: the rounds currently loaded and five upgrade levels for
 * attack, fire rate, range, accuracy and capacity. The name-and-count constructor loads the gun to
 * its level-0 maximum from ItemInformation. The copy constructors carry all state across, and the
 * overrides expose that state through the ItemVariableData interface. Each level-up method raises
 * one level and then checks whether all five levels have reached 5 to release an achievement.
 */
using System;

namespace ZaldaLia
{
    [Serializable]
    public class GunItemVariableData : ItemVariableData
    {
        // 現在装弾数
        public int m_CurCap = 5;

        // 攻撃力の強化段階
        public int m_AtkLv = 0;

        // 連射速度の強化段階
        public int m_SpdLv = 0;

        // 射程の強化段階
        public int m_RanLv = 0;

        // 命中精度の強化段階
        public int m_CriLv = 0;

        // 装弾数の強化段階
        public int m_CapLv = 0;



        /// <summary>
        /// コンストラクタ
        /// </summary>
        public GunItemVariableData(ItemName itemName, int num) :base(itemName, num)
		{
            // After these assignments the loaded count is replaced by the item's maximum capacity
            // at upgrade level 0, so the field default of 5 only lasts until that lookup returns.
            m_ItemName = itemName;
            m_Number = num;

            // 未強化時の最大装弾数を初期値とする
            m_CurCap = ItemInformation.GetGunParameter(m_ItemName, ItemInformation.GunParameterName.最大装弾数, 0);
        }

        /// <summary>
        /// コンストラクタ
        /// </summary>
        public GunItemVariableData(GunItemVariableData data, int num)
        {
            // Copies every upgrade level and the loaded count from data but takes the stack count
            // from num, so the new instance matches the source gun apart from how many it
            // represents.
            m_ItemName = data.m_ItemName;
            m_Number = num;
            m_CurCap = data.m_CurCap;
            m_AtkLv = data.m_AtkLv;
            m_SpdLv = data.m_SpdLv;
            m_RanLv = data.m_RanLv;
            m_CriLv = data.m_CriLv;
            m_CapLv = data.m_CapLv;
        }

        /// <summary>
        /// コンストラクタ
        /// </summary>
        public GunItemVariableData(ItemVariableData original)
        {
            // 引数をキャスト
            var data = original as GunItemVariableData;

            // データセット
            m_ItemName = data.m_ItemName;
            // Copies all state including the count; original is cast with as, so it has to be a
            // GunItemVariableData.
            m_Number = data.m_Number;
            m_CurCap = data.m_CurCap;
            m_AtkLv = data.m_AtkLv;
            m_SpdLv = data.m_SpdLv;
            m_RanLv = data.m_RanLv;
            m_CriLv = data.m_CriLv;
            m_CapLv = data.m_CapLv;
        }

        /// <summary>
        /// 銃弾消費
        /// </summary>
        public override void BulletConsume() => m_CurCap -= 1;

        /// <summary>
        /// 現在装弾数を取得
        /// </summary>
        public override int GetCurrentCapacity() => m_CurCap;

        /// <summary>
        /// リロード
        /// </summary>
        public override void Replenishment(int num) => m_CurCap += num;

        #region 強化

        /// <summary>
        /// 攻撃力強化段階数を取得
        /// </summary>
        public override int GetAtkLevel() => m_AtkLv;

        /// <summary>
        /// 攻撃力強化
        /// </summary>
        public void AtkLvUp()
        {
            // 強化段階アップ
            m_AtkLv++;

            // 実績関連
            ReleaseAchievement();
        }

        /// <summary>
        /// 連射速度強化段階数を取得
        /// </summary>
        public override int GetSpdLevel() => m_SpdLv;

        /// <summary>
        /// 連射速度強化
        /// </summary>
        public void SpdLvUp()
        {
            // 強化段階アップ
            m_SpdLv++;

            // 実績関連
            ReleaseAchievement();
        }

        /// <summary>
        /// 射程強化段階数を取得
        /// </summary>
        public override int GetRanLevel() => m_RanLv;

        /// <summary>
        /// 射程強化
        /// </summary>
        public void RanLvUp()
        {
            // 強化段階アップ
            m_RanLv++;

            // 実績関連
            ReleaseAchievement();
        }

        /// <summary>
        /// 命中精度強化段階数を取得
        /// </summary>
        public override int GetCriLevel() => m_CriLv;

        /// <summary>
        /// 命中精度強化
        /// </summary>
        public void CriLvUp()
        {
            // 強化段階アップ
            m_CriLv++;

            // 実績関連
            ReleaseAchievement();
        }

        /// <summary>
        /// 装弾数強化段階数を取得
        /// </summary>
        public override int GetCapLevel() => m_CapLv;

        /// <summary>
        /// 装弾数強化
        /// </summary>
        public void CapLvUp()
        {
            // 強化段階アップ
            m_CapLv++;

            // 実績関連
            ReleaseAchievement();
        }

        /// <summary>
        /// 実績解除用メソッド
        /// </summary>
        private void ReleaseAchievement()
		{
            // 銃アイテムの強化が完了した時
            if (m_AtkLv == 5 && m_SpdLv == 5 && m_RanLv == 5 && m_CriLv == 5 && m_CapLv == 5)
            {
                // The check uses equality, so it passes only on the level-up that brings the last
                // stat to exactly 5 while the other four already sit at 5. Any further level-up
                // pushes one stat to 6 and the check fails again, so later upgrades do not release
                // it through this path.
                AchievementManager.ReleaseReinforcementAchievement(m_ItemName);
            }
        }

        #endregion
    }
}
