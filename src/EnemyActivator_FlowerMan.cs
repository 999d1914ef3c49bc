/*
 * FlowerMan activator. It inherits the patrol fields and getters of the Parasite activator, but
 * spawns an EnemyController_FlowerMan requested from the pool with false instead of true.
 */
namespace ZaldaLia
{
	using UnityEngine;

	/// <summary>
	/// フラワーマン
	/// </summary>
	public class EnemyActivator_FlowerMan : EnemyActivator_Parasite
	{
		/// <summary>
		/// 敵を出現させる
		/// </summary>
		public override void SetEnemy()
		{
			// 使用可能なEnemyControllerを取得する
			var enemyController = EnemyPoolSystem.instance.GetAvailableEnemy<EnemyController_FlowerMan>(false) as EnemyController_FlowerMan;

			enemyController.Initialize(this);

			// 無効化
			this.enabled = false;
		}
	}
}
