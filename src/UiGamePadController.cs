/*
 * Turns gamepad presses into a cursor on a grid of UI slots, and into callbacks. An instance keeps
 * the cursor row and column between calls and reports the index row-major, as row * columns +
 * column. Its three UiEvent overloads move that cursor with wrap-around in three ways: freely,
 * skipping listed indices, or refusing moves past a maximum index. The static helpers pass a
 * single direction or decision press per frame to callbacks. The input-reading methods do nothing
 * in mouse-and-keyboard mode, and VerticalScrollHandler maps the cursor row onto a scrollbar.
 */
namespace ZaldaLia
{
    public class UiGamePadController
    {
        private readonly int m_MaxRow;
        private readonly int m_MaxCol;

        /// <summary>
        /// The cursor starts at row 0, column 0 and persists between frames, so each press moves it
        /// relative to where it was.
        /// </summary>
        private int m_CurRow;
        private int m_CurCol;

        public delegate void Callback1();
        public delegate void Callback2(int index);

        // columnNum: entries in one column (the rows); rowNum: entries in one row (the columns).
        public UiGamePadController(int columnNum, int rowNum)
        {
            m_MaxRow = columnNum;
            m_MaxCol = rowNum;
        }

        /// <summary>
        /// Free movement with wrap-around, at most one direction per frame, checked in the order
        /// up, down, left, right. It returns true on every non-mouse frame, even without a press,
        /// and index is the cursor index either way. A decision in the same frame as a move passes
        /// the new index. For example, with 5 rows, up from row 0 goes to row 4, so in a 3-column
        /// grid column 1 becomes 4 * 3 + 1 = 13.
        /// </summary>
        public bool UiEvent(Callback2 callback, out int index, out bool decision)
        {
            index = 0;
            decision = false;

            if (InputManager.instance.m_CurInputMode == InputManager.InputMode.マウスとキーボード)
                return false;

            if (InputManager.instance.m_InputAction.UI.UP.WasPressedThisFrame())
            {
                if (m_CurRow == 0)
                    m_CurRow = m_MaxRow - 1;
                else
                    m_CurRow--;
            }
            else if (InputManager.instance.m_InputAction.UI.DOWN.WasPressedThisFrame())
            {
                if (m_CurRow == m_MaxRow - 1)
                    m_CurRow = 0;
                else
                    m_CurRow++;
            }
            else if (InputManager.instance.m_InputAction.UI.LEFT.WasPressedThisFrame())
            {
                if (m_CurCol == 0)
                    m_CurCol = m_MaxCol - 1;
                else
                    m_CurCol--;
            }
            else if (InputManager.instance.m_InputAction.UI.RIGHT.WasPressedThisFrame())
            {
                if (m_CurCol == m_MaxCol - 1)
                    m_CurCol = 0;
                else
                    m_CurCol++;
            }

            index = GetIndex();

            if (InputManager.instance.m_InputAction.UI.DECISION_GAMEPAD.WasPressedThisFrame())
            {
                callback(index);
                decision = true;
            }

            return true;
        }

        /// <summary>
        /// Row-major index. For example, row 2, column 1 with 5 columns is 11.
        /// </summary>
        public int GetIndex()
        {
            return m_CurRow * m_MaxCol + m_CurCol;
        }

        /// <summary>
        /// Moves one step, then keeps stepping in the same direction past any index listed in
        /// ngIndex. It returns true only when a direction was pressed, and index is then the
        /// landing index; otherwise index is 0. A decision passes the caller's curIndex, not the
        /// cursor index, and returns false. Example on a 5 by 3 grid at row 0, column 0 with
        /// ngIndex {3}: down reaches index 3, skips to row 2, and index is 6.
        /// </summary>
        public bool UiEvent(Callback2 callback, int[] ngIndex, out int index, int curIndex)
        {
            index = 0;

            if (InputManager.instance.m_CurInputMode == InputManager.InputMode.マウスとキーボード)
            {
                index = 0;
                return false;
            }

            if (InputManager.instance.m_InputAction.UI.UP.WasPressedThisFrame())
            {
                // The wrap is applied to this first step; GetIndex wraps each later step taken by
                // the skip callback.
                m_CurRow--;
                if (m_CurRow < 0)
                    m_CurRow = m_MaxRow - 1;
                index = GetIndex(ngIndex, () =>
                {
                    m_CurRow--;
                });
                return true;
            }

            if (InputManager.instance.m_InputAction.UI.DOWN.WasPressedThisFrame())
            {
                m_CurRow++;
                if (m_CurRow > m_MaxRow - 1)
                    m_CurRow = 0;
                index = GetIndex(ngIndex, () =>
                {
                    m_CurRow++;
                });
                return true;
            }

            if (InputManager.instance.m_InputAction.UI.LEFT.WasPressedThisFrame())
            {
                m_CurCol--;
                if (m_CurCol < 0)
                    m_CurCol = m_MaxCol - 1;
                index = GetIndex(ngIndex, () =>
                {
                    m_CurCol--;
                });
                return true;
            }

            if (InputManager.instance.m_InputAction.UI.RIGHT.WasPressedThisFrame())
            {
                m_CurCol++;
                if (m_CurCol > m_MaxCol - 1)
                    m_CurCol = 0;
                index = GetIndex(ngIndex, () =>
                {
                    m_CurCol++;
                });
                return true;
            }

            if (InputManager.instance.m_InputAction.UI.DECISION_GAMEPAD.WasPressedThisFrame())
            {
                callback.Invoke(curIndex);
                return false;
            }

            return false;
        }

        /// <summary>
        /// Refuses any move whose target index would exceed maxIndex, which is an inclusive limit.
        /// The cursor then stays put, but the method still returns true with the current index.
        /// Wrapped targets are checked the same way. Example on a 10 by 5 grid with maxIndex 12:
        /// right from index 12 would give 13 and is refused, and down from row 1, column 4 (index
        /// 9) would give 14 and is also refused.
        /// </summary>
        public bool UiEvent(Callback2 callback, int maxIndex, out int index, int curIndex)
        {
            index = 0;

            if (InputManager.instance.m_CurInputMode == InputManager.InputMode.マウスとキーボード)
                return false;

            if (InputManager.instance.m_InputAction.UI.UP.WasPressedThisFrame())
            {
                int tempRow = m_CurRow - 1;
                if (tempRow < 0)
                    tempRow = m_MaxRow - 1;
                if (CheckOverMaxIndex(maxIndex, tempRow, m_CurCol))
                    m_CurRow = tempRow;
                index = GetIndex();
                return true;
            }

            if (InputManager.instance.m_InputAction.UI.DOWN.WasPressedThisFrame())
            {
                int tempRow = m_CurRow + 1;
                if (tempRow > m_MaxRow - 1)
                    tempRow = 0;
                if (CheckOverMaxIndex(maxIndex, tempRow, m_CurCol))
                    m_CurRow = tempRow;
                index = GetIndex();
                return true;
            }

            if (InputManager.instance.m_InputAction.UI.LEFT.WasPressedThisFrame())
            {
                int tempCol = m_CurCol - 1;
                if (tempCol < 0)
                    tempCol = m_MaxCol - 1;
                if (CheckOverMaxIndex(maxIndex, m_CurRow, tempCol))
                    m_CurCol = tempCol;
                index = GetIndex();
                return true;
            }

            if (InputManager.instance.m_InputAction.UI.RIGHT.WasPressedThisFrame())
            {
                int tempCol = m_CurCol + 1;
                if (tempCol > m_MaxCol - 1)
                    tempCol = 0;
                if (CheckOverMaxIndex(maxIndex, m_CurRow, tempCol))
                    m_CurCol = tempCol;
                index = GetIndex();
                return true;
            }

            if (InputManager.instance.m_InputAction.UI.DECISION_GAMEPAD.WasPressedThisFrame())
            {
                callback.Invoke(curIndex);
                return false;
            }

            return false;
        }

        /// <summary>
        /// Returns true, meaning the move is allowed, when the candidate index is at most max. For
        /// example, with 5 columns, row 2, column 3 is 13 and is allowed only when max is 13 or
        /// more.
        /// </summary>
        private bool CheckOverMaxIndex(int max, int tempRow, int tempCol)
        {
            if (tempRow * m_MaxCol + tempCol > max)
                return false;

            return true;
        }

        /// <summary>
        /// Recomputes the index after each skip step. The loop keeps skipping while the index is any
        /// entry of ngIndex, taking at most ngIndex.Length steps.
        /// </summary>
        private int GetIndex(int[] ngIndex, Callback1 callback)
        {
            int value = m_CurRow * m_MaxCol + m_CurCol;

            for (int i = 0; i < ngIndex.Length; i++)
            {
                if (System.Array.IndexOf(ngIndex, value) >= 0)
                {
                    // This extra step may leave the row or column at -1 or at the grid size, and
                    // the modulo below brings it back. With 5 rows, -1 becomes (-1 + 5) % 5 = 4
                    // and 5 becomes 0.
                    callback();
                    // Each skip step wraps at the edges as the first step does.
                    m_CurRow = (m_CurRow + m_MaxRow) % m_MaxRow;
                    m_CurCol = (m_CurCol + m_MaxCol) % m_MaxCol;
                    value = m_CurRow * m_MaxCol + m_CurCol;
                }
                else
                    break;
            }

            return value;
        }

        /// <summary>
        /// Calls at most one callback per frame: the first press found in the order up, down, left,
        /// right, decision. No cursor state is involved.
        /// </summary>
        public static void UiEvent(Callback1 up, Callback1 down, Callback1 left, Callback1 right, Callback1 aButton)
        {
            if (InputManager.instance.m_CurInputMode == InputManager.InputMode.マウスとキーボード)
                return;

            if (InputManager.instance.m_InputAction.UI.UP.WasPressedThisFrame())
            {
                up();
                return;
            }

            if (InputManager.instance.m_InputAction.UI.DOWN.WasPressedThisFrame())
            {
                down();
                return;
            }

            if (InputManager.instance.m_InputAction.UI.LEFT.WasPressedThisFrame())
            {
                left();
                return;
            }

            if (InputManager.instance.m_InputAction.UI.RIGHT.WasPressedThisFrame())
            {
                right();
                return;
            }

            if (InputManager.instance.m_InputAction.UI.DECISION_GAMEPAD.WasPressedThisFrame())
            {
                aButton();
                return;
            }
        }

        /// <summary>
        /// Uses the same one-press dispatch but reads only left and right.
        /// </summary>
        public static void UiEventLeftAndRight(Callback1 left, Callback1 right)
        {
            if (InputManager.instance.m_CurInputMode == InputManager.InputMode.マウスとキーボード)
                return;

            if (InputManager.instance.m_InputAction.UI.LEFT.WasPressedThisFrame())
            {
                left();
                return;
            }

            if (InputManager.instance.m_InputAction.UI.RIGHT.WasPressedThisFrame())
            {
                right();
                return;
            }
        }

        public static void UiEventUpAndDown(Callback1 up, Callback1 down)
        {
            if (InputManager.instance.m_CurInputMode == InputManager.InputMode.マウスとキーボード)
                return;

            if (InputManager.instance.m_InputAction.UI.UP.WasPressedThisFrame())
            {
                up();
                return;
            }

            if (InputManager.instance.m_InputAction.UI.DOWN.WasPressedThisFrame())
            {
                down();
                return;
            }
        }

        /// <summary>
        /// decision is true only in a frame where aButton ran.
        /// </summary>
        public static void UiEventUpAndDownAndDecide(Callback1 up, Callback1 down, Callback1 aButton, out bool decision)
        {
            decision = false;

            if (InputManager.instance.m_CurInputMode == InputManager.InputMode.マウスとキーボード)
                return;

            if (InputManager.instance.m_InputAction.UI.UP.WasPressedThisFrame())
            {
                up();
                return;
            }

            if (InputManager.instance.m_InputAction.UI.DOWN.WasPressedThisFrame())
            {
                down();
                return;
            }

            if (InputManager.instance.m_InputAction.UI.DECISION_GAMEPAD.WasPressedThisFrame())
            {
                aButton();
                decision = true;
                return;
            }
        }

        /// <summary>
        /// Only in gamepad mode. Row 0 gives 1.0 and the last row gives 0.0; with 10 rows, row 3
        /// gives 1 - 3/9 ≈ 0.667. A single-row grid returns early because the divisor would be 0,
        /// and the float cast keeps the division from truncating.
        /// </summary>
        public void VerticalScrollHandler(UnityEngine.UI.Scrollbar scrollbar)
        {
            if (InputManager.instance.m_CurInputMode != InputManager.InputMode.ゲームパッド)
                return;

            if (m_MaxRow - 1 == 0)
                return;
            float num = 1.0f - m_CurRow / (float)(m_MaxRow - 1);  // 0.0 ~ 1.0
            scrollbar.value = num;
        }

        /// <summary>
        /// Same mapping, but divides by the caller's maxRow - 1 instead of m_MaxRow - 1. For
        /// example, maxRow 4 and row 1 give 1 - 1/3 ≈ 0.667.
        /// </summary>
        public void VerticalScrollHandler(UnityEngine.UI.Scrollbar scrollbar, int maxRow)
        {
            if (InputManager.instance.m_CurInputMode != InputManager.InputMode.ゲームパッド)
                return;

            if (maxRow - 1 == 0)
                return;
            float num = 1.0f - m_CurRow / (float)(maxRow - 1);  // 0.0 ~ 1.0
            scrollbar.value = num;
        }
    }
}
