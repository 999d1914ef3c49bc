/*
 * Plays the player's footsteps. A step counter builds up from movement speed and plays a step each
 * time it passes a threshold. The ground tag selects a clip array for each surface. Play picks a
 * random clip while excluding the one played last. ProgressStepCycle adds to the counter and
 * schedules the next step, landing schedules a step half a unit ahead, and Change swaps the clip
 * set when PlayerManager reports a different ground. Initialize must run first, to select concrete
 * and set the first threshold to 0.
 */
using UnityEngine;

namespace ZaldaLia
{
    // プレイヤーの足音を鳴らす
    [System.Serializable]
    public class PlayerFootStep
    {
        /////////////////////////
        // シリアライズ変数     //
        /////////////////////////

        [Header("足音(再生対象)")]
        [SerializeField] AudioClip[] m_Target = new AudioClip[2];

        /// <summary>
        /// m_Target refers to these arrays rather than copying them, so Play's swaps reorder the
        /// surface arrays themselves. Each array needs at least two clips.
        /// </summary>
        [Header("足音(コンクリート)")]
        [SerializeField] AudioClip[] m_Concrete = new AudioClip[2];

        [Header("足音(土)")]
        [SerializeField] AudioClip[] m_Sand = new AudioClip[2];

        [Header("足音(草)")]
        [SerializeField] AudioClip[] m_Grass = new AudioClip[2];

        [Header("足音(フローリング)")]
        [SerializeField] AudioClip[] m_Flooring = new AudioClip[2];

        [Header("足音(水)")]
        [SerializeField] AudioClip[] m_Water = new AudioClip[2];

        [Header("プレイヤーオブジェクト")]
        [SerializeField] Transform m_PlayerObj = default;
        [Header("オーディオソース")]
        [SerializeField] AudioSource m_AudioSource = default;
        [Header("キャラクターコントローラー")]
        [SerializeField] CharacterController m_CharacterController = default;

        /// <summary>
        /// Change compares against this object, so the clip set is swapped only when the ground
        /// object changes.
        /// </summary>
        [Header("前フレームで立っていた地面")]
        [SerializeField] GameObject m_PrevGround = default;

        /// <summary>
        /// Scales the speed term while running: speed 2 adds 1.4 instead of 2 per second.
        /// </summary>
        [Header("走行間隔(0～1※大きいほど早い)")]
        [SerializeField, Range(0f, 1f)] public float m_RunstepLenghten = 0.7f;

        [Header("ステップ間隔")]
        public float m_StepInterval = 5f;
        /// <summary>
        /// m_StepCycle is the running counter, and m_NextStep is the value it must exceed for the
        /// next footstep.
        /// </summary>
        public float m_StepCycle, m_NextStep;

        /////////////////////////
        // シリアライズ変数（ここまで）  //
        /////////////////////////


        // 初期化
        public void Initialize()
        {
            // 再生対象リストにコンクリートを格納
            m_Target = m_Concrete;

            // カウント初期化
            m_StepCycle = 0f;
            // 次の足音間隔
            m_NextStep = m_StepCycle / 2f;
        }

        // 足音再生処理
        public void Play()
        {
            // 接地確認
            if (!m_CharacterController.isGrounded)
            {
                // No step sounds while airborne, but the next step stays scheduled anyway.
                return;
            }

            // 再生するランダムに定める
            var index = Random.Range(1, m_Target.Length);

            // 再生
            m_AudioSource.clip = m_Target[index];
            // The index runs from 1 to Length-1, because the int Random.Range excludes its
            // maximum. With two clips, it is always 1.
            m_AudioSource.PlayOneShot(m_AudioSource.clip);

            // 前回再生した音を削除し、今回再生した音に差し替え
            m_Target[index] = m_Target[0];
            // Moves the clip just played into slot 0, which is never picked, so the same clip
            // never plays twice in a row. With two clips, they simply alternate.
            m_Target[0] = m_AudioSource.clip;
        }

        // 地面の状態によって再生する足音を切り替え
        public void Change()
        {
            // プレイヤーが現在立っている地面を取得
            var ground = PlayerManager.m_Ground;
            // 取得できなければ
            if (ground == null)
            {
                return;
            }
            // 現在の地面が直近に触れていた地面と同じなら
            if (ground == m_PrevGround)
            {
                return;
            }
            // 地面記録
            m_PrevGround = ground;

            // Cuts off any step still sounding from the previous surface.
            m_AudioSource.Stop();

            // コンクリートに触れていたら
            if (ground.CompareTag("Ground_Concrete"))
            {
                m_Target = m_Concrete;
            }
            // 土に触れていたら
            else if (ground.CompareTag("Ground_Sand"))
            {
                m_Target = m_Sand;
            }
            // 草に触れていたら
            else if (ground.CompareTag("Ground_Grass"))
            {
                m_Target = m_Grass;
            }
            // フローリングに触れていたら
            else if (ground.CompareTag("Ground_Flooring"))
            {
                m_Target = m_Flooring;
            }
            // 水に触れていたら
            else if (ground.CompareTag("Ground_Water"))
            {
                m_Target = m_Water;
            }
            // いくつかのフラグで当てはまらない場合はデフォルトの地面
            else
            {
                // Untagged or unknown ground falls back to concrete.
                m_Target = m_Concrete;
            }
        }

        // コンポーネントの更新に挟んで使う
        public void ProgressStepCycle()
        {
            // キャラクターが動いたら
            if (m_CharacterController.velocity.sqrMagnitude > 0)
            {
                if (PlayerMove.m_Input.x != 0 || PlayerMove.m_Input.y != 0)
                {
                    // 通常移動
                    if (PlayerMove.m_CurMode == PlayerMove.MoveMode.通常)
                    {
                        // With velocity 3, speed 2 and fixedDeltaTime 0.02, each call adds 0.1. An
                        // interval of 5 then gives a step every 50 calls.
                        m_StepCycle += (m_CharacterController.velocity.magnitude + PlayerMove.m_Speed) * Time.fixedDeltaTime;
                    }
                    // 走り
                    else if (PlayerMove.m_CurMode == PlayerMove.MoveMode.走る)
                    {
                        // While running, the speed term is scaled by m_RunstepLenghten, which
                        // lengthens the gap between steps.
                        m_StepCycle += (m_CharacterController.velocity.magnitude + PlayerMove.m_Speed * m_RunstepLenghten) * Time.fixedDeltaTime;
                    }
                    // 屈み
                    else
                    {
                        m_StepCycle += (m_CharacterController.velocity.magnitude + PlayerMove.m_Speed) * Time.fixedDeltaTime;
                    }                    
                }
            }

            // カウンタが次の足音設定を超えたら
            if (!(m_StepCycle > m_NextStep))
            {
                // The counter must pass the threshold strictly. With no movement, nothing plays.
                return;
            }
            // 次の足音を設定
            m_NextStep = m_StepCycle + m_StepInterval;
            // 再生
            Play();
        }

        // 着地時のみに使う
        public void ProgressStepCycleByLanding()
        {
            // After landing, the next step fires once the counter advances by 0.5.
            m_NextStep = m_StepCycle + 0.5f;
        }
    }
}
