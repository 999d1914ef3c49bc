/*
 * Runs a set of game event controllers either one after another or all at once. In sequence mode,
 * each non-null controller is awaited in array order with one extra frame between them. In
 * simultaneous mode, each controller's Execute is started on that controller, and this coroutine
 * ends a frame later without waiting for them.
 */
using System.Collections;
using UnityEngine;

namespace ZaldaLia
{
    /// <summary>
    /// ゲームイベントの連続再生
    /// </summary>
    public class MultiGameEventController : GameEventController
    {
        [Header("ゲームイベントコントローラー配列")]
        public GameEventController[] m_GameEventControllerArray;
        [Header("同時実行?")]
        public bool m_Simultaneous;
        public override IEnumerator Execute()
        {
            if(!m_Simultaneous)//同時実行でないなら、イベントを順に実行
            {
                int num=0;
                while(true)//以下のイベントが全て実行された後、終了
                {
                    // Null slots are skipped but still advance the index.
                    if(m_GameEventControllerArray[num]!=null)
                    {
                        yield return m_GameEventControllerArray[num].Execute();//このイベントが終了するまで、ループを停止
                    }
                    num++;
                    if(num>m_GameEventControllerArray.Length-1)//次に実行するインデックスが、配列数より大きくなったら、ループを抜ける
                    {
                        break;
                    }
                    yield return null;
                }
            }
            else//同時実行
            {
                for(int i=0;i<m_GameEventControllerArray.Length;i++)
                {
                    m_GameEventControllerArray[i].StartCoroutine(m_GameEventControllerArray[i].Execute());
                }
                yield return null;
            }
            yield break;
        }
    }
}
