/*
 * Each frame sets the animator's "Dot" to the cosine between its right axis and the direction to
 * PlayerManager.m_GroundPos.
 */
using UnityEngine;

namespace ZaldaLia
{
	public class LookAtPlayer : MonoBehaviour
	{
		[Header("アニメーター")] [SerializeField] private Animator m_Anim;

		private void Update()
		{
			float dot = Vector3.Dot(m_Anim.transform.right, (PlayerManager.m_GroundPos - m_Anim.transform.position).normalized);
            m_Anim.SetFloat("Dot", dot);
		}
	}
}
