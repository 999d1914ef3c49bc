/*
 * Slides a drawer between a closed and an open world position when tapped, and plays a sound that
 * depends on its material. Start records the current position as closed and places the open
 * position m_MaxDist away, in the horizontal direction from the pivot toward the mesh collider's
 * bounds center. Execute does nothing while a FurnitureLocked component on the same object is
 * locked; otherwise it starts Open or Close based on m_State. Each coroutine first sets its own
 * moving state and stops once another coroutine changes m_State, so a tap during motion reverses
 * the drawer from wherever it stands.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

namespace ZaldaLia
{

public class DrawerController : FurnitureController
{
    [Header("状態")]
    [SerializeField] private State m_State;

    private Vector3 m_ClosedPos;
    private Vector3 m_OpenedPos;

    // 引き出しが開閉する最大距離
    [Header("開閉距離")]
    [SerializeField] private float m_MaxDist = 0.2f;

    // 速度
    private const float m_Speed = 1.5f;

    [Header("材質")]
    [SerializeField] private MaterialName m_MaterialName;

    /// <summary>
    /// Fetched in Start. When it is null, LockedCheck treats the drawer as unlocked.
    /// </summary>
    private FurnitureLocked m_LockController;

    private void Start()
    {
        // 初期状態
        m_State = State.閉まっている;

        // 引き出しが開いた/閉じた時の座標を取得(0.2mずれていて、奥が見えるように)
        GetPosition();
        m_LockController = this.GetComponent<FurnitureLocked>();
    }

    private void GetPosition()
    {
        // 閉じている際の座標を取得
        m_ClosedPos = this.transform.position;
        // 開ける方向へのベクトルを算出
        Vector3 center = GetComponent<MeshCollider>().bounds.center;
        // The center is flattened to pivot height so the drawer slides horizontally and never
        // moves up or down.
        center = new Vector3(center.x, this.transform.position.y, center.z);
        Vector3 dir = center - this.transform.position;
        // Ray normalizes its direction, so GetPoint(m_MaxDist) lies exactly m_MaxDist from the
        // closed position.
        Ray ray = new Ray(this.transform.position, dir);
        // 開いている際の座標を取得
        m_OpenedPos = ray.GetPoint(m_MaxDist);
    }

    #region Execute

    public override void Execute()
    {
        if (LockedCheck(m_LockController))
        {
            return;
        }

        switch (m_State)
        {
            case State.閉まっている:
            {
                StartCoroutine(Open());
                break;
            }
            // A tap while opening reverses the drawer. Close sets m_State to 閉まる最中, which makes
            // the running Open coroutine exit at its next state check.
            case State.開く最中:
            {
                StartCoroutine(Close());
                break;
            }
            case State.開いている:
            {
                StartCoroutine(Close());
                break;
            }
            case State.閉まる最中:
            {
                StartCoroutine(Open());
                break;
            }
        }

    }

    #endregion

    #region OpenCloseCore

    private IEnumerator Open()
    {
        Vector3 curPos = this.transform.position;
        float t, speed;
        // Speed is computed from the distance still to travel, so a reversal halfway covers the
        // shorter path at the same linear speed.
        speed = SpeedCalc(curPos, m_OpenedPos);

        // 状態変更
        m_State = State.開く最中;

        PlayOpenSE();

        t = 0f;
        while (t < 1.0f)
        {
            t += Time.deltaTime * speed;
            this.transform.position = Vector3.Lerp(curPos, m_OpenedPos, t);
            // The check comes after the move, so a superseded coroutine writes one last position
            // before it exits.
            if (m_State != State.開く最中)
            {
                yield break;
            }
            yield return null;
        }
        // Lerp clamps t above 1, and this snap sets the final position exactly.
        this.transform.position = m_OpenedPos;

        m_State = State.開いている;
    }

    private IEnumerator Close()
    {
        Vector3 curPos = this.transform.position;
        float t, speed;
        speed = SpeedCalc(curPos, m_ClosedPos);

        // 状態変更
        m_State = State.閉まる最中;

        PlayCloseSE();

        t = 0f;
        while (t < 1.0f)
        {
            t += Time.deltaTime * speed;
            this.transform.position = Vector3.Lerp(curPos, m_ClosedPos, t);
            if (m_State != State.閉まる最中)
            {
                yield break;
            }
            yield return null;
        }
        this.transform.position = m_ClosedPos;

        m_State = State.閉まっている;
    }

    /// <summary>
    /// 速度計算
    /// </summary>
    private float SpeedCalc(Vector3 start, Vector3 end)
    {
        float dist = Vector3.Distance(start, end);
        // Worked example with m_MaxDist 0.2: a full 0.2 trip gives speed 1.5, so t reaches 1 in
        // about 0.67 s. From halfway the distance is 0.1, which gives speed 3 and about 0.33 s.
        // Either way the drawer moves at about 0.3 units per second.
        float speed = m_Speed * m_MaxDist / dist;
        return speed; 
    }

    #endregion

    #region SE

    private void PlayOpenSE()
    {
        // With 未設定, no branch matches and no sound plays. The same holds for closing.
        if (m_MaterialName == MaterialName.木製)
        {
            SoundManager.instance.PlaySE(SE.木製引出を開く);
        }
        else if (m_MaterialName == MaterialName.鉄製)
        {
            SoundManager.instance.PlaySE(SE.鉄製引出を開く);
        }
        else if (m_MaterialName == MaterialName.プラスチック製)
        {
            SoundManager.instance.PlaySE(SE.プラスチック製引出を開く);
        }
    }

    private void PlayCloseSE()
    {
        if (m_MaterialName == MaterialName.木製)
        {
            SoundManager.instance.PlaySE(SE.木製引出を閉じる);
        }
        else if (m_MaterialName == MaterialName.鉄製)
        {
            SoundManager.instance.PlaySE(SE.鉄製引出を閉じる);
        }
        else if (m_MaterialName == MaterialName.プラスチック製)
        {
            SoundManager.instance.PlaySE(SE.プラスチック製引出を閉じる);
        }
    }

    #endregion

    #region Enum

    // 状態管理
    private enum State
    {
        /// <summary>
        /// Start resets the state to 閉まっている whatever value was serialized.
        /// </summary>
        閉まっている,
        開く最中,
        開いている,
        閉まる最中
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
