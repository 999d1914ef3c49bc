/*
 * Plays a merchant's conversation followed by the shop. The first TalkEvent in the array whose
 * flag window is open supplies the conversation; if none matches, the common talk plays instead.
 * Whichever conversation ran, the shop controller runs afterwards, and each step waits for the
 * previous one to finish.
 */
using System.Collections;
using UnityEngine;

namespace ZaldaLia
{
    /// <summary>
    /// 商人NPCのゲームイベントコントローラー
    /// </summary>
    public class GameEventControllerForMerchant : GameEventController
    {
        /// <summary>
        /// A conversation tied to a flag window: it opens when the start flag is set and closes
        /// once the end flag is set.
        /// </summary>
        [System.Serializable]public class TalkEvent//商人の会話イベント
        {
            [Header("開始フラグ")]
            public Flag m_StartFlag;
            [Header("終了フラグ")]
            public Flag m_EndFlag;
            [Header("ゲームイベントコントローラー")]
            public GameEventController m_GameEventController;
            /// <summary>
            /// An unset flag (Flag.なし) imposes no condition, so a TalkEvent with both flags unset
            /// always matches; otherwise the start flag must be on and the end flag off.
            /// </summary>
            public bool Check()
            {
                if (m_StartFlag != Flag.なし)
                {
                    if (!BitCalculator.FlagCheck(m_StartFlag))
                    {
                        return false;
                    }
                    if (m_EndFlag != Flag.なし)
                    {
                        if (!BitCalculator.FlagCheck(m_EndFlag))
                        {
                            return true;
                        }
                        return false;
                    }
                    return true;
                }
                if (m_EndFlag != Flag.なし)
                {
                    if (!BitCalculator.FlagCheck(m_EndFlag))
                    {
                        return true;
                    }
                    return false;
                }
                return true;
            }
        }
        [Header("会話イベント配列")]
        [SerializeField]private TalkEvent[] m_TalkEventArray;//フラグによって変化する会話
        [Header("共通会話イベント")]
        [SerializeField]private GameEventControllerForTextEvent m_CommonTalk;//毎回発生する会話
        [Header("ショップイベント")]
        [SerializeField]private GameEventController m_ShopEvent;//ショップ
        public override IEnumerator Execute()
        {
            bool talkEvent=false;
            for(int i=0;i<m_TalkEventArray.Length;i++)
            {
                if(m_TalkEventArray[i].Check())
                {
                    talkEvent=true;//商人の会話イベントが発生
                    yield return m_TalkEventArray[i].m_GameEventController.Execute();
                    // Only the first matching entry plays.
                    break;
                }
            }
            if(!talkEvent)//会話イベントが発生しなかったなら
            {
                yield return m_CommonTalk.Execute();//共通会話イベントを発生
            }
            // Reached on every path, so the shop opens after either kind of conversation.
            yield return m_ShopEvent.Execute();
            yield break;
        }
    }
}
