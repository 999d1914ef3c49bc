/*
 * Holds one callback and invokes it when Execute is called. Init must run first, because Execute
 * calls the stored delegate directly and throws if it was never set.
 */
namespace ZaldaLia
{
	using UnityEngine;

	public class EnemySummoned : MonoBehaviour
	{
		public delegate void Callback();
		private Callback m_Callback;

		public void Init(Callback callback)
		{
			m_Callback = callback;
		}

		public void Execute()
		{
			m_Callback();
		}
	}
}
