/*
 * Runs a set of flag events after a delay. Execute only enables the component, OnEnable zeroes the
 * timer, and Update adds Time.deltaTime each frame until the total reaches m_TargetTime seconds.
 * It then changes the inherited m_RejectFlag, calls Execute on each entry of m_Events and disables
 * itself, so it fires once per Execute.
 */
using UnityEngine;

namespace ZaldaLia
{
    /// <summary>
    /// 時限式イベント
    /// </summary>
    public class FlagEvent_TimeCount : FlagEventBase
    {
        //タイマー値
        float m_TimeCounter;

        /// <summary>
        /// Whole seconds; for example, 3 fires on the first frame the summed time reaches 3.0.
        /// </summary>
        [Header("目標時間")]
        [SerializeField] int m_TargetTime;

        [Header("イベント")]
        [SerializeField] FlagEventBase[] m_Events;

        void OnEnable()
        {
            //タイマー初期化
            m_TimeCounter = 0.0f;
        }

        void Update()
        {
            //経過時間更新
            m_TimeCounter += Time.deltaTime;

			//目標時間を過ぎていたら
			if (m_TimeCounter >= m_TargetTime)
			{
                //拒否フラグを起動する
                BitCalculator.FlagChange(m_RejectFlag);

                //イベントを実行する
                for (int i = 0; i < m_Events.Length; i++)
                {
                    m_Events[i].Execute();
                }

				//タイマー初期化
				m_TimeCounter = 0.0f;

                //このスクリプトを無効化する
                enabled = false;
			}
        }

        public override void Execute()
        {
            //このスクリプトを有効化する
            enabled = true;
        }
    }
}
