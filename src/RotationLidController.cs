/*
 * Rotates a lid between two serialized local Euler angles on each tap. It plays m_SE when opening
 * starts and again when closing ends. While either move runs, the object is on
 * CustomLayer.IgnoreRaycastLayer, and it returns to Default at the end. Close is public so other
 * code can start it.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

namespace ZaldaLia
{

public class RotationLidController : FurnitureController
{
    // フタを開けるかのフラグ
    private bool m_Opened;

    // 開閉時のSE
    [Header("開閉音")]
    [SerializeField] private SE m_SE = SE.木製の蓋の開閉;

    // 閉まった状態の回転
    [Header("閉じた状態のRotation")]
    [SerializeField] private Vector3 m_ClosedRot = new Vector3(0f, 0f, 0f);

    // 開いた状態の回転
    [Header("開いた状態のRotation")]
    [SerializeField] private Vector3 m_OpenedRot = new Vector3(0f, 0f, 0f);

    // 開閉速度
    [Header("開閉速度")]
    [SerializeField] private float m_Speed = 1f;

    private void Start()
    {
        // Forces the closed pose to match m_Opened's initial false value.
        this.transform.localEulerAngles = m_ClosedRot;
    }

    public override void Execute()
    {
        if (!m_Opened)
        {
            StartCoroutine(Open());
        }
        else
        {
            StartCoroutine(Close());
        }
    }

    #region OpenCloseCore

    private IEnumerator Open()
    {
        // 開閉中一時間レイヤーを無視する
        this.gameObject.layer = (int)CustomLayer.IgnoreRaycastLayer;

        // 開閉中にタップで挙動に不具合が出ないようにするこのフラグで制御
        m_Opened = true;

        PlaySE();

        // 回転
        float t = 0f;
        while (t < 1f)
        {
            // Vector3.Lerp interpolates each Euler axis on its own. Going from 350 to 10 therefore
            // sweeps 340 degrees the long way, not 20.
            this.transform.localEulerAngles = Vector3.Lerp(m_ClosedRot, m_OpenedRot, t);
            // m_Speed scales the duration: 2 gives about half a second, and 0 leaves t at 0 so the
            // loop never ends.
            t += Time.deltaTime * m_Speed;
            yield return null;
        }
        this.transform.localEulerAngles = m_OpenedRot;

        // 開閉終了時、もう一度タップを受け付けるようにする
        this.gameObject.layer = (int)CustomLayer.Default;
    }

    /// <summary>
    /// CloseElevator 他の処理からTriggerさせるため、public属性
    /// </summary>
    public IEnumerator Close()
    {
        this.gameObject.layer = (int)CustomLayer.IgnoreRaycastLayer;

        // Close always sweeps from m_OpenedRot, not from the current angle.
        m_Opened = false;

        // 回転
        float t = 0f;
        while (t < 1f)
        {
            this.transform.localEulerAngles = Vector3.Lerp(m_OpenedRot, m_ClosedRot, t);
            t += Time.deltaTime * m_Speed;
            yield return null;
        }
        this.transform.localEulerAngles = m_ClosedRot;

        // The sound plays after the lid is shut, which mirrors Open playing it at the start.
        PlaySE();

        this.gameObject.layer = (int)CustomLayer.Default;
    }

    #endregion

    #region SE

    private void PlaySE()
    {
        SoundManager.instance.PlaySE(m_SE);
    }

    #endregion
}

}
