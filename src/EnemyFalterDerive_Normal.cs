/*
 * Plays the flinch motion once. The states are start, flinching and end, and the end resets to the
 * start state and returns true.
 */
using UnityEngine;
using UnityEngine.AI;

namespace ZaldaLia
{
	/// <summary>
	/// 怯み派生クラス：怯みモーションを一度再生する
	/// </summary>
	public class EnemyFalterDerive_Normal : EnemyFalterAbstract
	{
		public EnemyFalterDerive_Normal(EnemyName enemyName)
		{
			Init(enemyName);
		}

		public override bool Execute(NavMeshAgent agent, Animator anim, int falterHash)
		{
			// When Start hits a transition on layer 0 it leaves the state unchanged, so the next
			// call retries the start.
			switch (m_CurState)
			{
				case State.怯み開始:
					Start(agent, anim, falterHash);
					break;

				case State.怯み中:
					Falter(anim, falterHash);
					break;

				case State.終了:
					// true is returned only on the call after the clip ends, once Exit has reset
					// the state.
					return Exit();
			}

			return false;
		}

		//怯み中
		private void Falter(Animator anim, int falterHash)
		{
			AnimatorStateInfo info = anim.GetCurrentAnimatorStateInfo(0);

			// Ends once the flinch clip has played to its end.
			if (info.shortNameHash == falterHash && info.normalizedTime >= 1f)
			{
				m_CurState = State.終了;
			}
		}
	}
}
