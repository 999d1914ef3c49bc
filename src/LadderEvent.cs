/*
 * Moves the player onto, along and off a ladder as a state machine that the caller advances by
 * calling Execute until it returns true. EventStart first blends the player over about one second
 * to the start point for the nearer floor. In 昇降中, each call moves the player vertically by key
 * input while PlaySE paces the step sound. Passing either event height hands off to UpEvent or
 * DownEvent, which blend the player onto the floor. Init must be called before each new use.
 */
using UnityEngine;
using System.Collections;

namespace ZaldaLia
{
    /// <summary>
    /// 梯子イベントクラス
    /// </summary>
    public class LadderEvent : Gimmick
    {
        //状態
        enum State
        {
            昇降開始,
            昇降中,
            梯子の上に昇る,
            梯子の下に降りる,
            /// <summary>
            /// Held while a coroutine owns the player transform, so repeated Execute calls do not
            /// start another coroutine.
            /// </summary>
            コルーチン実行中,
            イベント終了,
        }

        //現在の状態
        State m_CurState;

        [Header("梯子を降りる前の位置")]
        [SerializeField] Transform m_UpFloorPosition;

        [Header("梯子を降り始める位置")]
        [SerializeField] Transform m_StartPosition_Up;

        [Header("梯子を昇るイベント発生位置")]
        [SerializeField] Transform m_UpEventPos;

        [Header("梯子を降りるイベント発生位置")]
        [SerializeField] Transform m_DownEventPos;

        [Header("梯子を昇り始める位置")]
        [SerializeField] Transform m_StartPosition_Down;

        [Header("梯子を降りた後の位置")]
        [SerializeField] Transform m_DownPosition;

        //スピード
        const int m_Speed = 1;

        [Header("梯子昇降音")]
        [SerializeField] AudioClip m_AudioClip;

        //時間
        float m_TimeCounter = 0;
        /// <summary>
        /// Seconds between ladder step sounds while a direction key is held.
        /// </summary>
        const float m_Time = 0.5f;

        /// <summary>
        /// イベントの初期化
        /// </summary>
        public override void Init()
        {
            //初期状態は昇降開始
            m_CurState = State.昇降開始;
        }

        /// <summary>
        /// 梯子昇降イベント処理
        /// </summary>
        /// <returns>処理終了フラグ</returns>
        public override bool Execute()
        {
            //状態で処理を決める
            switch (m_CurState)
            {
                case State.昇降開始:

                    // StartCoroutine runs EventStart up to its first yield immediately, so
                    // m_CurState is already コルーチン実行中 when this returns and the next Execute only
                    // waits.
                    StartCoroutine(EventStart());
                    return false;

                case State.昇降中:

                    // Movement happens only inside Execute, so the climbing speed assumes the
                    // caller calls Execute once per frame.
                    Event();
                    return false;

                case State.梯子の上に昇る:

                    StartCoroutine(UpEvent());
                    return false;

                case State.梯子の下に降りる:

                    StartCoroutine(DownEvent());
                    return false;

                case State.コルーチン実行中:

                    return false;

                case State.イベント終了:

                    return true;
            }

            // Reached only for a value not listed in the enum.
            return false;
        }

        /// <summary>
        /// イベント開始時の座標合わせ
        /// </summary>
        IEnumerator EventStart()
        {
            //現在の状態更新
            m_CurState = State.コルーチン実行中;

            var pos = PlayerManager.instance.transform.position;
            var rot = PlayerManager.instance.transform.rotation;

            //上下どちらの床に近いかで開始位置を決める
            float upDistance = Vector3.SqrMagnitude(pos - m_UpFloorPosition.position);
            float downDistance = Vector3.SqrMagnitude(pos - m_DownPosition.position);
            // Squared distances skip the square root but keep the order. For example, being 1 m
            // from the upper floor (1) and 2 m from the lower floor (4) starts the player at the
            // top, and a tie picks m_StartPosition_Down.
            Transform startPosition = upDistance < downDistance ? m_StartPosition_Up : m_StartPosition_Down;

            var targetPos = startPosition.position;
            var targetRot = startPosition.rotation;

            // This local hides the field of the same name, so the blend timer leaves PlaySE's
            // step-sound timer alone.
            float m_TimeCounter = 0;

            //指定の時間が経過するまで繰り返し
            while (m_TimeCounter < 1)
            {
                m_TimeCounter += Time.deltaTime;

                // t is the elapsed seconds, so the blend lasts about one second; Lerp clamps t, so
                // a last frame that overshoots 1 still lands on the target.
                Vector3 x = Vector3.Lerp(pos, targetPos, m_TimeCounter);
                Quaternion y = Quaternion.Lerp(rot, targetRot, m_TimeCounter);
                PlayerManager.instance.transform.SetPositionAndRotation(x, y);

                yield return null;
            }

            // Snaps exactly to the start pose before handing control to 昇降中.
            PlayerManager.instance.transform.SetPositionAndRotation(targetPos, targetRot);
            m_CurState = State.昇降中;
        }

        /// <summary>
        /// 梯子昇降中のイベント
        /// </summary>
        void Event()
        {
            //上キー押してる？
            if (InputManager.instance.m_InputAction.Ladder.Up.IsPressed())
            {
                //キャラの位置をキー入力に合わせてスライド移動させる
                float y = PlayerManager.instance.transform.position.y + Time.deltaTime * m_Speed;
                // Only y changes, and x and z are kept. Up is tested before Down, so holding both
                // keys climbs. At m_Speed 1 and 0.02 s per frame, each frame moves 0.02 units.
                PlayerManager.instance.transform.position = new Vector3(PlayerManager.instance.transform.position.x, y, PlayerManager.instance.transform.position.z);

                //指定の位置まで移動したらイベント終了
                if (y >= m_UpEventPos.position.y)
                {
                    // The state changes on the frame y reaches the height, and the next Execute
                    // starts UpEvent.
                    m_CurState = State.梯子の上に昇る;
                }

                PlaySE();
            }
            else if (InputManager.instance.m_InputAction.Ladder.Down.IsPressed())
            {
                //キャラの位置をキー入力に合わせてスライド移動させる
                float y = PlayerManager.instance.transform.position.y - Time.deltaTime * m_Speed;
                PlayerManager.instance.transform.position = new Vector3(PlayerManager.instance.transform.position.x, y, PlayerManager.instance.transform.position.z);

                //指定の位置まで移動したらイベント終了
                if (y <= m_DownEventPos.position.y)
                {
                    m_CurState = State.梯子の下に降りる;
                }

                // When neither key is held, a release on this frame zeroes the step timer, so the
                // next press waits a full m_Time before its first sound.
                PlaySE();
            }
            else if (InputManager.instance.m_InputAction.Ladder.Up.WasReleasedThisFrame())
            {
                //音止める
                m_TimeCounter = 0;
            }
            else if (InputManager.instance.m_InputAction.Ladder.Down.WasReleasedThisFrame())
            {
                //音止める
                m_TimeCounter = 0;
            }
        }

        /// <summary>
        /// 梯子昇り切った時のイベント
        /// </summary>
        IEnumerator UpEvent()
        {
            //現在の状態更新
            m_CurState = State.コルーチン実行中;

            //スピード設定
            var pos = PlayerManager.instance.transform.position;
            var rot = PlayerManager.instance.transform.rotation;

            var targetPos = m_UpFloorPosition.position;
            var targetRot = m_UpFloorPosition.rotation;

            float m_TimeCounter = 0;

            //指定の時間が経過するまで繰り返し
            while (m_TimeCounter < 1)
            {
                m_TimeCounter += Time.deltaTime;

                // Vector3.Slerp interpolates direction and length about the world origin rather
                // than along a straight line, unlike the Lerp in EventStart.
                Vector3 x = Vector3.Slerp(pos, targetPos, m_TimeCounter);
                Quaternion y = Quaternion.Slerp(rot, targetRot, m_TimeCounter);
                PlayerManager.instance.transform.SetPositionAndRotation(x, y);

                yield return null;
            }

            PlayerManager.instance.transform.SetPositionAndRotation(targetPos, targetRot);
            PlayerManager.instance.SetPosAndRot(m_UpFloorPosition); //ヨーロットを0にするための措置
            m_CurState = State.イベント終了;
        }

        /// <summary>
        /// 梯子降りきった時のイベント
        /// </summary>
        IEnumerator DownEvent()
        {
            //現在の状態更新
            m_CurState = State.コルーチン実行中;

            //スピード設定
            var pos = PlayerManager.instance.transform.position;
            var rot = PlayerManager.instance.transform.rotation;

            var targetPos = m_DownPosition.position;
            var targetRot = m_DownPosition.rotation;

            float counter = 0;

            //指定の時間が経過するまで繰り返し
            while (counter < 1)
            {
                counter += Time.deltaTime;

                Vector3 x = Vector3.Slerp(pos, targetPos, counter);
                Quaternion y = Quaternion.Slerp(rot, targetRot, counter);
                PlayerManager.instance.transform.SetPositionAndRotation(x, y);

                yield return null;
            }

            PlayerManager.instance.transform.SetPositionAndRotation(targetPos, targetRot);
            // イベント終了 persists, so later Execute calls return true until Init resets the state.
            m_CurState = State.イベント終了;
        }

        void PlaySE()
        {
            //音再生
            m_TimeCounter += Time.deltaTime;
            // PlaySE is called every frame a key is held. At 60 frames per second the clip plays
            // about every 30 frames, and none plays before 0.5 s of holding.
            if (m_TimeCounter >= m_Time)
            {
                SoundManager.instance.PlaySE(m_AudioClip);
                m_TimeCounter = 0;
            }
        }
    }
}
