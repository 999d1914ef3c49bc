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
		/// The load starts on the fallen player's data (HP 0 shows the game-over text); the
		/// checkpoint then becomes the live data and a fresh copy the checkpoint.
		/// </summary>
		public static void Load()
		{
			GameData checkpoint = m_ContinueData;
			
			if (checkpoint.m_ContinueCount < int.MaxValue)
			{
				checkpoint.m_ContinueCount++;
			}
			
			SceneName sceneName = checkpoint.m_CurScene;
			int posNum = checkpoint.m_CurPosNum;
			
			SceneManager.instance.StartCoroutine(SceneManager.instance.LoadScene(sceneName, posNum, false, true));
			GManager.instance.m_GameData = checkpoint;
			Save();
			// The area being left stops revealing its map: the checkpoint may predate its fog flags.
			if (MapWarFog.instance != null) MapWarFog.instance.enabled = false;
		}
	}
}
