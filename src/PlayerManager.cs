/*
 * Drives a first-person player by holding its helper components and calling them in a fixed order
 * every frame. Awake starts a coroutine that waits until GManager.instance exists, equips the
 * starting weapon, and only then publishes this object as the static instance. Start stores
 * Camera.main in a static field and passes the camera, controller and move component to the
 * helpers that need them. Update handles looking, landing detection, the ground lookup and the
 * per-frame helpers, while FixedUpdate handles input, movement, the footstep cycle and head bob.
 * The teleport methods turn the CharacterController off while they write the transform.
 */
using System.Collections;
using UnityEngine;

namespace ZaldaLia
{
    public class PlayerManager : MonoBehaviour
    {
        /// <summary>
        /// Stays null until Init finishes, so other code that reads it early gets null.
        /// </summary>
        public static PlayerManager instance;

        // メインカメラ
        public static Camera m_Camera;

        [Header("キャラクターコントローラー")]
        [SerializeField] CharacterController m_CharacterController;

        [Header("視線制御")]
        public PlayerLook m_Look;

        [Header("移動")]
        public PlayerMove m_Move;

        /// <summary>
        /// Static, so every object that reads it sees the ground from the most recent Update.
        /// </summary>
        public static GameObject m_Ground;
        public static Vector3 m_GroundPos;

        [Header("足音制御")]
        public PlayerFootStep m_FootStep;

        [Header("ジャンプで頭を揺らすスクリプト")]
        [SerializeField] PlayerLanding m_Landing = new PlayerLanding();

        [Header("頭を揺らすスクリプト")]
        public PlayerHeadBob m_HeadBob = new PlayerHeadBob();

        [Header("視野制御")]
        [SerializeField] PlayerFovKick m_FovKick;

        [Header("干渉制御")]
        [SerializeField] PlayerInterference m_Interference;

        [Header("フラッシュライト制御")]
        [SerializeField] PlayerFlashLight m_FlashLight;

        [Header("屈みアクション制御")]
        [SerializeField] PlayerCrouch m_Crouch = new PlayerCrouch();

        [Header("武器制御")]
        [SerializeField] PlayerWeaponManager m_Weapon = new PlayerWeaponManager();

        /// <summary>
        /// Holds the grounded state from the last full Update. A quick turn skips the update of
        /// this field, so a landing during a quick turn is caught on the first frame after it.
        /// </summary>
        bool m_PreviouslyGrounded;

        public bool Guard { get; set; }

        private void Awake()
        {
            // Awake cannot wait for GManager, so the waiting is done in a coroutine.
            StartCoroutine(Init());
        }

        private IEnumerator Init()
        {
            // GManager初期化前なら処理を待機
            while (GManager.instance == null)
            {
                yield return null;
            }

            // 武器初期化
            m_Weapon.InitialEquip();

            instance = this;
        }

        private void Start()
        {
            // This must be set first, because the helpers below are given the camera or its
            // transform.
            m_Camera = Camera.main;

            m_Look.Initialize();

            m_FovKick.Initialize(m_Camera, m_CharacterController, m_Move);

            m_Crouch.Initialize(m_CharacterController, m_Camera.transform, m_Move);

            m_FootStep.Initialize();

            m_HeadBob.Initialize(m_CharacterController, m_Camera.transform, m_Landing, m_FootStep);

            m_Interference.Initialize(m_Camera.transform);

            m_FlashLight.Init();

            PlayerMove.Init();
        }

        private void Update()
        {
            m_Look.QuickTurn();

            // 後ろ振り向き時は以降の処理を行わない
            if (m_Look.OnQuickTurn)
            {
                // Skips rotation, landing, the ground check and every helper below for this frame.
                // FixedUpdate still moves the player.
                return;
            }

            m_Look.LookRotation();

            // 前回は地面についておらず、現在キャラクターコントローラが地面についている
            if (!m_PreviouslyGrounded && m_CharacterController.isGrounded)
            {
                // 着地時の揺れを再生する処理に行く
                StartCoroutine(m_Landing.Landing());

                // 着地サウンド再生
                m_Landing.PlayLandingSound();

                // 着地時歩数を進める処理に行く
                m_FootStep.ProgressStepCycleByLanding();

                // 移動ベクトルのy座標を初期化
                PlayerMove.SetMoveDirY_Zero();
            }

            // 現在の接地状態を保存
            m_PreviouslyGrounded = m_CharacterController.isGrounded;

            PlayerGroundCheck.GetGround(transform, out m_Ground, out m_GroundPos);

            m_FootStep.Change();

            PlayerMove.ChangeMode();
            m_Crouch.CrouchOrStandUp();
            m_FovKick.FovKick();
            m_FovKick.StateChange();
            m_Interference.Interference();
            m_Weapon.Action();
            m_FlashLight.Switch();
        }

        private void FixedUpdate()
        {
            // Input is read before Move, so movement uses this physics step's input.
            PlayerMove.Input();
            m_Move.Move();
            m_FootStep.ProgressStepCycle();
            m_HeadBob.UpdateCameraPosition();
        }

        #region 設定位置の座標と向きに移動

        public IEnumerator SetInitPos(Transform initPos)
        {
            // 初期位置に移動する前にキャラクターコントローラを無効化
            m_CharacterController.enabled = false;

            // Sets the pose again each frame until position and rotation match the target under
            // Unity's approximate equality. The controller stays off until then.
            while (transform.position != initPos.position || transform.rotation != initPos.rotation)
            {
                // 指定座標と指定向きに移動
                transform.SetPositionAndRotation(initPos.position, initPos.rotation);

                // 視界に反映
                m_Look.Initialize();

                yield return null;
            }

            // 移動成功でキャラクターコントローラ有効化
            m_CharacterController.enabled = true;
        }
        #endregion

        /// <summary>
        /// 指定座標と指定向きに移動
        /// </summary>
        public void SetPosAndRot(Transform t)
        {
            // Turning the controller off keeps it from undoing the position write. Setting only
            // forward builds the rotation with world up, so any roll in t is dropped.
            m_CharacterController.enabled = false;
            transform.position = t.position;
            transform.forward = t.forward;
            m_Look.ForceUpdate(t);
            m_CharacterController.enabled = true;
        }

        /// <summary>
        /// 指定座標に強制移動
        /// </summary>
        public void ForceMove(Vector3 pos)
        {
            // Rotation and look state are left as they are. Only the position changes.
            m_CharacterController.enabled = false;
            transform.position = pos;
            m_CharacterController.enabled = true;
        }

        /// <summary>
        /// キャラクターコントローラの有効化切替
        /// </summary>
        public void CharacterControllerSwitch(bool b)
        {
            // Nothing turns the controller back on here, so the caller must restore it.
            m_CharacterController.enabled = b;
        }
    }
}
