/*
 * When a Player-tagged collider enters the trigger, the player's ground position becomes a
 * fraction t of the m_ColliderRange segment, and the same fraction along m_WarpTargetRange becomes
 * the warp point. For example, range (0,0,0)–(10,0,0) with ground at (4,0,0) gives t = 0.4, so
 * targets (0,0.9,0)–(0,0.9,20) give (0,0.9,8). Lerp clamps t to 0..1.
 */
using UnityEngine;

namespace ZaldaLia
{
	/// <summary>
	/// プレイヤーをワープさせるコンポーネント
	/// 接地位置に応じた位置へワープさせる
	/// </summary>
	public class PlayerWarpGimmick : MonoBehaviour
	{
		[Header("コライダー範囲")]
		[SerializeField] Vector3[] m_ColliderRange = { new Vector3(0, 0, 0), new Vector3(0, 0, 0) };

		[Header("ワープ先範囲(Y座標は0.9固定)")]
		[SerializeField] Vector3[] m_WarpTargetRange = { new Vector3(0, 0.9f, 0), new Vector3(0, 0.9f, 0) };


		/// <summary>
		/// トリガーに触れていることを検出する関数
		/// </summary>
		/// <param name="other"></param>
		void OnTriggerEnter(Collider other)
		{
			//プレイヤーと触れている時
			if (other.CompareTag("Player"))
			{
				//ベクトルの長さを計算する
				float dist = Vector3.Distance(m_ColliderRange[(int)Range.Start], m_ColliderRange[(int)Range.End]);

				//プレイヤーまでの距離と地面が接触する点から0:1に分割した時の値を取得する
				float t = Vector3.Distance(m_ColliderRange[(int)Range.Start], PlayerManager.m_GroundPos) / dist;

				//値でワープ先の座標を求める
				Vector3 warpPos = Vector3.Lerp(m_WarpTargetRange[(int)Range.Start], m_WarpTargetRange[(int)Range.End], t);
				
				//求めた座標にワープ
				PlayerManager.instance.ForceMove(warpPos);
			}
		}

		enum Range
		{
			Start,
			End
		}
	}
}
