/*
 * Boss death that skips the fall sequence. A single Execute call grants the reward, counts the
 * defeat, sets the boss flag, starts the controller's Execute coroutine and returns true at once.
 */
using UnityEngine;
using UnityEngine.AI;

namespace ZaldaLia
{
	/// <summary>
	/// ボスは動画を用いて演出を行うので、通常の死亡処理は行わない
	/// </summary>
	public class EnemyDeadDerive_Boss_Movie : EnemyDeadAbstract
	{
		private GameEventController m_Controller;

		public EnemyDeadDerive_Boss_Movie(GameEventController controller)
		{
			m_Controller = controller;
		}

		public override bool Execute(EnemyName enemyName, Flag flag)
		{
			GetMoneyFromEnemy.GetMoney(enemyName);
			EnemyDefeatCounter.CountUp();
			BitCalculator.FlagChange(flag);
			// The coroutine runs on the controller's MonoBehaviour, so it continues after this
			// method has returned.
			m_Controller.StartCoroutine(m_Controller.Execute());
			return true;
		}
	}
}
