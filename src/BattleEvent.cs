/*
 * Starts a wave by having every enemy activator spawn its enemy, then watches the wave from Update
 * while the component is enabled. Each frame it recounts how many activators report a dead enemy.
 * Once that count reaches the configured threshold, the component disables itself, and OnDisable
 * then runs the follow-up events in array order.
 */
using UnityEngine;

namespace ZaldaLia
{
    /// <summary>
    /// 敵を全員倒したら、他のイベントチェーンを起動
    /// </summary>
    public class BattleEvent : FlagEventBase
    {
        [Header("アクティベータ配列")]
        [SerializeField]private EnemyActivatorBase[]m_Activators;//敵のアクティベータ配列
        [Header("ウェーブが終了する撃破数")]
        [SerializeField]private int m_WaveEndDefeatNum;
        [Header("ウェーブ終了時に実行するイベント配列")]
        [SerializeField]private FlagEventBase[]m_Events;
        public override void Execute()
        {
            for(int i=0;i<m_Activators.Length;i++)
            {
                m_Activators[i].SetEnemy();//この敵アクティベータを有効化し、敵を出現させ、制御配列を初期化
            }
            enabled=true;
        }
        private void Update()
        {
            // Counted from zero every frame, so the value reflects the activators' current state
            // rather than a running total.
            int defeatedEnemyNum=0;//撃破数
            for(int i=0;i<m_Activators.Length;i++)
            {
                if(m_Activators[i].RealTimeDeadCheck())//撃破しているなら
                {
                    defeatedEnemyNum++;
                }
            }
            // The threshold can be lower than the activator count: with 5 activators and a
            // threshold of 3, the wave ends at the third defeat.
            if(defeatedEnemyNum>=m_WaveEndDefeatNum)//ウェーブが終了する撃破数を満たしたら
            {
                enabled=false;
            }
        }
        private void OnDisable()
        {
            if(m_Events!=null)
            {
                for(int i=0;i<m_Events.Length;i++)
                {
                    m_Events[i].Execute();
                }
            }
        }
    }
}
