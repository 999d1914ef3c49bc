/*
 * Runs a two-hand clock puzzle as a small state machine that advances once per Execute call and
 * reports true when the puzzle should close. In the selection state the player picks a hand by
 * mouse click or gamepad left/right, and the picked hand is highlighted with a separate material.
 * In the rotation state the chosen hand turns in 30-degree steps. Each ClockHand keeps an integer
 * angle alongside its transform, and after every turn all hands are compared with their correct
 * angles. When all of them match, the solved flag is set and the follow-up events run, and Start
 * snaps the hands to their answers when that flag is already on.
 */
using UnityEngine;

namespace ZaldaLia
{
    /// <summary>
    /// 法律事務所2F1時計ギミック専用
    /// </summary>
    public class ClockGimmick:Gimmick
    {
        /// <summary>
        /// One hand of the clock: it pairs the transform that is turned and picked by raycast with
        /// the renderer that shows selection, and it tracks the hand's angle as an integer between
        /// -180 and 180.
        /// </summary>
        [System.Serializable]public class ClockHand
        {
            [Header("時計の針")]
            [SerializeField]private Transform m_Hand;
            [Header("メッシュレンダラー")]
            [SerializeField]private MeshRenderer m_Renderer;
            [Header("正しい角度(-180～180)")]
            [SerializeField]private int m_CorrectAngleX;
            /// <summary>
            /// The answer check reads this tracked angle instead of the transform, so its inspector
            /// value must equal the hand's starting X angle; each rotation changes both together.
            /// </summary>
            [SerializeField]private int m_CurAngleX;
            public bool SelectedCheck(Transform t)
            {
                return t==m_Hand;
            }
            public void SetMaterial(Material mat)
            {
                m_Renderer.material=mat;
            }
            /// <summary>
            /// Turns 30 degrees in the negative direction. At -180 the next step wraps to 150,
            /// because -210 and 150 point the same way; from 180 it simply steps down to 150.
            /// </summary>
            public void RotateR()
            {
                m_Hand.localRotation*=Quaternion.Euler(-30,0,0);
                if(m_CurAngleX!=-180)//現在の角度が-180度でないなら
                {
                    m_CurAngleX-=30;
                }
                else//現在の角度が-180度なら
                {
                    m_CurAngleX=150;
                }
            }
            /// <summary>
            /// Mirror of RotateR: 180 wraps to -150, and -180 steps up to -150.
            /// </summary>
            public void RotateL()
            {
                m_Hand.localRotation*=Quaternion.Euler(30,0,0);
                if(m_CurAngleX!=180)//現在の角度が180度でないなら
                {
                    m_CurAngleX+=30;
                }
                else//現在の角度が180度なら
                {
                    m_CurAngleX=-150;
                }
            }
            public bool CorrectCheck()//現在の角度が正解の角度か
            {
                // The C# remainder keeps the sign, but any difference that is a multiple of 360
                // still gives 0. For example, current -180 against correct 180 gives -360 % 360 =
                // 0, so both spellings of the same direction match.
                return (m_CurAngleX-m_CorrectAngleX)%360==0;//180と-180は同じ向き
            }
            public void SetCorrect()//正解の角度に設定
            {
                m_Hand.localEulerAngles=new Vector3(m_CorrectAngleX,0,0);
            }
        }
        [Header("時計の針の配列")]
        [SerializeField]private ClockHand[]m_Hands=new ClockHand[2];
        private enum State{選択,回転}
        /// <summary>
        /// Starts at 0, so hand 0 is the one whose material is reset on the first mouse selection.
        /// </summary>
        private int m_Index;//現在選択している時計の針のインデックス
        [SerializeField]private State m_CurState=State.選択;
        [Header("イベント用カメラ")]
        [SerializeField]private Camera m_Camera;
        private const Flag m_Flag=Flag.法律事務所1時計の謎を解いた;//正解したなら、ロックをかける
        [Header("正解時イベント配列")]
        [SerializeField]private FlagEventBase[]m_Events;
        [Header("通常時マテリアル")]
        [SerializeField]private Material m_NormalMat;
        [Header("選択時マテリアル")]
        [SerializeField]private Material m_SelectedMat;
        [Header("オーディオソース(予めクリップにアタッチ)")]
        [SerializeField]private AudioSource m_AudioSource;
        private void Start()
        {
            // Restores the solved pose when the flag is already on, so a puzzle solved earlier
            // shows its answer.
            if(BitCalculator.FlagCheck(m_Flag))//フラグがオンなら
            {
                for(int i=0;i<m_Hands.Length;i++)
                {
                    m_Hands[i].SetCorrect();//正解の角度に設定
                }
            }
        }
        public override void Init()
        {
            OperationGuideManager.instance.Display(OperationGuide.時計ギミック操作説明_選択);//操作法表示
        }
        /// <summary>
        /// Selection is handled before rotation. A true result from either step ends the gimmick:
        /// Select returns true on cancel, and Rotate returns true when the puzzle is solved.
        /// </summary>
        public override bool Execute()
        {
            if(Select())
            {
                return true;
            }
            if(Rotate())
            {
                return true;
            }
            return false;
        }
        private bool Select()
        {
            if(m_CurState==State.選択)
            {
                Time.timeScale=1;//静止中解除（ただし静止中に起動できるギミックではない）
                if(InputManager.instance.m_CurInputMode==InputManager.InputMode.マウスとキーボード)
                {
                    if(InputManager.instance.m_InputAction.Clock.Decision.WasPressedThisFrame())
                    {
                        // The ray starts at the event camera and passes through the mouse
                        // position, and only hits within 5 units count. Because the comparison is
                        // by transform, the hit collider must sit on the hand's own transform.
                        Ray ray=m_Camera.ScreenPointToRay(InputManager.instance.m_InputAction.Clock.MousePos.ReadValue<Vector2>());//カメラからのレイ
                        if(Physics.Raycast(ray,out RaycastHit rayHit,5))//レイがコライダーに当たったなら
                        {
                            for(int i=0;i<m_Hands.Length;i++)
                            {
                                if(m_Hands[i].SelectedCheck(rayHit.collider.transform))//クリックしたオブジェクトが、時計の針なら
                                {
                                    m_Hands[m_Index].SetMaterial(m_NormalMat);//現在操作している時計の針が可視化されたら、通常状態に戻す
                                    m_Index=i;
                                    m_Hands[m_Index].SetMaterial(m_SelectedMat);//現在操作している時計の針を可視化
                                    OperationGuideManager.instance.Display(OperationGuide.時計ギミック操作説明_回転);//操作法表示
                                    // A click on a hand goes straight to rotation; a click
                                    // anywhere else leaves the state unchanged.
                                    m_CurState=State.回転;
                                    break;
                                }
                            }
                        }
                    }
                    else if(InputManager.instance.m_InputAction.Clock.Cancel.WasPressedThisFrame())
                    {
                        for(int i=0;i<m_Hands.Length;i++)
                        {
                            m_Hands[m_Index].SetMaterial(m_NormalMat);//現在操作している時計の針が可視化されたら、通常状態に戻す
                        }
                        // Returning true tells the caller the gimmick is finished, after the
                        // highlight has been cleared.
                        return true;
                    }
                }
                else
                {
                    if(InputManager.instance.m_InputAction.Clock.GamepadRight.WasPressedThisFrame())//要素番号加算
                    {
                        m_Hands[m_Index].SetMaterial(m_NormalMat);//現在操作している時計の針が可視化されたら、通常状態に戻す
                        // Wraps 1 back to 0. With two hands, right and left both just toggle the
                        // selection.
                        if(m_Index!=1)
                        {
                            m_Index++;
                        }
                        else
                        {
                            m_Index=0;
                        }
                        m_Hands[m_Index].SetMaterial(m_SelectedMat);//現在操作している時計の針を可視化
                    }
                    else if(InputManager.instance.m_InputAction.Clock.GamepadLeft.WasPressedThisFrame())//要素番号減算
                    {
                        m_Hands[m_Index].SetMaterial(m_NormalMat);//現在操作している時計の針が可視化されたら、通常状態に戻す
                        if(m_Index!=0)
                        {
                            m_Index--;
                        }
                        else
                        {
                            m_Index=1;
                        }
                        m_Hands[m_Index].SetMaterial(m_SelectedMat);//現在操作している時計の針を可視化
                    }
                    else if(InputManager.instance.m_InputAction.Clock.Decision.WasPressedThisFrame())
                    {
                        // Gamepad confirm enters rotation on the current index without any
                        // raycast.
                        OperationGuideManager.instance.Display(OperationGuide.時計ギミック操作説明_回転);//操作法表示
                        m_CurState=State.回転;
                    }
                    else if(InputManager.instance.m_InputAction.Clock.Cancel.WasPressedThisFrame())
                    {
                        for(int i=0;i<m_Hands.Length;i++)
                        {
                            m_Hands[m_Index].SetMaterial(m_NormalMat);//現在操作している時計の針が可視化されたら、通常状態に戻す
                        }
                        return true;
                    }
                }
            }
            return false;
        }
        private bool Rotate()
        {
            if(m_CurState==State.回転)
            {
                // Turning is per press, not per held frame, so each press moves the hand exactly
                // 30 degrees.
                if(InputManager.instance.m_InputAction.Clock.RightRotation.WasPressedThisFrame())
                {
                    m_Hands[m_Index].RotateR();
                    //回転SE
                    if(!m_AudioSource.isPlaying)//SEが鳴っていないなら
                    {
                        m_AudioSource.PlayOneShot(m_AudioSource.clip);//SE
                    }
                    // The whole clock is checked after every turn; a single correct hand is not
                    // enough.
                    if(Check())
                    {
                        return CorrectEvent();
                    }
                }
                else if(InputManager.instance.m_InputAction.Clock.LeftRotation.WasPressedThisFrame())
                {
                    m_Hands[m_Index].RotateL();
                    //回転SE
                    if(!m_AudioSource.isPlaying)//SEが鳴っていないなら
                    {
                        m_AudioSource.PlayOneShot(m_AudioSource.clip);//SE
                    }
                    if(Check())
                    {
                        return CorrectEvent();
                    }
                }
                else if(InputManager.instance.m_InputAction.Clock.Cancel.WasPressedThisFrame())
                {
                    // Cancel during rotation only returns to selection and yields false, so the
                    // gimmick stays open; only cancel during selection closes it.
                    m_Hands[m_Index].SetMaterial(m_NormalMat);//現在操作している時計の針が可視化されたら、通常状態に戻す
                    OperationGuideManager.instance.Display(OperationGuide.時計ギミック操作説明_選択);//操作法変更
                    m_CurState=State.選択;
                }
            }
            return false;
        }
        private bool Check()
        {
            // Stops at the first hand that is off its answer.
            for(int i=0;i<m_Hands.Length;i++)
            {
                if(!m_Hands[i].CorrectCheck())
                {
                    return false;
                }
            }
            return true;
        }
        private bool CorrectEvent()
        {
            m_Hands[m_Index].SetMaterial(m_NormalMat);//現在操作している時計の針が可視化されたら、通常状態に戻す
            // Sets the same flag that Start reads, so the solved pose is restored on later loads.
            BitCalculator.FlagChange(Flag.法律事務所1時計の謎を解いた);//フラグオン
            // Events run in array order before true is returned.
            for(int i=0;i<m_Events.Length;i++)
            {
                m_Events[i].Execute();
            }
            return true;
        }
    }
}
