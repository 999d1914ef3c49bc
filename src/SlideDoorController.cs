/*
 * Slides a door between the position it has at Start and a point m_MaxDist away along a horizontal
 * line through its mesh collider's center, toggling on each Execute or ElevatorDoorHandler call.
 * Each move runs as a coroutine that sets m_State first, so a move already under way sees the
 * changed state and stops, and the new move continues from wherever the door is. Execute also
 * plays a material-matched sound, while ElevatorDoorHandler moves silently.
 */
using System.Collections;
using UnityEngine;

namespace ZaldaLia
{
    /// <summary>
    /// スライドするドアを制御するコントローラ
    /// </summary>
    public class SlideDoorController : FurnitureController
    {
        /// <summary>
        /// 状態
        /// </summary>
        private enum State
        {
            /// <summary>
            /// Execute treats 開く最中 like 開いている and 閉まる最中 like 閉まっている, so a call during motion
            /// reverses it.
            /// </summary>
            閉まっている, 開く最中, 開いている, 閉まる最中
        }

        /// <summary>
        /// 開閉方向
        /// </summary>
        private enum Direction
        {
            左に開く, 右に開く
        }

        /// <summary>
        /// 材質名
        /// </summary>
        private enum MaterialName
        {
            /// <summary>
            /// 未設定 matches no branch in PlayOpenSE or PlayCloseSE, so such a door moves without
            /// sound.
            /// </summary>
            未設定, 木製, 鉄製, プラスチック製
        }

        /// <summary>
        /// 開閉距離
        /// </summary>
        [Header("開閉距離")]
        [SerializeField] private float m_MaxDist = 1.1f;

        /// <summary>
        /// 閉じた位置
        /// </summary>
        [Header("閉じた位置")]
        private Vector3 m_ClosedPos;

        /// <summary>
        /// 開いた位置
        /// </summary>
        [Header("開いた位置")]
        private Vector3 m_OpenedPos;

        /// <summary>
        /// 状態
        /// </summary>
        [Header("状態")]
        private State m_State;

        /// <summary>
        /// 開く方向
        /// </summary>
        [Header("開く方向")]
        [SerializeField] private Direction m_Dir;

        /// <summary>
        /// 開く時や閉じる時の速さ
        /// </summary>
        private const float m_Speed = 1.5f;

        /// <summary>
        /// 材質名
        /// </summary>
        [Header("材質")]
        [SerializeField] private MaterialName m_MaterialName;

        /// <summary>
        /// コールバック用
        /// </summary>
        private delegate void Callback();

        /// <summary>
        /// 開始時の処理
        /// </summary>
        void Start()
        {
            // Both targets are fixed here from the starting transform, so the door is assumed to
            // start closed and this must run before any Execute call.
            GetPosition();

            m_State = State.閉まっている;
        }

        /// <summary>
        /// 位置を取得する
        /// </summary>
        void GetPosition()
        {
            m_ClosedPos = transform.position;

            // Needs a MeshCollider on this object, and its world-space bounds center gives the
            // door's middle.
            Vector3 doorCenter =
                GetComponent<MeshCollider>().bounds.center;

            // Dropping the center to the pivot's height keeps the slide direction horizontal.
            Vector3 doorSupport =
                new Vector3(doorCenter.x, transform.position.y, doorCenter.z);

            Vector3 dirToSupport =
                doorSupport - transform.position;

            // Ray normalizes its direction, so GetPoint puts the open position exactly m_MaxDist
            // world units from the pivot: 右に開く slides toward the collider center's side, 左に開く away
            // from it.
            if (m_Dir == Direction.左に開く)
            {
                m_OpenedPos =
                    new Ray(transform.position, -dirToSupport).GetPoint(m_MaxDist);
            }

            else
            {
                m_OpenedPos =
                    new Ray(transform.position, dirToSupport).GetPoint(m_MaxDist);
            }
        }

        /// <summary>
        /// 実行
        /// </summary>
        public override void Execute()
        {
            if (m_State == State.閉まっている)
            {
                StartCoroutine(Open(PlayOpenSE));
            }

            else if (m_State == State.開く最中)
            {
                // Reverses a door that is still opening, and the running Open coroutine stops at
                // its next state check.
                StartCoroutine(Close(PlayCloseSE));
            }

            else if (m_State == State.開いている)
            {
                StartCoroutine(Close(PlayCloseSE));
            }

            else
            {
                StartCoroutine(Open(PlayOpenSE));
            }
        }
        
        /// <summary>
        /// 実行する
        /// </summary>
        public void ElevatorDoorHandler()
        {
            // Same toggle as Execute but passes no callback, so no sound is played.
            if (m_State == State.閉まっている)
            {
                StartCoroutine(Open(null));
            }

            else if (m_State == State.開く最中)
            {
                StartCoroutine(Close(null));
            }

            else if (m_State == State.開いている)
            {
                StartCoroutine(Close(null));
            }

            else
            {
                StartCoroutine(Open(null));
            }
        }

        /// <summary>
        /// ドアを開ける
        /// </summary>
        private IEnumerator Open(Callback callback)
        {
            // Starting from the current position instead of m_ClosedPos lets a reversed move begin
            // where the interrupted one left off.
            Vector3 curPos =
                transform.position;

            float speed =
                SpeedCalc(curPos, m_OpenedPos);

            // Set before the first yield, so an Open or Close coroutine already running sees a
            // different state on its next check and ends.
            m_State = State.開く最中;

            if (callback != null)
            {
                callback();
            }

            float t = 0.0f;

            // With a full-length move the speed is m_Speed, so t grows by 1.5 per second and
            // reaches 1 in about 0.67 s.
            while (t < 1.0f)
            {
                t += Time.deltaTime * speed;

                transform.position =
                    Vector3.Lerp(curPos, m_OpenedPos, t);

                // Checked after moving, so an interrupted coroutine writes one last position
                // before it exits.
                if (m_State != State.開く最中)
                {
                    yield break;
                }

                yield return null;
            }

            transform.position = m_OpenedPos;

            // The final snap and state change happen only when the loop runs to completion.
            m_State = State.開いている;
        }

        /// <summary>
        /// ドアを閉める
        /// </summary>
        private IEnumerator Close(Callback callback)
        {
            Vector3 curPos =
                transform.position;

            // Mirrors Open with m_ClosedPos as the target and 閉まる最中 as the state that keeps the
            // loop running.
            float speed =
                SpeedCalc(curPos, m_ClosedPos);

            m_State = State.閉まる最中;

            if (callback != null)
            {
                callback();
            }

            float t = 0.0f;

            while (t < 1.0f)
            {
                t += Time.deltaTime * speed;

                transform.position =
                    Vector3.Lerp(curPos, m_ClosedPos, t);

                if (m_State != State.閉まる最中)
                {
                    yield break;
                }

                yield return null;
            }

            transform.position = m_ClosedPos;

            m_State = State.閉まっている;

            yield break;
        }

        /// <summary>
        /// 開く時の速さを求める
        /// </summary>
        private float SpeedCalc(Vector3 start, Vector3 end)
        {
            float curDist =
                Vector3.Distance(start, end);

            // Scales by full over remaining distance to keep a constant 1.5 × 1.1 = 1.65 units per
            // second: from halfway (0.55) the speed is 3.0, so t reaches 1 in about 0.33 s. A zero
            // distance makes the float division give infinity rather than throw.
            return m_Speed * m_MaxDist / curDist;
        }

        /// <summary>
        /// 材質に合わせたドアを開けるSEを再生する
        /// </summary>
        private void PlayOpenSE()
        {
            // Runs through the Open callback right after m_State becomes 開く最中, before the first
            // movement step.
            if (m_MaterialName == MaterialName.木製)
            {
                SoundManager.instance.PlaySE(SE.木製スライドドアを開く);
            }

            else if (m_MaterialName == MaterialName.鉄製)
            {
                SoundManager.instance.PlaySE(SE.鉄製スライドドアを開く);
            }

            else if (m_MaterialName == MaterialName.プラスチック製)
            {
                SoundManager.instance.PlaySE(SE.プラスチック製スライドドアを開く);
            }
        }

        /// <summary>
        /// 材質に合わせたドアを閉めるSEを再生する
        /// </summary>
        private void PlayCloseSE()
        {
            if (m_MaterialName == MaterialName.木製)
            {
                SoundManager.instance.PlaySE(SE.木製スライドドアを閉じる);
            }

            else if (m_MaterialName == MaterialName.鉄製)
            {
                SoundManager.instance.PlaySE(SE.鉄製スライドドアを閉じる);
            }

            else if (m_MaterialName == MaterialName.プラスチック製)
            {
                SoundManager.instance.PlaySE(SE.プラスチック製スライドドアを閉じる);
            }
        }
    }
}
