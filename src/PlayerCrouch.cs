/*
 * Runs a six-state crouch and stand state machine for the player, advanced by each call to
 * CrouchOrStandUp. A crouch press while standing starts a one-second blend of the
 * CharacterController's center and height and the camera's local position toward crouched values.
 * A press while crouched first checks the space overhead, then blends back to the standing values.
 * Each transition snapshots the current values at its start and interpolates from there. It
 * notifies PlayerMove when crouching begins and when standing is complete. Initialize must supply
 * the controller, camera and PlayerMove before the first call.
 */
using UnityEngine;

namespace ZaldaLia
{
    // プレイヤーの屈む処理
    [System.Serializable]
    public class PlayerCrouch
    {
        // 状態
        enum State
        {
            屈み開始,
            屈み途中,
            屈み完了,
            立ち上がり開始,
            立ち上がり途中,
            立ち上がり完了,
        }
        /// <summary>
        /// Starts as fully standing. Presses during a transition are ignored, because only the two
        /// completed states react to input.
        /// </summary>
        State m_CurState = State.立ち上がり完了;

        CharacterController m_CharacterController;
        Transform m_CameraObj;
        PlayerMove m_Move;

        /// <summary>
        /// Seconds into the current transition, used directly as the Lerp factor. Lerp clamps the
        /// factor at 1, so each blend takes one second.
        /// </summary>
        float m_Time;

        // 屈む前の情報を記録
        Vector3 m_Center;
        /// <summary>
        /// Snapshot taken at the start of each transition, so a blend begins from whatever values
        /// are current.
        /// </summary>
        float m_Height;
        Vector3 m_CameraPos;

        // 屈む前の設定
        Vector3 m_CenterBeforeCrouch = new Vector3(0, 0, 0);
        /// <summary>
        /// The crouched targets, paired with the standing targets on either side.
        /// </summary>
        Vector3 m_CenterAfterCrouch = new Vector3(0, -0.4f, 0);
        float m_HeightBeforeCrouch = 1.8f;
        float m_HeightAfterCrouch = 1.0f;
        Vector3 m_CameraPosBeforeCrouch = new Vector3(0, 0.8f, 0);
        Vector3 m_CameraPosAfterCrouch = new Vector3(0, -0.4f, 0);

        // 初期化
        public void Initialize(CharacterController characterController, Transform cameraObj, PlayerMove move)
        {
            // Must run before CrouchOrStandUp, which dereferences both the controller and the
            // camera transform.
            m_CharacterController = characterController;
            m_CameraObj = cameraObj;
            m_Move = move;
        }

        // 屈む/立つ
        public void CrouchOrStandUp()
        {
            // 入力があれば
            if (InputManager.instance.m_InputAction.Game.Crouch.WasPressedThisFrame())
            {
                // 立っている状態なら
                if (m_CurState == State.立ち上がり完了)
                {
                    // 屈む処理開始
                    m_CurState = State.屈み開始;
                }
                // 屈んでいる状態なら
                else if (m_CurState == State.屈み完了)
                {
                    // 頭上確認
                    if (OverHeadCheck())
                    {
                        // 立ち上がり開始
                        m_CurState = State.立ち上がり開始;
                    }
                }
            }

            // 処理
            switch (m_CurState)
            {
                // Records the start values and tells PlayerMove that the player is crouching, then
                // blends from the next call on.
                case State.屈み開始:
                    //// 初期化
                    // カウンタ
                    m_Time = 0;

                    // 元の状態を記録
                    m_Center = m_CharacterController.center;
                    m_Height = m_CharacterController.height;
                    m_CameraPos = m_CameraObj.localPosition;

                    // 屈む
                    PlayerMove.Crouch();

                    m_CurState = State.屈み途中;
                    return;
                // At m_Time 0.5, the height is Lerp(1.8, 1.0, 0.5) = 1.4 and the camera y is
                // Lerp(0.8, -0.4, 0.5) = 0.2.
                case State.屈み途中:
                    // カウント
                    m_Time += Time.deltaTime;

                    // 遷移させる
                    m_CharacterController.center = Vector3.Lerp(m_Center, m_CenterAfterCrouch, m_Time);
                    m_CharacterController.height = Mathf.Lerp(m_Height, m_HeightAfterCrouch, m_Time);
                    m_CameraObj.localPosition = Vector3.Lerp(m_CameraPos, m_CameraPosAfterCrouch, m_Time);
                    // 時間が来たら
                    if (m_Time >= 1)
                    {
                        // カウンタリセット
                        m_Time = 0;

                        m_CurState = State.屈み完了;
                    }
                    return;
                // Reached only after OverHeadCheck found nothing within one unit above the player.
                case State.立ち上がり開始:
                    //// 初期化
                    // カウンタ
                    m_Time = 0;

                    // 元の状態を記録
                    m_Center = m_CharacterController.center;
                    m_Height = m_CharacterController.height;
                    m_CameraPos = m_CameraObj.localPosition;

                    m_CurState = State.立ち上がり途中;
                    return;
                // PlayerMove.StandUp runs only when the blend reaches 1, so movement stays in
                // crouch mode for the whole rise.
                case State.立ち上がり途中:
                    // カウント
                    m_Time += Time.deltaTime;

                    // 遷移させる
                    m_CharacterController.center = Vector3.Lerp(m_Center, m_CenterBeforeCrouch, m_Time);
                    m_CharacterController.height = Mathf.Lerp(m_Height, m_HeightBeforeCrouch, m_Time);
                    m_CameraObj.localPosition = Vector3.Lerp(m_CameraPos, m_CameraPosBeforeCrouch, m_Time);
                    // 時間が来たら
                    if (m_Time >= 1)
                    {
                        // カウンタリセット
                        m_Time = 0;

                        // 立ち上がる
                        PlayerMove.StandUp();

                        m_CurState = State.立ち上がり完了;
                    }
                    return;
            }
        }

        // 頭上確認
        bool OverHeadCheck()
        {
            // 何もなければ
            if(!Physics.SphereCast(m_CharacterController.transform.position, m_CharacterController.radius, m_CharacterController.transform.up, out RaycastHit hit, 1))
            {
                // A sphere with the controller's radius is cast up to 1 unit upward from the
                // controller's position. Any hit blocks standing up.
                return true;
            }
            return false;
        }
    }
}
