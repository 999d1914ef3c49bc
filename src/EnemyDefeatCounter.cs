/*
 * Keeps the shared defeat total in GManager's common data and formats it with a label in the
 * current language. CountUp is called from the death paths. Once the total reaches int.MaxValue,
 * both the increment and the achievement call are skipped.
 */
using System.Text;
using UnityEngine;

namespace ZaldaLia
{
	public static class EnemyDefeatCounter
	{
		public static void CountUp()
		{
			if (GManager.instance.m_CommonData.m_EnemyDefeatCount < int.MaxValue)
			{
				GManager.instance.m_CommonData.m_EnemyDefeatCount++;
				AchievementManager.ReleaseEnemyDefeatAchievement();
			}
		}

		public static string GetEnemyDefeateCountStr()
		{
			// The result is the label, a slash, then the count; for example, English with 12
			// defeats gives "Number of enemies defeated/12".
			StringBuilder sb = new StringBuilder(TranslateEnemyDefeatCountWord());
			sb.Append($"/");
			sb.Append(string.Format("{0}", GManager.instance.m_CommonData.m_EnemyDefeatCount));
			return sb.ToString();
		}

		private static string TranslateEnemyDefeatCountWord()
		{
			switch (GManager.instance.m_SettingData.m_Language)
			{
				case Language.日本語: return "敵撃破数";
				case Language.英語: return "Number of enemies defeated";
				case Language.簡体中国語: return "击败的敌人数量";
				case Language.繫体中国語: return "撃敗敵人數量";
				case Language.韓国語: return "적격파수";
				case Language.ロシア語: return "Количество побежденных врагов";
				case Language.ドイツ語: return "Anzahl der besiegten Feinde";
				case Language.フランス語: return "Nombre d'ennemis vaincus";
				case Language.ポルトガル語: return "Número de inimigos derrotados";
				case Language.スペイン語: return "Número de enemigos derrotados";
				case Language.イタリア語: return "Numero di nemici sconfitti";
				case Language.トルコ語: return "Yenilen düşman sayısı";
				// An unlisted language gives null, which the StringBuilder constructor treats as
				// empty, so the text then starts with the slash.
				default: return null;
			}
		}
	}
}
