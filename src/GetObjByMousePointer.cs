/*
 * Finds which of a given set of UI objects lies under the mouse pointer by raycasting all UI
 * through the current EventSystem at the mouse position. Returns the matching position in the
 * targets array, or -1 with false when none matches.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.EventSystems;

namespace ZaldaLia
{
    /// <summary>
    /// マウスポインターの座標に該当するオブジェクトを取得する便利クラス
    /// </summary>
    public static class GetObjByMousePointer
    {
        /// <summary>
        /// マウスポインターの座標に該当するオブジェクトを取得する便利メソッド
        /// </summary>
        public static bool Get(GameObject[] targets, out int index)
        {
            PointerEventData pointerEventData = new PointerEventData(EventSystem.current);
            pointerEventData.position = InputManager.instance.m_MousePos;

            var list = new List<RaycastResult>();
            EventSystem.current.RaycastAll(pointerEventData, list);

            if (list.Count != 0)
            {
                for (int i = 0; i < list.Count; i++)
                {
                    // Hits are checked in the order RaycastAll returns them, so the first listed
                    // hit that is a target wins, not the lowest target index.
                    if (GetTarget(list[i], targets, out index))
                    {
                        //インスペクタからターゲットごとに設定したインデックスを取得
                        return true;
                    }
                }
                
                index = -1;
                return false;
            }
            else
            {
                index = -1;
                return false;
            }
        }

        /// <summary>
        /// ターゲットを取得するメソッド
        /// </summary>
        private static bool GetTarget(RaycastResult result, GameObject[] targets, out int index)
        {
            // If an object appears twice in targets, the first index is returned.
            for (int i = 0; i < targets.Length; i++)
            {
                if (result.gameObject == targets[i])
                {
                    index = i;
                    return true;
                }
            }
            index = -1;
            return false;
        }
    }
}
