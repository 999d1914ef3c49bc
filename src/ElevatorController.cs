/*
 * Drives a two-stop elevator. Data entries 0 and 1 hold the stop positions and their doors, and
 * whichever stop is nearer the car is treated as the current one. An outside button only operates
 * the doors at the current stop. An inside button runs Move, which operates the current doors,
 * waits until the inside doors there are all closed, lerps the car and the parented player to the
 * other stop, then operates the doors there. m_Moving blocks new presses during the trip, and the
 * mode manager is switched to the elevator mode and back around it.
 */
using System.Collections;
using UnityEngine;

namespace ZaldaLia
{
    /// <summary>
    /// エレベーターの制御を行うクラス
    /// </summary>
    public class ElevatorController : FurnitureController
    {
        #region Head - Data

        /// <summary>
        /// データクラス
        /// </summary>
        [System.Serializable]
        private class Data
        {
            [Header("対応する位置座標オブジェクト")]
            public Transform m_Pos;

            [Header("外部ドア配列")]
            public ElevatorDoorController[] m_OutsideDoors;

            [Header("内部ドア配列")]
            public ElevatorDoorController[] m_InsideDoors;
        }

        [Header("データ配列")]
        [SerializeField] private Data[] m_DataArray;

        #endregion

        #region Flag - 可動中か

        /// <summary>
        /// True from the start of Move until arrival. Execute ignores every press while it is set.
        /// </summary>
        private bool m_Moving;

        #endregion

        #region Head - 移動させるゲームオブジェクト

        [Header("エレベーターのカゴ")]
        [SerializeField] private Transform m_ElevatorCar;

        #endregion

        #region Head - ボタン

        /// <summary>
        /// どちらのボタンか
        /// </summary>
        private enum Button
        {
            外部ボタン,
            内部ボタン,
        }

        [Header("ボタン")]
        [SerializeField] private Button m_Button;

        #endregion

        #region Head - フラグ

        [Header("フラグ")]
        public Flag m_Flag;

        #endregion

        /// <summary>
        /// 家具を操作する
        /// </summary>
        public override void Execute()
        {
            // なし means no requirement. Otherwise the button does nothing until the flag is set.
            if (m_Flag != Flag.なし)
            {
                if (!BitCalculator.FlagCheck(m_Flag))
                {
                    return;
                }
            }

            if (m_Moving) return;

            // The sound plays for both button kinds, before branching.
            SoundManager.instance.PlaySE(SE.エレベーター開閉);

            // 内部からの操作の場合
            if (m_Button != Button.外部ボタン)
            {
                StartCoroutine(Move());
            }

            // 外部からの操作の場合
            else
            {
                // Only the current stop is needed here, so the target index is discarded.
                GetIndex(out int startIndex, out int _);

                DoorsHandler(index: startIndex);
            }
        }

        /// <summary>
        /// エレベーターを操作する
        /// </summary>
        private IEnumerator Move()
        {
            m_Moving = true;

            // Both indices are fixed from the car's position before it moves.
            GetIndex(out int startIndex, out int targetIndex);

            DoorsHandler(index: startIndex);

            ModeManager.SetMode(ModeManager.Mode.エレベーター移動);

            // The car stays put until every inside door at the start stop reports closed.
            yield return WaitForClose(index: startIndex);

            yield return CarHandler(targetIndex);

            DoorsHandler(index: targetIndex);

            // Restores the guide marks that CarHandler disabled at the start of the ride.
            GuideMarkDisplayManager.instance.Enabled();

            ModeManager.SetMode(ModeManager.Mode.ゲーム);

            m_Moving = false;

            // This also ends the CameraHandler loop started in CarHandler, whose loop has no exit
            // of its own.
            StopAllCoroutines();
        }

        /// <summary>
        /// 起動開始の位置と移動先の位置を取得する
        /// </summary>
        /// <param name="startIndex">起動開始の位置</param>
        /// <param name="targetIndex">移動先の位置</param>
        private void GetIndex(out int startIndex, out int targetIndex)
        {
            // Squared distances are enough because only the comparison matters. On a tie the car
            // is taken to be at stop 1, heading to 0.
            float toZero = Vector3.SqrMagnitude(m_DataArray[0].m_Pos.position - m_ElevatorCar.position);
            float toOne = Vector3.SqrMagnitude(m_DataArray[1].m_Pos.position - m_ElevatorCar.position);

            if (toZero >= toOne)
            {
                startIndex = 1;
                targetIndex = 0;
            }
            else
            {
                startIndex = 0;
                targetIndex = 1;
            }
        }

        /// <summary>
        /// 内部ドアが閉まるまで待機する
        /// </summary>
        private IEnumerator WaitForClose(int index)
        {
            // Each frame the inside doors are scanned: an open door breaks the scan and waits a
            // frame, while reaching the last index with that door closed ends the wait. An empty
            // array never reaches the exit check.
            while (true)
            {
                for (int i = 0; i < m_DataArray[index].m_InsideDoors.Length; i++)
                {
                    if (m_DataArray[index].m_InsideDoors[i].m_Opened)
                    {
                        break;
                    }

                    if (i == m_DataArray[index].m_InsideDoors.Length - 1)
                    {
                        if (!m_DataArray[index].m_InsideDoors[i].m_Opened)
                        {
                            yield break;
                        }
                    }
                }

                yield return null;
            }
        }

        /// <summary>
        /// エレベーターのカゴの移動を担う
        /// </summary>
        private IEnumerator CarHandler(int targetIndex)
        {
            // t advances 0.01 per fixed update, so the ride takes about 100 physics steps; at
            // Unity's default 0.02 s step that is about 2 s.
            float t = 0f;

            Vector3 origin = m_ElevatorCar.position;
            Vector3 target = m_DataArray[targetIndex].m_Pos.position;

            // Parenting makes the player ride along with the car. Its local Y is stored before the
            // loop and passed to each step's Move call.
            PlayerManager.instance.transform.SetParent(m_ElevatorCar);
            float playerHeight = PlayerManager.instance.transform.localPosition.y;

            // Runs look rotation every frame during the ride. It is stopped by StopAllCoroutines
            // in Move.
            StartCoroutine(CameraHandler());

            // Guide marks stay hidden until Move re-enables them after arrival.
            GuideMarkDisplayManager.instance.Disabled();

            while (t < 1f)
            {
                t += 0.01f;

                m_ElevatorCar.position = Vector3.Lerp(origin, target, t);

                // Player input, movement, footsteps and head bob are stepped here by hand, once
                // per fixed update, in time with the car.
                PlayerMove.Input();
                PlayerManager.instance.m_Move.Move(playerHeight);
                PlayerManager.instance.m_FootStep.ProgressStepCycle();
                PlayerManager.instance.m_HeadBob.UpdateCameraPosition();

                yield return new WaitForFixedUpdate();
            }

            // Sets the exact target position, then unparents the player so it stays where the car
            // stopped.
            m_ElevatorCar.position = target;

            PlayerManager.instance.transform.parent = null;
        }

        /// <summary>
        /// カメラの移動を担う
        /// </summary>
        private IEnumerator CameraHandler()
        {
            while (true)
            {
                PlayerManager.instance.m_Look.LookRotation();

                yield return null;
            }
        }

        /// <summary>
        /// 内部ドア/外部ドアの制御を行う
        /// </summary>
        private void DoorsHandler(int index)
        {
            // The loop length comes from the outside array and the same index is used on the
            // inside array. Handler is called on each outside and inside door pair at this stop.
            for (int i = 0; i < m_DataArray[index].m_OutsideDoors.Length; i++)
            {
                m_DataArray[index].m_OutsideDoors[i].Handler();
                m_DataArray[index].m_InsideDoors[i].Handler();
            }
        }
    }
}
