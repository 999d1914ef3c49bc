/*
 * Moves an elevator door panel a fixed m_Dist along a horizontal axis to open and close it, and
 * closes it again once the player is far away. Start stores, in local space, the unit direction
 * from the pivot toward the collider bounds center, flattened to pivot height. Both target
 * positions are worked out from the current position at the start of each move. Handler ignores
 * calls while m_OnEvent is set, stops running coroutines, and picks Open or Close from m_Opened.
 * Open ends by starting AutoClose, which waits until PlayerManager.m_GroundPos is at least 5 units
 * away.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

namespace ZaldaLia
{

/////////////////////////////////////////////
/// ElevatorDoorのClosedPosは
/// 「Container」の「Collider」を計算して決めています(LayerがInvisibleWallの)
/// 
public class ElevatorDoorController : MonoBehaviour
{
    // NOTE: この値を変更する際は必ず、「ContainerColliderを拡大させる」作業を忘れないこと！
    private const float m_Dist = 1f;

    /// <summary>
    /// Changes only when a move finishes, so it still holds the old state while the door is moving.
    /// </summary>
    public bool m_Opened;

    // ドアが開閉する方向
    private Vector3 m_CloseDirection;
    // フラグ
    private bool m_OnEvent;

    /// <summary>
    /// Stores the closing direction in local space; it is turned back to world space when moving.
    /// </summary>
    private void Start()
    {
        Vector3 center = GetComponent<Collider>().bounds.center;
        Vector3 dir = new Vector3(center.x, this.transform.position.y, center.z) - this.transform.position;
        m_CloseDirection = dir.normalized;
        m_CloseDirection = this.transform.InverseTransformDirection(m_CloseDirection);
    }

    public void Handler()
    {
        if (m_OnEvent)
        {
            return;
        }

        m_OnEvent = true;
        // When the door is open, this also ends a waiting AutoClose, so a manual close does not
        // start a second Close later.
        StopAllCoroutines();

        if (!m_Opened)
        {
            StartCoroutine(Open());
            return;
        }

        StartCoroutine(Close());
    }

    #region Core

    private IEnumerator Open()
    {
        float t = 0f;
        Vector3 closedPos = this.transform.position;
        // Targets are offsets of m_Dist from wherever the door is now, not stored end points. The
        // door therefore returns to where it started only when each Open is followed by a full
        // Close.
        Vector3 openedPos = GetOpenedPosition();

        while(t < 1f)
        {
            // t grows by deltaTime alone, so each move takes about one second whatever m_Dist is.
            t += Time.deltaTime;
            this.transform.position = Vector3.Lerp(closedPos, openedPos, t);
            yield return null;
        }

        this.transform.position = openedPos;

        m_Opened = true;
        m_OnEvent = false;

        // プレイヤーが離れたら、自動的に閉じる
        StartCoroutine(AutoClose());
    }

    private Vector3 GetOpenedPosition()
    {
        // m_CloseDirection is local, so it is turned into world space for the world position.
        Ray ray = new Ray(this.transform.position, this.transform.TransformDirection(-m_CloseDirection));
        return ray.GetPoint(m_Dist);
    }

    private IEnumerator Close()
    {
        float t = 0f;
        Vector3 openedPos = this.transform.position;
        Vector3 closedPos = GetClosedPosition();

        while (t < 1f)
        {
            t += Time.deltaTime;
            this.transform.position = Vector3.Lerp(openedPos, closedPos, t);
            yield return null;
        }

        this.transform.position = closedPos;

        m_Opened = false;
        m_OnEvent = false;
    }

    private Vector3 GetClosedPosition()
    {
        Ray ray = new Ray(this.transform.position, this.transform.TransformDirection(m_CloseDirection));
        return ray.GetPoint(m_Dist);
    }

    /// <summary>
    /// プレイヤーが五メートル以上離れたことが分かったら、自動的に閉まるようにする。
    /// </summary>
    private IEnumerator AutoClose()
    {
        // A squared distance under 25 means within 5 units; the vertical difference counts too.
        // Comparing squares avoids a square root.
        while (Vector3.SqrMagnitude(PlayerManager.m_GroundPos - this.transform.position) < 25f)
        {
            yield return null;
        }

        // Setting the flag here makes Handler ignore calls during the automatic close, until Close
        // clears it.
        m_OnEvent = true;
        StartCoroutine(Close());
    }

    #endregion
}

}
