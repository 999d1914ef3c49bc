/*
 * Drives a list of game events as one scripted scene and fills its text events from a per-language
 * text asset. Start splits the asset for the current language into lines and hands them to the
 * text events in list order. Execute checks the flag condition, then resets and starts a shared
 * seconds counter. It runs the events one at a time, idling while paused, and finally restores the
 * guide mark and erases the message and operation guide. The EX event variants wait until that
 * shared counter reaches their own time before running their base behaviour, so their times are
 * seconds since the scene started.
 */
using System.Collections;
using UnityEngine;

namespace ZaldaLia
{
    /// <summary>
    /// テキストイベント用のゲームイベントコントローラー
    /// </summary>
    public class GameEventControllerForTextEvent : GameEventController
    {
        /// <summary>
        /// Shows one line of text, then waits for either a Next press or a length-based delay,
        /// depending on the shared auto setting.
        /// </summary>
        [System.Serializable]public class TextEvent : GameEvent//テキストを表示するイベント
        {
            [Header("文字列")]
            public string m_Str;
            public TextEvent(string str)
            {
                m_Str=str;
            }
            public void TextAssignment(string str){m_Str=str;}
            public override IEnumerator Execute()
            {
                GameMessageManager.instance.Display(m_Str);
                // m_Static_Auto is copied from the running controller's m_Auto in Init.
                if(!m_Static_Auto)//自動文字送りでないなら
                {
                    yield return WaitForAction();
                }
                else
                {
                    int waitTime=GetWaitTime(m_Str.Length);
                    // Uses a realtime wait, so the delay still holds with the time scale at 0.
                    yield return new WaitForSecondsRealtime(waitTime);
                }
                // One more frame passes before the controller moves on to the next event.
                yield return null;
            }
            private IEnumerator WaitForAction()
            {
                // Polls once per frame until Next is pressed on that frame.
                while(!InputManager.instance.m_InputAction.Event.Next.WasPressedThisFrame())
                {
                    yield return null;
                }
                yield break;
            }
            /// <summary>
            /// Seconds to show a line, by integer division with a minimum of 1. Japanese counts 4
            /// characters per second and other languages 12, so a 30-character line gets 7 seconds
            /// in Japanese and 2 otherwise, and a 3-character line gets 1.
            /// </summary>
            private int GetWaitTime(int strLength)
            {
                if(GManager.instance.m_SettingData.m_Language!=Language.日本語)
                {
                    int result=strLength/12;
                    if(result>0)
                    {
                        return result;
                    }
                    return 1;
                }
                else
                {
                    int result=strLength/4;
                    if(result>0)
                    {
                        return result;
                    }
                    return 1;
                }
            }
        }
        /// <summary>
        /// Each EX variant delays its base event until the shared counter reaches m_Time. Because
        /// events run in sequence, the time counts from scene start: with m_Time 5, an event
        /// reached at 3 seconds waits about 2 more, while one reached at 7 seconds runs at once.
        /// </summary>
        public class CameraSwitchEventEX : CameraSwitchEvent//カメラ切り替えイベント
        {
            [Header("イベントを実行する時間")]
            [SerializeField]private int m_Time;//この経過時間経てば、イベント実行
            public override IEnumerator Execute()
            {
                while(m_TotalTime<m_Time)
                {
                    yield return null;//経過時間が規定量を満たすまで、フレーム繰り返し
                }
                yield return base.Execute();//カメラ切り替えイベント
                yield break;
            }
        }
        public class CameraFocusEventEX : CameraFocusEvent//カメラの注視オブジェクトを変更
        {
            [Header("イベントを実行する時間")]
            [SerializeField]private int m_Time;//この経過時間経てば、イベント実行
            public override IEnumerator Execute()
            {
                while(m_TotalTime<m_Time)
                {
                    yield return null;//経過時間が規定量を満たすまで、フレーム繰り返し
                }
                yield return base.Execute();//イベント実行
                yield break;
            }
        }
        public class CameraMoveEventEX : CameraMoveEvent//カメラの位置を変更
        {
            [Header("イベントを実行する時間")]
            [SerializeField]private int m_Time;//この経過時間経てば、イベント実行
            public override IEnumerator Execute()
            {
                while(m_TotalTime<m_Time)
                {
                    yield return null;//経過時間が規定量を満たすまで、フレーム繰り返し
                }
                yield return base.Execute();//イベント実行
                yield break;
            }
        }
        public class CharacterMoveEventEX : CharacterMoveEvent//キャラクターの移動イベント
        {
            [Header("イベントを実行する時間")]
            [SerializeField]private int m_Time;//この経過時間経てば、イベント実行
            public override IEnumerator Execute()
            {
                while(m_TotalTime<m_Time)
                {
                    yield return null;//経過時間が規定量を満たすまで、フレーム繰り返し
                }
                yield return base.Execute();//イベント実行
                yield break;
            }
        }
        public class AnimationEvent_PlayEX : AnimationEvent_Play//アニメーションを再生するイベント
        {
            [Header("イベントを実行する時間")]
            [SerializeField]private int m_Time;//この経過時間経てば、イベント実行
            public override IEnumerator Execute()
            {
                while(m_TotalTime<m_Time)
                {
                    yield return null;//経過時間が規定量を満たすまで、フレーム繰り返し
                }
                yield return base.Execute();//イベント実行
                yield break;
            }
        }
        public class AnimationEvent_SetBoolEX : AnimationEvent_SetBool//アニメーションのパラメーターをboolで設定するイベント
        {
            [Header("イベントを実行する時間")]
            [SerializeField]private int m_Time;//この経過時間経てば、イベント実行
            public override IEnumerator Execute()
            {
                while(m_TotalTime<m_Time)
                {
                    yield return null;//経過時間が規定量を満たすまで、フレーム繰り返し
                }
                yield return base.Execute();//イベント実行
                yield break;
            }
        }
        public class SeEventEX : SeEvent//SEを鳴らすイベント
        {
            [Header("イベントを実行する時間")]
            [SerializeField]private int m_Time;//この経過時間経てば、イベント実行
            public override IEnumerator Execute()
            {
                while(m_TotalTime<m_Time)
                {
                    yield return null;//経過時間が規定量を満たすまで、フレーム繰り返し
                }
                yield return base.Execute();//イベント実行
                yield break;
            }
        }
        public class LoadSceneEX : LoadScene//シーンロードイベント
        {
            [Header("イベントを実行する時間")]
            [SerializeField]private int m_Time;//この経過時間経てば、イベント実行
            public override IEnumerator Execute()
            {
                while(m_TotalTime<m_Time)
                {
                    yield return null;//経過時間が規定量を満たすまで、フレーム繰り返し
                }
                yield return base.Execute();//イベント実行
                yield break;
            }
        }
        public class ShopEventEX : ShopEvent//ショップイベント
        {
            [Header("イベントを実行する時間")]
            [SerializeField]private int m_Time;//この経過時間経てば、イベント実行
            public override IEnumerator Execute()
            {
                while(m_TotalTime<m_Time)
                {
                    yield return null;//経過時間が規定量を満たすまで、フレーム繰り返し
                }
                yield return base.Execute();//イベント実行
                yield break;
            }
        }
        [Header("テキストアセット配列(言語順)")]
        public TextAsset[] m_TextAssets;
        /// <summary>
        /// Static, so all controllers share one counter, and Init in any controller resets it to 0.
        /// </summary>
        public static int m_TotalTime=0;//経過時間(秒)
        /// <summary>
        /// A static copy of m_Auto, read by every TextEvent and set whenever a controller runs
        /// Init.
        /// </summary>
        public static bool m_Static_Auto;
        [Header("自動文字送りにするか?")]
        [SerializeField]private bool m_Auto;
        private void Start()
        {
            //テキストを貼り付け
            string[]strArray=m_TextAssets[(int)GManager.instance.m_SettingData.m_Language].text.Split("\r\n");//文字列を配列化
            int num=0;
            for(int i=0;i<m_GameEventList.Count;i++)
            {
                if(m_GameEventList[i]is TextEvent)//テキストイベントなら
                {
                    ((m_GameEventList[i]as TextEvent)).TextAssignment(strArray[num]);//テキストを貼り付け
                    if(num<strArray.Length-1)//配列の要素数を超えないならば
                    {
                        num++;
                    }
                }
            }
            // The assets are only read here, so the references are dropped once the text has been
            // assigned.
            m_TextAssets=null;
        }
        public override IEnumerator Execute()
        {
            if(!CheckFlags())//フラグを確認し、フラグ条件を満たしていないなら
            {
                yield break;//終了
            }
            Init();//初期化
            GuideMarkDisplayManager.instance.Disabled();//ガイドマークを非表示
            int index=0;
            m_Pause=false;
            StartCoroutine(PauseSkipCoroutine());
            while(true)
            {
                // The index does not advance while paused; the same event is retried every frame
                // until the pause clears.
                if(!m_Pause)
                {
                    yield return m_GameEventList[index].Execute();//ゲームイベントが終了するまで、停止
                }
                else
                {
                    yield return null;//フレーム停止
                    continue;
                }
                // With 3 events, indices 0, 1 and 2 run, and the loop ends after index 2.
                if(index>=m_GameEventList.Count-1)//次が存在しないなら
                {
                    break;
                }
                index++;//次のゲームイベントに進む
            }
            OperationGuideManager.instance.Erase();//操作説明を消去
            GuideMarkDisplayManager.instance.Enabled();//ガイドマークを再表示
            GameMessageManager.instance.Erase();
            // Stops CountTime and the pause coroutine started on this component.
            StopAllCoroutines();
            m_Pause=false;
        }
        private void Init()//初期化
        {
            m_TotalTime=0;
            m_Static_Auto=m_Auto;
            StartCoroutine(CountTime());//経過時間を数える(終了時のStopAllCoroutinesで停止)
        }
        private IEnumerator CountTime(){while(true){yield return new WaitForSecondsRealtime(1);m_TotalTime++;}}
    }
}
