/*
 * Grants achievements and shows them. Each grant tests the achievement's bit in the shared common
 * data, sets the bit only if it is clear, and asks AchievementDisplayController.instance to show
 * it, so an achievement is shown at most once while its flag stays set. The component grants its
 * configured scene achievement in Start and watches total play time in Update, once the display
 * controller exists. The public static Release methods use no instance state; they decide grants
 * from GManager.instance's game and common data. Most save the common data after each new grant;
 * the clear group saves once after all its checks, and the boss method saves even when nothing new
 * is granted.
 */
using System.Collections;
using UnityEngine;

namespace ZaldaLia
{
	public class AchievementManager : MonoBehaviour
	{
		/// <summary>
		/// Granted by Start when the scene loads; leaving it at なし makes Start do nothing.
		/// </summary>
		[Header("実績(当該シーン読込時に実行する)")] [SerializeField]
		private Achievement m_Achievement = Achievement.なし;

		/// <summary>
		/// Set in Awake to the latest instance; none of the static methods below reads it.
		/// </summary>
		public static AchievementManager instance;

		/// <summary>
		/// Latches the 5-hour tier so Update tests it at most once per component lifetime while the
		/// hour count is between 5 and 9.
		/// </summary>
		private bool m_Over5h;

		private void Awake()
		{
			instance = this;

			// Awake runs even when the component is disabled on an active object, and coroutines
			// keep running on a disabled component, so the wait starts either way.
			StartCoroutine(Wait());
		}

		/// <summary>
		/// Polls once per frame until the display controller exists, then enables the component; if
		/// it starts disabled, this holds back Start and Update, which both call Display on that
		/// instance.
		/// </summary>
		private IEnumerator Wait() // AchievementDisplayController.instanceの生成待ち
		{
			while (AchievementDisplayController.instance == null)
			{
				yield return null;
			}

			enabled = true;
		}

		private void Start()
		{
			if (m_Achievement == Achievement.なし)
			{
				return;
			}
			
			// Set the flag, save, then display; an achievement already held is neither saved nor
			// shown again.
			if (!BitCalculator.FlagCheck(m_Achievement))
			{
				BitCalculator.FlagChange(m_Achievement);
				DataManager.Save(DataManager.Data.コモンデータ);
				AchievementDisplayController.instance.Display(m_Achievement);
			}
		}

		private void Update()
		{
			// Only the whole-hour part of the total play time is tested, so 9 hours and 59 minutes
			// still misses the 10-hour tier.
			if (GManager.instance.m_CommonData.m_TotalPlayTime_Hour >= 10)
			{
				if (!BitCalculator.FlagCheck(Achievement.総プレイ時間10時間))
				{
					BitCalculator.FlagChange(Achievement.総プレイ時間10時間);
					DataManager.Save(DataManager.Data.コモンデータ);
					AchievementDisplayController.instance.Display(Achievement.総プレイ時間10時間);
				}
				// Disabling stops all further Update calls, because once 10 hours are reached
				// there is nothing left to grant here.
				enabled = false;
			}
			else if (GManager.instance.m_CommonData.m_TotalPlayTime_Hour >= 5 && !m_Over5h)
			{
				if (!BitCalculator.FlagCheck(Achievement.総プレイ時間5時間))
				{
					BitCalculator.FlagChange(Achievement.総プレイ時間5時間);
					DataManager.Save(DataManager.Data.コモンデータ);
					AchievementDisplayController.instance.Display(Achievement.総プレイ時間5時間);
				}
				// Set whether or not the flag was new, so later frames skip this branch.
				m_Over5h = true;
			}
		}

        #region ボス系

        /// <summary>
        /// Unlike the other single grants, this saves the common data even when the achievement was
        /// already held.
        /// </summary>
        public static void ReleaseBossAchievement(Achievement achievement)
        {
	        if (!BitCalculator.FlagCheck(achievement))
	        {
		        BitCalculator.FlagChange(achievement);
		        AchievementDisplayController.instance.Display(achievement);
	        }
	        DataManager.Save(DataManager.Data.コモンデータ);
        }
        #endregion

        #region クリア系

        /// <summary>
        /// The first flag is set without being displayed. The four checks only set flags and
        /// display, and the single save at the end writes them all, so a check added here needs no
        /// save of its own.
        /// </summary>
        public static void ReleaseClearAchievement()
        {
	        BitCalculator.FlagChange(Achievement.偽りの夢は醒めた);
	        
	        ReleaseClearDifficultyAchievement();
	        ReleaseClearCountAchievement();
	        ReleaseClearTimeAchievement();
	        ReleaseClearSaveCountAchivement();
	        
	        DataManager.Save(DataManager.Data.コモンデータ);
        }
        
        /// <summary>
        /// Grants are cumulative by difficulty: Hard sets the Easy, Normal and Hard flags. Any
        /// Difficulty value other than the three named ones sets only 最高難易度クリア.
        /// </summary>
        private static void ReleaseClearDifficultyAchievement()
        {
	        if (GManager.instance.m_GameData.m_Difficulty == Difficulty.イージー)
	        {
		        if (!BitCalculator.FlagCheck(Achievement.イージーモードクリア))
		        {
			        BitCalculator.FlagChange(Achievement.イージーモードクリア);
			        AchievementDisplayController.instance.Display(Achievement.イージーモードクリア);
		        }
	        }
	        else if (GManager.instance.m_GameData.m_Difficulty == Difficulty.ノーマル)
	        {
		        if (!BitCalculator.FlagCheck(Achievement.イージーモードクリア))
		        {
			        BitCalculator.FlagChange(Achievement.イージーモードクリア);
			        AchievementDisplayController.instance.Display(Achievement.イージーモードクリア);
		        }
		        if (!BitCalculator.FlagCheck(Achievement.ノーマルモードクリア))
		        {
			        BitCalculator.FlagChange(Achievement.ノーマルモードクリア);
			        AchievementDisplayController.instance.Display(Achievement.ノーマルモードクリア);
		        }
	        }
	        else if (GManager.instance.m_GameData.m_Difficulty == Difficulty.ハード)
	        {
		        if (!BitCalculator.FlagCheck(Achievement.イージーモードクリア))
		        {
			        BitCalculator.FlagChange(Achievement.イージーモードクリア);
			        AchievementDisplayController.instance.Display(Achievement.イージーモードクリア);
		        }
		        if (!BitCalculator.FlagCheck(Achievement.ノーマルモードクリア))
		        {
			        BitCalculator.FlagChange(Achievement.ノーマルモードクリア);
			        AchievementDisplayController.instance.Display(Achievement.ノーマルモードクリア);
		        }
		        if (!BitCalculator.FlagCheck(Achievement.ハードモードクリア))
		        {
			        BitCalculator.FlagChange(Achievement.ハードモードクリア);
			        AchievementDisplayController.instance.Display(Achievement.ハードモードクリア);
		        }
	        }
	        else
	        {
		        if (!BitCalculator.FlagCheck(Achievement.最高難易度クリア))
		        {
			        BitCalculator.FlagChange(Achievement.最高難易度クリア);
			        AchievementDisplayController.instance.Display(Achievement.最高難易度クリア);
		        }
	        }
        }
        
        private static void ReleaseClearCountAchievement()
        {
	        // Matches the clear count exactly, so only counts 1, 3 and 5 grant anything; a count
	        // of 4 or 6 does nothing.
	        if (GManager.instance.m_CommonData.m_ClearCount == 1)
	        {
		        if (!BitCalculator.FlagCheck(Achievement.初クリア))
		        {
			        BitCalculator.FlagChange(Achievement.初クリア);
			        AchievementDisplayController.instance.Display(Achievement.初クリア);
		        }
	        }
	        else if (GManager.instance.m_CommonData.m_ClearCount == 3)
	        {
		        if (!BitCalculator.FlagCheck(Achievement.クリア3周))
		        {
			        BitCalculator.FlagChange(Achievement.クリア3周);
			        AchievementDisplayController.instance.Display(Achievement.クリア3周);
		        }
	        }
	        else if (GManager.instance.m_CommonData.m_ClearCount == 5)
	        {
		        if (!BitCalculator.FlagCheck(Achievement.クリア5周))
		        {
			        BitCalculator.FlagChange(Achievement.クリア5周);
			        AchievementDisplayController.instance.Display(Achievement.クリア5周);
		        }
	        }
        }
        
        private static void ReleaseClearTimeAchievement()
        {
	        // Example: 1 h 25 min 30 s gives 3600 + 1500 + 30 = 5130 seconds.
	        float totalSec = GManager.instance.m_GameData.m_PlayTime_Hour * 3600f + GManager.instance.m_GameData.m_PlayTime_Min * 60f + GManager.instance.m_GameData.m_PlayTime_Sec;
	        
	        // Thresholds are 90 min (5400 s), 3 h (10800 s) and 5 h (18000 s). A faster tier also
	        // grants every slower one, so 5130 s grants all three and 9000 s grants the 3 h and 5
	        // h tiers.
	        if (totalSec <= 5400f)
	        {
		        if (!BitCalculator.FlagCheck(Achievement.クリア1時間30分以内))
		        {
			        BitCalculator.FlagChange(Achievement.クリア1時間30分以内);
			        AchievementDisplayController.instance.Display(Achievement.クリア1時間30分以内);
		        }
		        if (!BitCalculator.FlagCheck(Achievement.クリア3時間以内))
		        {
			        BitCalculator.FlagChange(Achievement.クリア3時間以内);
			        AchievementDisplayController.instance.Display(Achievement.クリア3時間以内);
		        }
		        if (!BitCalculator.FlagCheck(Achievement.クリア5時間以内))
		        {
			        BitCalculator.FlagChange(Achievement.クリア5時間以内);
			        AchievementDisplayController.instance.Display(Achievement.クリア5時間以内);
		        }
	        }
	        else if (totalSec <= 10800f)
	        {
		        if (!BitCalculator.FlagCheck(Achievement.クリア3時間以内))
		        {
			        BitCalculator.FlagChange(Achievement.クリア3時間以内);
			        AchievementDisplayController.instance.Display(Achievement.クリア3時間以内);
		        }
		        if (!BitCalculator.FlagCheck(Achievement.クリア5時間以内))
		        {
			        BitCalculator.FlagChange(Achievement.クリア5時間以内);
			        AchievementDisplayController.instance.Display(Achievement.クリア5時間以内);
		        }
	        }
	        else if (totalSec <= 18000f)
	        {
		        if (!BitCalculator.FlagCheck(Achievement.クリア5時間以内))
		        {
			        BitCalculator.FlagChange(Achievement.クリア5時間以内);
			        AchievementDisplayController.instance.Display(Achievement.クリア5時間以内);
		        }
	        }
        }
        
        private static void ReleaseClearSaveCountAchivement()
        {
	        // A run with no saves grants all three tiers only with at most three continues. With
	        // four or more continues none is granted, because the else-if branches are not
	        // reached.
	        if (GManager.instance.m_GameData.m_SaveCount == 0)
	        {
		        if (GManager.instance.m_GameData.m_ContinueCount <= 3)
		        {
			        if (!BitCalculator.FlagCheck(Achievement.ノーセーブクリア))
			        {
				        BitCalculator.FlagChange(Achievement.ノーセーブクリア);
				        AchievementDisplayController.instance.Display(Achievement.ノーセーブクリア);
			        }
			        if (!BitCalculator.FlagCheck(Achievement.セーブ回数5回以内))
			        {
				        BitCalculator.FlagChange(Achievement.セーブ回数5回以内);
				        AchievementDisplayController.instance.Display(Achievement.セーブ回数5回以内);
			        }
			        if (!BitCalculator.FlagCheck(Achievement.セーブ回数10回以内))
			        {
				        BitCalculator.FlagChange(Achievement.セーブ回数10回以内);
				        AchievementDisplayController.instance.Display(Achievement.セーブ回数10回以内);
			        }
		        }
	        }
	        else if (GManager.instance.m_GameData.m_SaveCount <= 5)
	        {
		        // One to five saves grant the 5-save and 10-save tiers.
		        if (!BitCalculator.FlagCheck(Achievement.セーブ回数5回以内))
		        {
			        BitCalculator.FlagChange(Achievement.セーブ回数5回以内);
			        AchievementDisplayController.instance.Display(Achievement.セーブ回数5回以内);
		        }
		        if (!BitCalculator.FlagCheck(Achievement.セーブ回数10回以内))
		        {
			        BitCalculator.FlagChange(Achievement.セーブ回数10回以内);
			        AchievementDisplayController.instance.Display(Achievement.セーブ回数10回以内);
		        }
	        }
	        else if (GManager.instance.m_GameData.m_SaveCount <= 10)
	        {
		        // Six to ten saves grant only the 10-save tier.
		        if (!BitCalculator.FlagCheck(Achievement.セーブ回数10回以内))
		        {
			        BitCalculator.FlagChange(Achievement.セーブ回数10回以内);
			        AchievementDisplayController.instance.Display(Achievement.セーブ回数10回以内);
		        }
	        }
        }
        #endregion
		
        #region 強化系

        /// <summary>
        /// Only the five listed weapons have an upgrade achievement; any other ItemName matches no
        /// case and does nothing. Each grant saves before it displays.
        /// </summary>
        public static void ReleaseReinforcementAchievement(ItemName itemName)
        {
	        switch (itemName)
	        {
		        case ItemName.ハンドガン:
			        if (!BitCalculator.FlagCheck(Achievement.ハンドガン最大強化))
			        {
				        BitCalculator.FlagChange(Achievement.ハンドガン最大強化);
				        DataManager.Save(DataManager.Data.コモンデータ);
				        AchievementDisplayController.instance.Display(Achievement.ハンドガン最大強化);
			        }
			        break;
		        case ItemName.ショットガン:
			        if (!BitCalculator.FlagCheck(Achievement.ショットガン最大強化))
			        {
				        BitCalculator.FlagChange(Achievement.ショットガン最大強化);
				        DataManager.Save(DataManager.Data.コモンデータ);
				        AchievementDisplayController.instance.Display(Achievement.ショットガン最大強化);
			        }
			        break;
		        case ItemName.サブマシンガン:
			        if (!BitCalculator.FlagCheck(Achievement.サブマシンガン最大強化))
			        {
				        BitCalculator.FlagChange(Achievement.サブマシンガン最大強化);
				        DataManager.Save(DataManager.Data.コモンデータ);
				        AchievementDisplayController.instance.Display(Achievement.サブマシンガン最大強化);
			        }
			        break;
		        case ItemName.ライフル:
			        if (!BitCalculator.FlagCheck(Achievement.ライフル最大強化))
			        {
				        BitCalculator.FlagChange(Achievement.ライフル最大強化);
				        DataManager.Save(DataManager.Data.コモンデータ);
				        AchievementDisplayController.instance.Display(Achievement.ライフル最大強化);
			        }
			        break;
		        case ItemName.マグナム:
			        if (!BitCalculator.FlagCheck(Achievement.マグナム最大強化))
			        {
				        BitCalculator.FlagChange(Achievement.マグナム最大強化);
				        DataManager.Save(DataManager.Data.コモンデータ);
				        AchievementDisplayController.instance.Display(Achievement.マグナム最大強化);
			        }
			        break;
	        }
        }
        #endregion

        #region 数値系

        public static void ReleaseMoneyAchievement()
        {
	        // Tiers are exclusive: money of 1,000,000 or more checks only カルマ100万, so a player who
	        // goes from below 100,000 straight past a million gets only that one in this call.
	        if (GManager.instance.m_GameData.m_Money >= 1000000)
	        {
		        if (!BitCalculator.FlagCheck(Achievement.カルマ100万))
		        {
			        BitCalculator.FlagChange(Achievement.カルマ100万);
			        DataManager.Save(DataManager.Data.コモンデータ);
			        AchievementDisplayController.instance.Display(Achievement.カルマ100万);
		        }
	        }
	        else if (GManager.instance.m_GameData.m_Money >= 100000)
	        {
		        if (!BitCalculator.FlagCheck(Achievement.カルマ10万))
		        {
			        BitCalculator.FlagChange(Achievement.カルマ10万);
			        DataManager.Save(DataManager.Data.コモンデータ);
			        AchievementDisplayController.instance.Display(Achievement.カルマ10万);
		        }
	        }
        }
        
        public static void ReleaseHpAchievement()
        {
	        // Tests the current maximum HP; any value below 1000 grants nothing.
	        if (GManager.instance.m_GameData.m_CurMaxHp >= 1000f)
	        {
		        if (!BitCalculator.FlagCheck(Achievement.最大HP強化完了))
		        {
			        BitCalculator.FlagChange(Achievement.最大HP強化完了);
			        DataManager.Save(DataManager.Data.コモンデータ);
			        AchievementDisplayController.instance.Display(Achievement.最大HP強化完了);
		        }
	        }
        }
        
        public static void ReleaseItemSlotAchievement()
        {
	        // Granted once at least 15 item slots are available.
	        if (GManager.instance.m_GameData.m_AvailableItemSlotNum >= 15)
	        {
		        if (!BitCalculator.FlagCheck(Achievement.アイテムスロット最大拡張))
		        {
			        BitCalculator.FlagChange(Achievement.アイテムスロット最大拡張);
			        DataManager.Save(DataManager.Data.コモンデータ);
			        AchievementDisplayController.instance.Display(Achievement.アイテムスロット最大拡張);
		        }
	        }
        }
        
        public static void ReleaseEnemyDefeatAchievement()
        {
	        // Uses the same exclusive tiers as money: 500 or more checks only 敵撃破数500, and 100 to
	        // 499 checks 敵撃破数100.
	        if (GManager.instance.m_CommonData.m_EnemyDefeatCount >= 500)
	        {
		        if (!BitCalculator.FlagCheck(Achievement.敵撃破数500))
		        {
			        BitCalculator.FlagChange(Achievement.敵撃破数500);
			        DataManager.Save(DataManager.Data.コモンデータ);
			        AchievementDisplayController.instance.Display(Achievement.敵撃破数500);
		        }
	        }
	        else if (GManager.instance.m_CommonData.m_EnemyDefeatCount >= 100)
	        {
		        if (!BitCalculator.FlagCheck(Achievement.敵撃破数100))
		        {
			        BitCalculator.FlagChange(Achievement.敵撃破数100);
			        DataManager.Save(DataManager.Data.コモンデータ);
			        AchievementDisplayController.instance.Display(Achievement.敵撃破数100);
		        }
	        }
        }
        #endregion
    }
}
