using UnityEngine;

namespace ZaldaLia
{
	/// <summary>
	/// Holds the checkpoint state used when the player continues.
	/// </summary>
	public class ContinueEvent
	{
		public static GameData m_ContinueData;

		public static void Init()
		{
			// Shares the live GameData object, so later play changes this checkpoint until Save
			// makes a copy.
			m_ContinueData = GManager.instance.m_GameData;
		}
        
		public static void Save()
		{
			m_ContinueData = new GameData(GManager.instance.m_GameData);
		}

		/// <summary>
		/// Once loaded, the checkpoint object becomes the live data, so play after this changes it
		/// until the next Save.
		/// </summary>
		public static void Load()
		{
			GManager.instance.m_GameData = m_ContinueData;
			
			if (GManager.instance.m_GameData.m_ContinueCount < int.MaxValue)
			{
				GManager.instance.m_GameData.m_ContinueCount++;
			}
			
			SceneName sceneName = GManager.instance.m_GameData.m_CurScene;
			int posNum = GManager.instance.m_GameData.m_CurPosNum;
			
			SceneManager.instance.StartCoroutine(SceneManager.instance.LoadScene(sceneName, posNum, false, true));
		}
	}
}
