/*
 * Runs once per scene to prepare every activator listed in the Inspector. In Start, it first
 * rebuilds the scene's destroy-bit data if that data is absent or empty. It then asks each
 * activator whether it may appear, disables the ones that may not, and starts ActivateCoroutine on
 * the rest. Awake publishes the instance statically.
 */
namespace ZaldaLia
{
	using UnityEngine;

	/// <summary>
	/// 敵アクティベーター初期化クラス
	/// </summary>
	public class EnemyActivatorsInitializer : MonoBehaviour
	{
		[Header("敵アクティベーター配列")]
		public EnemyActivatorBase[] m_Activators;

		public static EnemyActivatorsInitializer instance;


		private void Awake() => instance = this;

		private void Start()
		{
			// 登録されている情報がない場合は再作成
			var sceneId = (int)GManager.instance.m_GameData.m_CurScene;

			// The array is sized at one element per 31 activators, plus one; for example, 40
			// activators give 40/31+1 = 2. This runs before the loop because InitialActivate reads
			// this data through DeadCheck.
			if(!Check(sceneId)) GManager.instance.m_GameData.m_EnemyDestroy[sceneId] = new GameData.Data2D(m_Activators.Length / 31 + 1);

			for (int i = 0; i < m_Activators.Length; i++)
			{
				// 死亡済み・消失フラグ立つ・出現フラグ立たないの場合は出現しない
				if (!m_Activators[i].InitialActivate())
				{
					// Disabling here keeps Update from ever spawning an activator that is dead,
					// hidden by a set flag, or still waiting on its required flag.
					m_Activators[i].enabled = false;
					continue;	
				}

				// The coroutine runs on this initializer, not on the activator, so it still runs
				// while the activator is disabled, and it enables the activator once the player
				// position is set.
				StartCoroutine(m_Activators[i].ActivateCoroutine());
			}
		}

		private bool Check(int sceneId)
		{
			// nullチェック
			if (GManager.instance.m_GameData.m_EnemyDestroy[sceneId] == null) return false;
			if (GManager.instance.m_GameData.m_EnemyDestroy[sceneId].m_DataArray == null) return false;
			if (GManager.instance.m_GameData.m_EnemyDestroy[sceneId].m_DataArray.Length == 0) return false;
			
			return true;
		}
	}
}
