/*
 * Spawns an animal-type enemy: when the base class finds the player in range, it takes an
 * EnemyController_Animal from the pool with the argument false, initializes it with this
 * activator, and disables itself.
 */
namespace ZaldaLia
{
	/// <summary>
	/// アニマル用
	/// </summary>
	public class EnemyActivator_Animal : EnemyActivatorBase
	{
		/// <summary>
		/// 敵を出現させる
		/// </summary>
		public override void SetEnemy()
		{
			// 使用可能なEnemyControllerを取得する
			var enemyController = EnemyPoolSystem.instance.GetAvailableEnemy<EnemyController_Animal>(false) as EnemyController_Animal;

			enemyController.Initialize(this);

			// 無効化
			this.enabled = false;
		}
	}
}
