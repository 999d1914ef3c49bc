/*
 * Pays the reward for a defeated enemy type into the save data's money, capped at int.MaxValue. It
 * then shows the amounts before and after, and checks money achievements. The amount comes from a
 * fixed table per EnemyName, with 0 for any type not listed.
 */
using UnityEngine;

namespace ZaldaLia
{
	public static class GetMoneyFromEnemy
	{
		public static void GetMoney(EnemyName type)
		{
			int prevAmount = GManager.instance.m_GameData.m_Money;
			int amount = GetAmount(type);
			// With no overflow, the difference is at least 0 and the reward is added, as with 1000
			// plus 500. If the sum passes int.MaxValue, it wraps negative in unchecked arithmetic,
			// and the subtraction wraps as well. For example, int.MaxValue-100 plus 500 gives
			// -400, so money is set to int.MaxValue.
			if (int.MaxValue - (GManager.instance.m_GameData.m_Money + amount) >= 0)
			{
				GManager.instance.m_GameData.m_Money += amount;
			}
			else
			{
				GManager.instance.m_GameData.m_Money = int.MaxValue;
			}

			// prevAmount was read before the update, so the display gets the old and new totals,
			// for example 1000 and 1500 for a reward of 500.
			MoneyGetDisplayAtEnemyDefeat.instance.Display(prevAmount, GManager.instance.m_GameData.m_Money);
			AchievementManager.ReleaseMoneyAchievement();
		}

		private static int GetAmount(EnemyName type)
		{
			switch (type)
			{
				case EnemyName.男性市民A: return 500;
				case EnemyName.男性市民B: return 500;
				case EnemyName.女性市民A: return 500;
				case EnemyName.女性市民B: return 500;
				case EnemyName.メンズスーツ: return 800;
				case EnemyName.レディーススーツ: return 800;
				case EnemyName.男性警官: return 1000;
				case EnemyName.女性警官: return 1000;
				case EnemyName.男性囚人: return 2000;
				case EnemyName.女性囚人: return 2000;
				case EnemyName.裁判所男性職員: return 2500;
				case EnemyName.裁判所女性職員: return 2500;
				case EnemyName.花犬: return 1500;
				case EnemyName.毒花: return 1000;
				case EnemyName.ウイルス花: return 1000;
				case EnemyName.寄生花_毒タイプ: return 3000;
				case EnemyName.寄生花_ウイルスタイプ: return 3000;
				case EnemyName.花人間_毒タイプ: return 5000;
				case EnemyName.花人間_ウイルスタイプ: return 5000;
				case EnemyName.ガンマン: return 10000;
				case EnemyName.死刑囚: return 5;
				case EnemyName.チェーンソーおじさん: return 0;
				case EnemyName.執行者: return 100000;
				case EnemyName.審判者: return 100000;
				case EnemyName.審判者分身: return 5;
				case EnemyName.守護者: return 100000;
				// Unlisted names pay 0, and the display and achievement calls still run.
				default: return 0;
			}
		}
	}
}
