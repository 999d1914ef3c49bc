/*
 * Makes sure at least one flag in m_FlagArray is on, turning on a random one when none is. It then
 * runs every event in m_EventArray on each Start, whether or not a flag was just set.
 */
using UnityEngine;

namespace ZaldaLia
{
	public class RandomFlagSetting : MonoBehaviour
	{
		[Header("フラグ配列")]
		public Flag[] m_FlagArray;

		[Header("イベント配列")]
		[SerializeField] FlagEventBase[] m_EventArray;


		/// <summary>
		/// コンポーネントの初期化
		/// </summary>
		void Start()
		{
			//もしフラグを何も持っていなかったら
			if (!CheckFlagArray())
			{
				//ランダムに一枚フラグを与える
				int index = Random.Range(0, m_FlagArray.Length);
				// The integer Random.Range never returns Length.
				BitCalculator.FlagChange(m_FlagArray[index]);
			}

			//イベントを呼ぶ
			for (int i = 0; i < m_EventArray.Length; i++)
			{
				m_EventArray[i].Execute();        //イベントを発生させる
			}
		}


		/// <summary>
		/// フラグを判定する関数
		/// </summary>
		/// <returns></returns>
		bool CheckFlagArray()
		{
			for (int i = 0; i < m_FlagArray.Length; i++)
			{
				//もしフラグを持っていたら
				if (BitCalculator.FlagCheck(m_FlagArray[i]))
				{
					return true;        //チェックを終了して、trueを返す
				}
			}
			return false;
		}
	}
}
