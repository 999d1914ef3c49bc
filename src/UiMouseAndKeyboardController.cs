/*
 * Maps mouse pointer hits on UI onto the positions of slots under a known parent. GetResultList
 * raycasts all UI at InputManager's mouse position through EventSystem.current. GetChildNumber and
 * GetChildNumbers turn those hits into a child index, or into a slot index and a content index.
 * UiEvent and AutoUiEvent use GetChildNumber to call back on a click or on a plain hover. The
 * event and lookup methods return early in gamepad mode.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.EventSystems;

namespace ZaldaLia
{
    public class UiMouseAndKeyboardController
    {
        public delegate void CallbackA(int index);
        public delegate void CallbackB();

        /// <summary>
        /// Fires only on the frame the mouse decision button is pressed, passing the index of the
        /// hovered direct child of parent.
        /// </summary>
        public static void UiEvent(Transform parent, CallbackA callback)
        {
            if (InputManager.instance.m_CurInputMode == InputManager.InputMode.ゲームパッド)
                return;

            WelleRixAction.UIActions uiAction = InputManager.instance.m_InputAction.UI;
            if (uiAction.DECISION_MOUSE.WasPressedThisFrame())
            {
                if (GetChildNumber(GetResultList(), parent, out int index))
                    callback(index);
            }
        }

        /// <summary>
        /// Needs no button: the callback runs on every frame the pointer is over a direct child of
        /// parent.
        /// </summary>
        public static void AutoUiEvent(Transform parent, CallbackB callback)
        {
            if (InputManager.instance.m_CurInputMode == InputManager.InputMode.ゲームパッド)
                return;

            if (GetChildNumber(GetResultList(), parent, out _))
                callback();
        }

        public static List<RaycastResult> GetResultList()
        {
            PointerEventData ped = new PointerEventData(EventSystem.current);
            ped.position = InputManager.instance.m_MousePos;
            List<RaycastResult> results = new List<RaycastResult>();
            EventSystem.current.RaycastAll(ped, results);
            return results;
        }

        /// <summary>
        /// The first hit, in RaycastAll's order, whose direct parent is parent wins, and index is
        /// its sibling position. Hits on deeper descendants such as a slot's icon or text are
        /// skipped, so the slot object itself must be a raycast hit. When nothing matches, it
        /// returns false with index -1.
        /// </summary>
        public static bool GetChildNumber(List<RaycastResult> results, Transform parent, out int index)
        {
            index = -1;

            if (InputManager.instance.m_CurInputMode == InputManager.InputMode.ゲームパッド)
                return false;

            for (int i = 0; i < results.Count; i++)
            {
                Transform targetParent = results[i].gameObject.transform;
                if (targetParent.parent != parent)
                    continue;
                for (int j = 0; j < parent.childCount; j++)
                {
                    if (parent.GetChild(j) == targetParent)
                    {
                        index = j;
                        return true;
                    }
                }
            }

            return false;
        }

        /// <summary>
        /// Handles hits two levels below root: slotIndex is the position of the hit's parent under
        /// root, and contentIndex is the hit's position within that slot. For example, a hit on the
        /// second child of root's fourth slot gives 3 and 1.
        /// </summary>
        public static bool GetChildNumbers(List<RaycastResult> results, Transform root, out int slotIndex, out int contentIndex)
        {
            slotIndex = -1;
            contentIndex = -1;

            if (InputManager.instance.m_CurInputMode == InputManager.InputMode.ゲームパッド)
                return false;

            for (int i = 0; i < results.Count; i++)
            {
                Transform slotTransform = results[i].gameObject.transform.parent;
                Transform parentTransform = slotTransform.parent;
                if (parentTransform != root)
                    continue;
                for (int j = 0; j < parentTransform.childCount; j++)
                {
                    if (parentTransform.GetChild(j) == slotTransform)
                    {
                        slotIndex = j;
                        break;
                    }
                }
                for (int j = 0; j < slotTransform.childCount; j++)
                {
                    if (slotTransform.GetChild(j) == results[i].gameObject.transform)
                    {
                        contentIndex = j;
                        return true;
                    }
                }
            }

            return false;
        }
    }
}
