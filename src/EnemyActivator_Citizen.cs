/*
 * Activator for the citizen enemy type. It requests an EnemyController_Citizen from the pool with
 * the argument true, which differs from the animal and breast activators, then initializes it and
 * disables itself. Like the breast activator, it exposes patrol points, a random-patrol switch and
 * a weapon name for the controller to read.
 */
namespace ZaldaLia
{
	using UnityEngine;

	public class EnemyActivator_Citizen : EnemyActivatorBase
	{
		/// <summary>
		/// Awake and Update only forward to the base class. The disable-until-ready and
		/// distance-polling behaviour is therefore unchanged.
		/// </summary>
		public override void Awake()
		{
			base.Awake();
		}

		public override void Update()
		{
			base.Update();
		}

		/// <summary>
		/// 敵を出現させる
		/// </summary>
		public override void SetEnemy()
		{
			// 使用可能なEnemyControllerを取得する
			var enemyController = EnemyPoolSystem.instance.GetAvailableEnemy<EnemyController_Citizen>(true) as EnemyController_Citizen;

			// If the pool returns null, the cast leaves enemyController null and this call throws;
			// only the flower activator checks for that.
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
