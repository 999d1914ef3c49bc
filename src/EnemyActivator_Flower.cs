/*
 * Flower enemy activator. Unlike the others, it returns early when the pool yields no
 * EnemyController_Flower, and it calls Init rather than Initialize.
 */
namespace ZaldaLia
{
	using UnityEngine;

	/// <summary>
	/// まんじゅしゃげ
	/// </summary>
	public class EnemyActivator_Flower : EnemyActivatorBase
	{
		/// <summary>
		/// 敵を出現させる
		/// </summary>
		public override void SetEnemy()
		{
			// 使用可能なEnemyControllerを取得する
			var enemyController = EnemyPoolSystem.instance.GetAvailableEnemy<EnemyController_Flower>(false) as EnemyController_Flower;
			// Returning here leaves the component enabled, so the next Update tries the pool again
			// while the player is still in range.
			if(enemyController == null)
			{
				return;
			}

			enemyController.Init(this);

			// 無効化
			this.enabled = false;
		}
	}
}
