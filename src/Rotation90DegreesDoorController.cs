/*
 * Swings a locker or fridge door 90° open and back on each tap, with sounds chosen by m_Type.
 * Start caches the closed rotation, and the open one at +90° about local Y for the left side or
 * -90° for the right. Execute flips m_Opened before the move starts, stops any running swing, and
 * starts Open or Close from the current rotation, so a tap during a swing reverses it smoothly.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

namespace ZaldaLia
{

public class Rotation90DegreesDoorController : FurnitureController
{
    // ドアの種類
    [Header("タイプ")]
    [SerializeField] private Type m_Type;

    // ドアが右に開くのか左に開くのか
    [Header("サイド")]
    [SerializeField] private Side m_Side;

    // 閉じている際のQuaternion
    private Quaternion m_ClosedRot;
    // 開く際のQuaternion
    private Quaternion m_OpenedRot;
    // 開閉しているか
    private bool m_Opened;

    private void Start()
    {
        // QuaternionとEulerの変換は処理が重いため事前にセットしておく
        m_ClosedRot = this.transform.rotation;
        if (m_Side == Side.左側)
        {
            m_OpenedRot = this.transform.rotation * Quaternion.Euler(0f, 90f, 0f);
        }
        else
        {
            m_OpenedRot = this.transform.rotation * Quaternion.Euler(0f, -90f, 0f);
        }
    }

    #region OpenCloseMain

    /// <summary>
    /// 開閉_その1
    /// プレイヤーが使用した時に呼び出される
    /// </summary>
    public override void Execute()
    {
        if (!m_Opened)
        {
            // The flag records the intended state straight away, not a finished move, so rapid
            // taps alternate cleanly.
            m_Opened = true;
            StopAllCoroutines();
            StartCoroutine(Open());
        }
        else
        {
            m_Opened = false;
            StopAllCoroutines();
            StartCoroutine(Close());
        }
    }

    #endregion

    #region OpenCloseCore

    private IEnumerator Open()
    {
        PlayOpenSE();

        Quaternion curRot;
        curRot = this.transform.rotation;

        float t = 0f;
        while (t < 1f)
        {
            // Each move takes about one second, even a reversal that covers only part of the arc.
            t += Time.deltaTime;
            this.transform.rotation = Quaternion.Lerp(curRot, m_OpenedRot, t);
            yield return null;
        }

        this.transform.rotation = m_OpenedRot;
    }

    private IEnumerator Close()
    {
        Quaternion curRot = this.transform.rotation;

        float t = 0f;
        while (t < 1f)
        {
            t += Time.deltaTime;
            this.transform.rotation = Quaternion.Lerp(curRot, m_ClosedRot, t);
            yield return null;
        }

        this.transform.rotation = m_ClosedRot;

        // The close sound plays after the door is shut; the open sound plays when Open starts.
        PlayCloseSE();
    }

    #endregion

    #region SE

    private void PlayOpenSE()
    {
        if (m_Type == Type.鉄製ロッカー)
        {
            SoundManager.instance.PlaySE(SE.鉄製ロッカーを開く);
        }
        else if (m_Type == Type.木製ロッカー)
        {
            SoundManager.instance.PlaySE(SE.木製ロッカーを開く);
        }
        else if (m_Type == Type.プラスチック製ロッカー)
        {
            SoundManager.instance.PlaySE(SE.プラスチック製ロッカーを開く);
        }
        else
        {
            // This else branch covers 冷蔵庫 and any other value.
            SoundManager.instance.PlaySE(SE.冷蔵庫を開く);
        }
    }

    private void PlayCloseSE()
    {
        if (m_Type == Type.鉄製ロッカー)
        {
            SoundManager.instance.PlaySE(SE.鉄製ロッカーを閉じる);
        }
        else if (m_Type == Type.木製ロッカー)
        {
            SoundManager.instance.PlaySE(SE.木製ロッカーを閉じる);
        }
        else if (m_Type == Type.プラスチック製ロッカー)
        {
            SoundManager.instance.PlaySE(SE.プラスチック製ロッカーを閉じる);
        }
        else
        {
            SoundManager.instance.PlaySE(SE.冷蔵庫を閉じる);
        }
    }

    #endregion

    #region Enum/Delegate(※このスクリプト内のみで使われる物)

    // ドアの種類
    private enum Type
    {
        鉄製ロッカー,
        木製ロッカー,
        プラスチック製ロッカー,
        冷蔵庫
    }

    // ドアが右に開くのか左に開くのか
    private enum Side
    {
        左側,
        右側
    }

    #endregion
}

}
