/*
 * Sight check: the player is seen only when three tests pass in order. The player must be in front
 * of the enemy on the horizontal plane, within the squared visible range from the eye, and the
 * first physics hit along the ray toward the player must be tagged "Player".
 */
namespace ZaldaLia
{
	using UnityEngine;

	public static class EnemyEyeSearch
	{
		public static bool Execute(Transform enemy, Transform eye, int sqrVisibleRange)
		{
			var toPlayer = PlayerManager.instance.transform.position - eye.position;
			var sqrMag = Vector3.SqrMagnitude(toPlayer);
			var mag2d = new Vector2(toPlayer.x, toPlayer.z);
			// The test ignores height and compares the flattened direction with the enemy's
			// flattened forward. A positive dot product accepts anything up to 90 degrees to
			// either side.
			if (Vector2.Dot(mag2d.normalized, new Vector2(enemy.forward.x, enemy.forward.z)) > 0f)
			{
				if (sqrMag < sqrVisibleRange)
				{
					// The ray has no length limit, but the range was already checked. Any collider
					// between the eye and the player makes this fail.
					if (Physics.Raycast(new Ray(eye.position, toPlayer), out var raycastHit))
					{
						if (raycastHit.transform.CompareTag("Player"))
						{
							return true;
						}
					}
				}
			}

			return false;
		}
	}
}
