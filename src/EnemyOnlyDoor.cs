/*
 * Swings a door briefly away from whoever pushes it, then back, through the Execute(Vector3)
 * overload. Start places two probe points 0.1 units on either side of the pivot, at right angles
 * to the pivot-to-bounds-center direction, and derives two rotations of ±90° about Y from the
 * starting rotation. Execute picks the swing whose probe point is farther from the given position.
 * Handler then rotates toward it and back over about two seconds, and m_OnEvent blocks new calls
 * until it ends.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

namespace ZaldaLia
{

public class EnemyOnlyDoor : FurnitureController
{
    private Vector3 m_InsidePos;
    private Vector3 m_OutsidePos;
    private Quaternion m_InsideRot;
    private Quaternion m_OutsideRot;

    // 左側か
    [Header("左側か?")]
    [SerializeField] private bool m_Left = true;

    // フラグ
    private bool m_OnEvent;

    private void Start()
    {
        #region 各計算

        Vector3 center = GetComponent<MeshCollider>().bounds.center;
        float x = center.x;
        float z = center.z;
        Vector3 dir = new Vector3(x, this.transform.position.y, z) - this.transform.position;

        // 新規処理を加える場合、dirは傷つけないでほしいため「rotDir」を作成
        int left = m_Left ? 1 : -1;
        // left is 1 or -1, so m_Left mirrors both turns and decides which perpendicular counts as
        // inside.
        Vector3 rotDirIn = Quaternion.Euler(0f, -90f * left, 0f) * dir;
        Vector3 rotDirOut = Quaternion.Euler(0f, 90f * left, 0f) * dir;

        Ray ray = new Ray(this.transform.position, rotDirIn.normalized);
        // 飲み込まれないように
        m_InsidePos = ray.GetPoint(0.1f);

        ray = new Ray(this.transform.position, rotDirOut.normalized);
        // 飲み込まれないように
        m_OutsidePos = ray.GetPoint(0.1f);

        m_InsideRot = this.transform.rotation * Quaternion.Euler(0, -90f * left, 0);
        m_OutsideRot = this.transform.rotation * Quaternion.Euler(0, 90f * left, 0);

        #endregion
    }

    #region Execute

    public override void Execute(Vector3 pos)
    {
        if (m_OnEvent)
        {
            return;
        }

        Vector3 insideDist = pos - m_InsidePos;
        Vector3 outsideDist = pos - m_OutsidePos;

        // Example: for a push at m_OutsidePos, the inside distance squared is 0.04 (0.2 apart) and
        // the outside one is 0, so the door turns to m_InsideRot, away from the pusher. Ties also
        // choose the inside rotation.
        if (Vector3.SqrMagnitude(insideDist) >= Vector3.SqrMagnitude(outsideDist))
        {
            StartCoroutine(Handler(m_InsideRot));
            return;
        }
        else
        {
            StartCoroutine(Handler(m_OutsideRot));
            return;
        }
    }

    #endregion

    #region Core

    private IEnumerator Handler(Quaternion end)
    {
        // ハンドリング開始時にフラグを立てる
        m_OnEvent = true;

        // Handler always snaps back and m_OnEvent blocks overlapping calls, so start is the
        // rotation the door had before this swing.
        Quaternion start = this.transform.rotation;

        // 少し回転
        float t = 0f;
        // Lerp runs before t advances, so each half takes about one second; the swing ends near but
        // not exactly at the target, and the return is snapped to the start.
        while (t < 1f)
        {
            this.transform.rotation = Quaternion.Lerp(start, end, t);
            t += Time.deltaTime;
            yield return null;
        }

        // もとに戻る
        t = 0f;
        while (t < 1f)
        {
            this.transform.rotation = Quaternion.Lerp(end, start, t);
            t += Time.deltaTime;
            yield return null;
        }
        // The snap removes the small gap the second loop leaves.
        this.transform.rotation = start;

        // ハンドリング終了時にフラグを下げる
        m_OnEvent = false;
    }

    #endregion
}

}
