/*
 * Base class for tappable furniture. Subclasses override the parameterless Execute, the Execute
 * that takes a position, or ForceClose, each of which does nothing by default, and they share
 * LockedCheck.
 */
using UnityEngine;

namespace ZaldaLia
{
////////////////////////////////////////////////////////////
/// 家具全般の親スクリプト
/// 家具をタップするなどしてオブジェクトがRaycastに引っかかり
/// このスクリプトが呼ばれた際(アタッチされているオブジェクトがタップされた際)の
/// 各家具の応答を記述するスクリプト。
/// 具体的に言うとドアの開閉などの応答を記述している
/// 
public class FurnitureController : MonoBehaviour
{
    // オブジェクトがタップされた時の処理を記述する
    public virtual void Execute() { }
    // 自分が呼び出されたオブジェクトにわざわざ座標を渡してあげたいって時
    public virtual void Execute(Vector3 pos) { }

    /// <summary>
    /// ロックがかかっているか
    /// </summary>
    public bool LockedCheck(FurnitureLocked fLocked)
    {
        // A missing lock component counts as unlocked. Only a component that is present with
        // m_Unlocked false reports locked.
        if (fLocked == null)
        {
            return false;
        }

        if (fLocked.m_Unlocked)
        {
            return false;
        }

        return true;	// 施錠されていたらtrue
    }

    /// <summary>
    /// OnCollisionEnterでドアを強行突破された際に閉じる用
    /// </summary>
    public virtual void ForceClose() { }
}

}
