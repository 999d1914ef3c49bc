/*
 * Swings a hinged door 90° to one side or the other, depending on which side it is worked from,
 * with lock handling and material sounds. Start computes two probe points 0.1 units on either side
 * of the door, plus the closed rotation and the rotations for opening inward and outward. The tap
 * Execute judges the player's side from PlayerManager.m_GroundPos, handles locks, and toggles
 * between closed and the opening for that side. Execute(Vector3) only opens a closed door, and
 * ForceClose closes it. Each move reads the current rotation as its start, so an interrupted swing
 * continues smoothly.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

namespace ZaldaLia
{

public class Rotation180DegreesDoorController : FurnitureController
{
    // 扉が今どのような状態か
    private State m_CurState;

    // ドアが右に開くのか左に開くのか
    [Header("サイド")]
    [SerializeField] private Side m_Side;

    // 内側の座標
    private Vector3 m_InsidePos;
    // 外側の座標
    private Vector3 m_OutsidePos;
    // 閉じている際のQuaternion(Euler)
    private Quaternion m_Closed;
    // 内側に開いている際のQuaternion(Euler)
    private Quaternion m_Opened_In;
    // 外側に開いている際のQuaternion(Euler)
    private Quaternion m_Opened_Out;

    // 施解錠
    [Header("施錠")]
    [SerializeField] private FurnitureLocked m_Locked;

    [Header("材質")]
    [SerializeField] private MaterialName m_MaterialName;

    private void Start()
    {
        // ドアの内側外側座標を取得し、開いた状態の回転を定義しておく
        GetPosition();
        GetRotation();
    }

    /// <summary>
    /// ドアの内側外側座標を取得し、開いた状態の回転を定義しておく
    /// </summary>
    private void GetPosition()
    {
        Vector3 center = GetComponent<MeshCollider>().bounds.center;
        Vector3 dir = new Vector3(center.x, this.transform.position.y, center.z) - this.transform.position;
        // 右開きか左開きかで処理を変更
        Vector3 rotDir;
        if (m_Side == Side.左側)
        {
            // rotDir lies at right angles to the pivot-to-center line in the horizontal plane; the
            // left and right sides mirror it.
            rotDir = Quaternion.Euler(0f, -90f, 0f) * dir;
        }
        else
        {
            rotDir = Quaternion.Euler(0f, 90f, 0f) * dir;
        }
        Ray ray = new Ray(this.transform.position, rotDir.normalized);
        m_InsidePos = ray.GetPoint(0.1f);
        // The negative distance puts the outside point on the opposite side, so the two points are
        // 0.2 apart.
        m_OutsidePos = ray.GetPoint(-0.1f);
    }

    /// <summary>
    /// 開いた状態ごとの回転を定義しておく
    /// </summary>
    private void GetRotation()
    {
        // 閉じている状態だけ開く前の回転をキープ
        m_Closed = this.transform.rotation;
        // それ以外の回転は都度計算
        if (m_Side == Side.左側)
        {
            // The left side opens inward at -90° and the right side at +90°; the outward rotation
            // is always the opposite one.
            m_Opened_In   = this.transform.rotation * Quaternion.Euler(0f, -90f, 0f);
            m_Opened_Out  = this.transform.rotation * Quaternion.Euler(0f,  90f, 0f);
        }
        else
        {
            m_Opened_In   = this.transform.rotation * Quaternion.Euler(0f,  90f, 0f);
            m_Opened_Out  = this.transform.rotation * Quaternion.Euler(0f, -90f, 0f);
        }
    }

    #region Execute

    /// <summary>
    /// 開閉_その1
    /// クリックをされた際に呼び出される
    /// Positionの位置により開閉が決定するようにする
    /// </summary>
    public override void Execute()
    {
        // This runs before the lock checks, so even a tap that ends in LockedEvent halts any swing
        // in progress.
        StopAllCoroutines();

        if(PositionCheck(PlayerManager.m_GroundPos) == Position.外側)
        {
            if (LockedCheck(m_Locked))
            {
                m_Locked.LockedEvent();
                return;
            }

            switch (m_CurState)
            {
                case State.閉じている:
                {
                    StartCoroutine(Open(State.内側に開いている, m_Opened_In));
                    break;
                }
                case State.内側に開いている:
                {
                    // From outside, every state except closed leads to Close, including an outward
                    // opening through the default branch.
                    StartCoroutine(Close());
                    break;
                }
                default:
                {
                    StartCoroutine(Close());
                    break;
                }
            }
        }
        else
        {
            // Only from the inside does a child UnlockByInnerKey get the first try. When it starts
            // unlocking, this tap does nothing else.
            if (Unlock())
            {
                return;
            }
            
            if (LockedCheck(m_Locked))
            {
                m_Locked.LockedEvent();
                return;
            }

            switch (m_CurState)
            {
                case State.閉じている:
                {
                    StartCoroutine(Open(State.外側に開いている, m_Opened_Out));
                    break;
                }
                case State.内側に開いている:
                {
                    StartCoroutine(Close());
                    break;
                }
                default:
                {
                    StartCoroutine(Close());
                    break;
                }
            }
        }
    }

    private bool Unlock()
    {
        if (LockedCheck(m_Locked))
        {
            var component = GetComponentInChildren<UnlockByInnerKey>();
            if (component != null)
            {
                // The coroutine runs on the child component, so StopAllCoroutines on this door
                // does not stop it.
                component.StartCoroutine(component.Unlock());
                return true;
            }
        }

        return false;
    }

    /// <summary>
    /// Differs from the tap version: a locked door returns without LockedEvent, and a door that is
    /// already open is left as it is.
    /// </summary>
    public override void Execute(Vector3 pos)
    {
        if (PositionCheck(pos) == Position.外側)
        {
            if (LockedCheck(m_Locked))
            {
                return;
            }

            switch (m_CurState)
            {
                case State.閉じている:
                {
                    StopAllCoroutines();
                    StartCoroutine(Open(State.内側に開いている, m_Opened_In));
                    break;
                }
            }
        }
        else
        {
            if (LockedCheck(m_Locked))
            {
                return;
            }

            switch (m_CurState)
            {
                case State.閉じている:
                {
                    StopAllCoroutines();
                    StartCoroutine(Open(State.外側に開いている, m_Opened_Out));
                    break;
                }
            }
        }
    }
    #endregion

    private Position PositionCheck(Vector3 pos)
    {
        float outside = Vector3.SqrMagnitude(m_OutsidePos - pos);
        float inside  = Vector3.SqrMagnitude(m_InsidePos - pos);

        // A position equally distant from both points counts as outside.
        if (outside <= inside)
        {
            return Position.外側;
        }
        else
        {
            return Position.内側;
        }
    }

    #region OpenCloseCore
    private IEnumerator Open(State state, Quaternion targetRot)
    {
        // 状態の確認
        m_CurState = state;

        PlayOpenSE();

        // 回転
        float t = 0f;
        Quaternion originalRot = this.transform.rotation;
        while (t < 1f)
        {
            t += Time.deltaTime;
            // t grows by deltaTime alone, so each swing takes about one second whatever the angle
            // still to cover.
            this.transform.rotation = Quaternion.Lerp(originalRot, targetRot, t);
            yield return null;
        }

        this.transform.rotation = targetRot;
    }

    private IEnumerator Close()
    {
        // 状態変更
        m_CurState = State.閉じている;

        // 回転
        float t = 0f;
        Quaternion originalRot = this.transform.rotation;
        while (t < 1f)
        {
            t += Time.deltaTime;
            this.transform.rotation = Quaternion.Lerp(originalRot, m_Closed, t);
            yield return null;
        }
        this.transform.rotation = m_Closed;

        // The close sound plays only after the door reaches the closed rotation; the open sound
        // plays as soon as opening starts.
        PlayCloseSE();
    }

    private void PlayOpenSE()
    {
        if (m_MaterialName == MaterialName.木製)
        {
            SoundManager.instance.PlaySE(SE.木製ドアを開く);
        }
        else if (m_MaterialName == MaterialName.鉄製)
        {
            SoundManager.instance.PlaySE(SE.鉄製ドアを開く);
        }
        else if (m_MaterialName == MaterialName.プラスチック製)
        {
            SoundManager.instance.PlaySE(SE.プラスチック製ドアを開く);
        }
    }

    private void PlayCloseSE()
    {
        if (m_MaterialName == MaterialName.木製)
        {
            SoundManager.instance.PlaySE(SE.木製ドアを閉じる);
        }
        else if (m_MaterialName == MaterialName.鉄製)
        {
            SoundManager.instance.PlaySE(SE.鉄製ドアを閉じる);
        }
        else if (m_MaterialName == MaterialName.プラスチック製)
        {
            SoundManager.instance.PlaySE(SE.プラスチック製ドアを閉じる);
        }
    }

    /// <summary>
    /// OnCollisionEnterでドアを強行突破された際に閉じる
    /// </summary>
    public override void ForceClose()
    {
        // Close sets the state to 閉じている at once, so the next tap from either side opens the door.
        StartCoroutine(Close());
    }
    #endregion

    #region Enum/Delegate(※このスクリプト内のみで使われる物)

    // デリゲート型定義
    private delegate bool Callback();
    // 扉が今どのような状態か
    private enum State
    {
        閉じている,
        内側に開いている,
        外側に開いている
    }
    // ドアが右に開くのか左に開くのか
    private enum Side
    {
        左側,
        右側
    }
    // ドアの位置
    private enum Position
    {
        外側,
        内側
    }
    // 材質
    private enum MaterialName
    {
        未設定,
        木製,
        鉄製,
        プラスチック製
    }

    #endregion
}

}
