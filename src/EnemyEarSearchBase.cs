namespace ZaldaLia
{
	using UnityEngine;

	/// <summary>
	/// 聴覚探索基底クラス
	/// The base hears only gunshots (GunShootEvent); the derived classes add footsteps in
	/// SearchByEar. Every range is kept squared, so it compares with a squared distance.
	/// </summary>
	public abstract class EnemyEarSearchBase : MonoBehaviour
	{
		/// <summary>銃声を聞いた時に実行される処理</summary>
		public delegate void Action();

		/// <summary>銃声が聞こえる範囲(二乗値)</summary>
		protected int m_SqrHearGunRange;

		/// <summary>走る足音が聞こえる範囲(二乗値)</summary>
		protected int m_SqrHearRunRange;

		/// <summary>銃声を聞いた時の処理</summary>
		protected Action m_Action;

		/// <summary>
		/// 足音探索: the base hears no footsteps.
		/// </summary>
		public virtual bool SearchByEar(Transform enemy)
		{
			return false;
		}

		/// <summary>
		/// 遮蔽物チェック: true when the first thing on the ray from the eye to the player is the
		/// player, so a sound behind a wall is not taken as heard.
		/// </summary>
		public virtual bool Raycast(Transform eye)
		{
			var toPlayer = PlayerManager.instance.transform.position - eye.position;

			if (Physics.Raycast(new Ray(eye.position, toPlayer), out var hit))
			{
				if (hit.transform.CompareTag("Player")) return true;
			}

			return false;
		}

		/// <summary>
		/// 実行: the body itself serves as the eye of the ray check.
		/// </summary>
		/// <returns>プレイヤーの足音が聞こえたらtrueを返す</returns>
		public bool Execute(Transform enemy)
		{
			return Execute(enemy, enemy);
		}

		/// <summary>
		/// 実行
		/// </summary>
		/// <returns>プレイヤーの足音が聞こえ、遮るものがなければtrueを返す</returns>
		public bool Execute(Transform enemy, Transform eye)
		{
			// 足音が聞こえなければ、レイは飛ばさない
			if (!SearchByEar(enemy)) return false;

			return Raycast(eye);
		}

		/// <summary>
		/// 銃声検知(PlayerWeaponManagerから発砲の度に呼ばれる)
		/// A gunshot is heard through walls: only the distance to the player counts.
		/// </summary>
		public void GunShootEvent(Transform self)
		{
			if (Vector3.SqrMagnitude(PlayerManager.m_GroundPos - self.position) <= m_SqrHearGunRange)
			{
				m_Action();
			}
		}
	}
}
