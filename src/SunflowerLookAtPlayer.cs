using UnityEngine;

namespace ZaldaLia
{
	/// <summary>
	/// ひまわりがプレイヤーを見る挙動を再現したコンポーネント
	/// </summary>
	public class SunflowerLookAtPlayer : MonoBehaviour
	{
		[Header("プレイヤーが接地している間イベントを発生させる地面")]
		[SerializeField] GameObject m_Ground;


		/// <summary>
		/// プレイヤーの方向に向く
		/// </summary>
		void Update()
		{
			//プレイヤーが地上にいないなら終了
			if (PlayerManager.m_Ground != m_Ground) return;

			//プレイヤーの方向に向く
			transform.LookAt(PlayerManager.m_GroundPos);
		}


		/// <summary>
		/// 見えている
		/// </summary>
		void OnBecameVisible()
		{
			// Turning only happens while the flower is off screen, so the player never sees it
			// move.
			enabled = false;
		}
		
		
		/// <summary>
		/// 見えていない
		/// </summary>
		void OnBecameInvisible()
		{
			enabled = true;
		}
	}
}
