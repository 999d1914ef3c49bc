/*
 * Runs a four-step combination dial for a safe. Init picks the combination and the safe's material
 * according to which of two flags is on, and falls back to a third set when neither is. Each
 * Execute call turns the dial while a rotate input is held. On release it records the direction
 * together with the number whose marker lies nearest a reference point. When the record is as long
 * as the combination it is compared in order: a mismatch clears it and resets the dial, while a
 * match runs the flag change and flag events and returns true. Cancel also resets and returns
 * true.
 */
using System.Collections.Generic;
using UnityEngine;

namespace ZaldaLia
{
    /// <summary>
    /// 警察署B1F、金庫ギミック専用
    /// </summary>
    public class Dial1 : Gimmick
    {
        /// <summary>
        /// One step of a combination: the direction the dial was turned and the number it stopped
        /// on.
        /// </summary>
        [System.Serializable]private class DirectionAndNumber
        {
            public enum Direction{右に回す,左に回す}
            public Direction m_Dir;
            public int m_Num;
            public DirectionAndNumber(Direction dir,int num)
            {
                m_Dir=dir;
                m_Num=num;
            }
            /// <summary>
            /// Both the direction and the number must match.
            /// </summary>
            public bool Check(DirectionAndNumber dn)//正解のルートと一致しているか
            {
                if(m_Dir==dn.m_Dir&&m_Num==dn.m_Num)
                {
                    return true;
                }
                return false;
            }
        }
        [Header("ダイヤル")]
        [SerializeField]private Transform m_Dial;
        /// <summary>
        /// Holds entries in the order the player released the dial; it is cleared on cancel and on
        /// a wrong full entry.
        /// </summary>
        [SerializeField]private List<DirectionAndNumber>m_NumList=new List<DirectionAndNumber>();//現在入力しているルートの記録
        [Header("基準")]
        [SerializeField]private Transform m_Standard;
        [Header("番号オブジェクト配列")]
        [SerializeField]private Transform[]m_Numbers;
        [Header("暗証番号")]
        [SerializeField]private DirectionAndNumber[]m_Corrects;
        [Header("フラグ変更")]
        [SerializeField]private FlagChange m_FlagChange;
        [Header("フラグイベント")]
        [SerializeField]private FlagEventBase[]m_FlagEvents;
        [Header("メッシュレンダラー(金庫)")]
        [SerializeField]private MeshRenderer m_Renderer;
        [Header("マテリアル配列")]
        [SerializeField]private Material[]m_Materials;
        [Header("オーディオソース(クリップには予めダイヤル回転音をアタッチ)")]
        [SerializeField]private AudioSource m_AudioSource;
        [Header("オーディオクリップ(確定)")]
        [SerializeField]private AudioClip m_AudioClip;
        /// <summary>
        /// Degrees per second of unscaled time, so the dial still turns when the time scale is 0.
        /// </summary>
        private const int m_Speed=100;
        public override void Init()
        {
            if(BitCalculator.FlagCheck(Flag.警察署B1F金庫番号をR10L70R90L60に設定した))
            {
                m_Corrects=new DirectionAndNumber[]
                {
                    new DirectionAndNumber(DirectionAndNumber.Direction.右に回す,1),
                    new DirectionAndNumber(DirectionAndNumber.Direction.左に回す,7),
                    new DirectionAndNumber(DirectionAndNumber.Direction.右に回す,9),
                    new DirectionAndNumber(DirectionAndNumber.Direction.左に回す,6)
                };
                m_Renderer.material=m_Materials[0];
            }
            else if(BitCalculator.FlagCheck(Flag.警察署B1F金庫番号をR30L80R10L50に設定した))
            {
                m_Corrects=new DirectionAndNumber[]
                {
                    new DirectionAndNumber(DirectionAndNumber.Direction.右に回す,3),
                    new DirectionAndNumber(DirectionAndNumber.Direction.左に回す,8),
                    new DirectionAndNumber(DirectionAndNumber.Direction.右に回す,1),
                    new DirectionAndNumber(DirectionAndNumber.Direction.左に回す,5)
                };
                m_Renderer.material=m_Materials[1];
            }
            else
            {
                m_Corrects=new DirectionAndNumber[]
                {
                    new DirectionAndNumber(DirectionAndNumber.Direction.右に回す,5),
                    new DirectionAndNumber(DirectionAndNumber.Direction.左に回す,2),
                    new DirectionAndNumber(DirectionAndNumber.Direction.右に回す,3),
                    new DirectionAndNumber(DirectionAndNumber.Direction.左に回す,9)
                };
                m_Renderer.material=m_Materials[2];
            }
        }
        public override bool Execute()
        {
            if(InputManager.instance.m_InputAction.Dial.RightRotation.IsPressed())
            {
                // Multiplying on the right turns the dial about its own local X axis; right turns
                // are negative and left turns positive.
                m_Dial.rotation*=Quaternion.Euler(-Time.unscaledDeltaTime*m_Speed,0,0);
                //回転音
                if(!m_AudioSource.isPlaying)//音が鳴っていないなら
                {
                    m_AudioSource.PlayOneShot(m_AudioSource.clip);//回転音を鳴らす
                }
            }
            // A step is recorded on release, so each press-and-release counts as one entry however
            // far the dial was turned.
            if(InputManager.instance.m_InputAction.Dial.RightRotation.WasReleasedThisFrame())//回し終わったら
            {
                DirectionAndNumber.Direction dir=DirectionAndNumber.Direction.右に回す;
                int num=GetNumber();
                m_NumList.Add(new DirectionAndNumber(dir,num));
                //確定音
                m_AudioSource.PlayOneShot(m_AudioClip);//確定音を鳴らす
                if(Check())
                {
                    return true;
                }
            }
            if(InputManager.instance.m_InputAction.Dial.LeftRotation.IsPressed())
            {
                m_Dial.rotation*=Quaternion.Euler(+Time.unscaledDeltaTime*m_Speed,0,0);
                //回転音
                if(!m_AudioSource.isPlaying)//音が鳴っていないなら
                {
                    m_AudioSource.PlayOneShot(m_AudioSource.clip);//回転音を鳴らす
                }
            }
            if(InputManager.instance.m_InputAction.Dial.LeftRotation.WasReleasedThisFrame())//回し終わったら
            {
                DirectionAndNumber.Direction dir=DirectionAndNumber.Direction.左に回す;
                int num=GetNumber();
                m_NumList.Add(new DirectionAndNumber(dir,num));
                //確定音
                m_AudioSource.PlayOneShot(m_AudioClip);//確定音を鳴らす
                if(Check())
                {
                    return true;
                }
            }
            // Cancel clears progress and returns true, which closes the gimmick.
            if(InputManager.instance.m_InputAction.Dial.Cancel.WasPressedThisFrame())
            {
                ResetProps();
                return true;
            }
            return false;
        }
        private int GetNumber()//ダイヤルの角度より、番号を取得
        {
            int num=0;
            // Only markers within a squared distance of 100 of the reference are candidates; if
            // none qualifies, 0 is returned.
            float minDist=100;
            for(int i=0;i<m_Numbers.Length;i++)
            {
                //ダイヤルに近い番号を注視
                float dist=Vector3.SqrMagnitude(m_Standard.position-m_Numbers[i].position);//番号と基準の距離
                // With >=, a tie goes to the later index: squared distances of 4, 1 and 1 give
                // number 2.
                if(minDist>=dist)//暫定最短距離より近いなら
                {
                    minDist=dist;
                    num=i;
                }
            }
            return num;
        }
        private bool Check()//金庫が開くかどうかのチェック
        {
            // Shorter records are left to grow: with a four-step combination, the first three
            // releases return false without any comparison.
            if(m_NumList.Count==m_Corrects.Length)//入力数が暗証番号の数に達したら
            {
                for(int i=0;i<m_NumList.Count;i++)
                {
                    if(!m_NumList[i].Check(m_Corrects[i]))//入力数番目が異なるなら
                    {
                        // One wrong step discards the whole record, so the player starts over from
                        // the first step.
                        ResetProps();
                        return false;
                    }
                }
                // On success the record is not cleared, and returning true closes the gimmick.
                m_FlagChange.Execute();
                for(int i=0;i<m_FlagEvents.Length;i++)
                {
                    m_FlagEvents[i].Execute();
                }
                return true;
            }
            return false;
        }
        private void ResetProps()//プロパティリセット
        {
            m_NumList.Clear();
            // Resets the dial to world identity, which is its unturned pose.
            m_Dial.rotation=Quaternion.identity;
        }
    }
}
