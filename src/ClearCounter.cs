/*
 * Counts game clears in the shared common data and builds a localized "word/count" label for them.
 * CountUp adds one only when Check passes, then saves through DataManager.PartialSaveAtClear with
 * the current game's ID.
 */
using System.Text;
using static ZaldaLia.DataManager;

namespace ZaldaLia
{
	public class ClearCounter
	{
		public static void CountUp()
		{
			if (!Check())
			{
				return;
			}
			
			// The count stops at int.MaxValue, so it can never wrap negative.
			if (GManager.instance.m_CommonData.m_ClearCount < int.MaxValue)
			{
				GManager.instance.m_CommonData.m_ClearCount++;
				DataManager.PartialSaveAtClear(GManager.instance.m_GameData.m_ID);
			}
		}
		
		/// <summary>
		/// Fails as soon as an entry whose Check(id) is false already has m_Cleared set; an empty
		/// array passes.
		/// </summary>
		private static bool Check()
		{
			int id = GManager.instance.m_GameData.m_ID;
			IdAndClearFlag[] idArray = GetIdArray();
 
			for (int i = 0; i < idArray.Length; i++)
			{
				if (!idArray[i].Check(id))
				{
					if (idArray[i].m_Cleared)
					{
						return false;
					}
				}
			}
			return true;
		}
		
		/// <summary>
		/// Example: English with 3 clears gives "NumberOfClears/3". An unlisted language gets null,
		/// which StringBuilder treats as empty, giving "/3".
		/// </summary>
		public static string GetClearCountStr()
		{
			StringBuilder sb = new StringBuilder(TranslateClearCountWord());
			sb.Append("/");
			sb.Append($"{GManager.instance.m_CommonData.m_ClearCount}");
			return sb.ToString();
		}
		
		private static string TranslateClearCountWord()
		{
			switch (GManager.instance.m_SettingData.m_Language)
			{
				case Language.日本語:	{ return "クリア回数"; }
				case Language.英語:		{ return "NumberOfClears"; }
				case Language.簡体中国語: return "圈数";
				case Language.繫体中国語: return "圈數";
				case Language.韓国語:	{ return "클리어 횟수"; }
				case Language.ロシア語:	{ return "Количество прохождений"; }
				case Language.ドイツ語:	{ return "Anzahl der Runden"; }
				case Language.フランス語:{ return "Nombre de tours"; }
				case Language.ポルトガル語: return "Número de voltas";
				case Language.スペイン語:{ return "Número de vueltas"; }
				case Language.イタリア語:{ return "Numero di giri"; }
				case Language.トルコ語: return "Tur sayısı";
			}
			return null;
		}
	}
}
