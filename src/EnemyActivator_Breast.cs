/*
 * Activator for the breast enemy type. Its SetEnemy takes an EnemyController_Breast from the pool,
 * passes this activator to Initialize, and disables itself so the spawn happens once. It also
 * supplies Inspector-set patrol points, a random-patrol switch and a weapon name, which the
 * controller reads back through the base-class getters.
 */
namespace ZaldaLia
{
	using UnityEngine;

	/// <summary>
	/// 乳房用
	/// </summary>
	public class EnemyActivator_Breast : EnemyActivatorBase
	{
		/// <summary>
		/// 敵を出現させる
		/// </summary>
		public override void SetEnemy()
		{
			// 使用可能なEnemyControllerを取得する
			var enemyController = EnemyPoolSystem.instance.GetAvailableEnemy<EnemyController_Breast>(false) as EnemyController_Breast;

			// The controller is given this activator, so it can read HP, initial state, patrol
			// data and weapon from it. Disabling afterwards stops Update from spawning again every
			// frame.
			enemyController.Initialize(this);

			// 無効化
			this.enabled = false;
		}

		/// <summary>巡回先配列（null・要素数0の場合は待機状態となる）</summary>
		[Header("巡回先配列(nullまたは要素数0の場合は巡回しない=待機)")]
		public Transform[] m_PatrolTargetArray;

		/// <summary>巡回先配列（null・要素数0の場合は待機状態となる）を取得</summary>
		public override Transform[] GetPatrolPosArray()
		{
			// Returns the array as set in the Inspector; it may be null or empty.
			return m_PatrolTargetArray;
		}

		/// <summary>ランダム巡回するかどうか</summary>
		[Header("ランダム巡回?")]
		public bool m_RandomPatrol;

		/// <summary>ランダム巡回するかどうかを取得（エネミーアクティベーターベース）</summary>
		public override bool GetRandomPatrol()
		{
			return m_RandomPatrol;
		}

		/// <summary>武器名</summary>
		[Header("敵の武器名")]
		public EnemyWeaponName m_EnemyWeaponName;

		/// <summary>武器名を取得</summary>
		public override EnemyWeaponName GetWeaponName()
		{
			return m_EnemyWeaponName;
		}
	}
}
