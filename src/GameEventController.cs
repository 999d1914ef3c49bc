/*
 * Runs a list of step objects, set up in the inspector, one after another as a coroutine, provided
 * the flag checks pass, and lets the player pause or skip the whole sequence. Execute walks the
 * list and waits for each step's own coroutine to finish before starting the next. Meanwhile a
 * separate polling coroutine reads pause and skip input every frame and forwards it to every step.
 * Pausing only holds the walk between steps, so a step that must freeze mid-run does so in its own
 * Pause and Restart overrides. Skipping stops this component's coroutines and calls Skip on every
 * step, so each Skip override must leave its end state in place whether or not that step had
 * already run.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.AI;
using UnityEngine.UI;
using UnityEngine.Video;


namespace ZaldaLia
{
    /// <summary>
    /// 直列イベント制御クラス
    /// 複数のイベントをまとめて順番に実行・制御する
    /// </summary>
    public class GameEventController : MonoBehaviour
    {
        /// <summary>
        /// イベントクラス（イベントとして必要な処理はこのクラスを継承して実装する）
        /// </summary>
        [Serializable]
        public class GameEvent
        {
            /// <summary>
            /// 初期化（最初に実行される）
            /// </summary>
            public virtual void Initialize() { }

            /// <summary>
            /// 実行
            /// </summary>
            public virtual IEnumerator Execute() { yield return null; }

            /// <summary>
            /// ポーズ時の処理
            /// </summary>
            public virtual void Pause() { }

            /// <summary>
            /// ポーズ解除時の処理
            /// </summary>
            public virtual void Restart() { }

            /// <summary>
            /// スキップ時の処理
            /// </summary>
            public virtual void Skip() { }
        }


        // *************************************************************************


        [Header("ゲームイベントリスト")]
        [SerializeReference]
        public List<GameEvent> m_GameEventList = new List<GameEvent>();

        /// <summary>
        /// Every flag listed here must be set for Execute to run; an empty array imposes no
        /// requirement.
        /// </summary>
        [Header("開始フラグ配列")]
        public Flag[] m_RequiredFlags;

        /// <summary>
        /// Execute does not run if any flag listed here is set; an empty array blocks nothing.
        /// </summary>
        [Header("終了フラグ配列")]
        public Flag[] m_RejectedFlags;

        /// <summary>
        /// When false, Skip ignores the skip input, but ForceSkip still works.
        /// </summary>
        [Header("スキップ可能か?")]
        public bool m_Skippable;

        /// <summary>
        /// Shared between Execute, which waits on it between steps, and Pause, which toggles it; it
        /// is cleared at the start and end of a run and by ForceSkip.
        /// </summary>
        [HideInInspector] public bool m_Pause;


        // *************************************************************************


        void Start()
        {
            // イベント初期化
            for (int i = 0; i < m_GameEventList.Count; i++)
            {
                // Runs once per step when the component starts. Steps that read language-specific
                // text, pick a random password or build subtitles do so here, and their Execute
                // relies on that result.
                m_GameEventList[i].Initialize();
            }
        }


        // *************************************************************************


        /// <summary>
        /// イベントリスト実行
        /// </summary>
        public virtual IEnumerator Execute()
        {
            // Example: with required {A} and rejected {B}, the run goes ahead while A is set and B
            // is clear; once B is set, the next call ends here without touching guide marks or
            // pause state.
            if (!CheckFlags()) yield break;

            // Guide marks stay off for the whole run and are turned back on either at the end of
            // the list or by Skip and ForceSkip.
            GuideMarkDisplayManager.instance.Disabled();

            // Cleared before the poll starts, so each run begins unpaused.
            m_Pause = false;

            // The enumerator is kept so that StopCoroutine can stop exactly this polling loop when
            // the list is done, leaving other coroutines on this component alone.
            IEnumerator ie = PauseSkipCoroutine();

            StartCoroutine(ie);

            int i = 0;
            // The count is read on each pass, so the loop follows the list as it stands at that
            // moment.
            while (i < m_GameEventList.Count)
            {
                // The pause flag is checked only here, between steps; a step that is already
                // running keeps going unless its own Pause override holds it.
                if (!m_Pause)
                {
                    // Yielding the step's enumerator makes Unity run it as a nested coroutine and
                    // resume here only after it finishes, so steps never overlap.
                    yield return m_GameEventList[i].Execute();
                    i++;
                    // Adds a frame between steps, so even a step that finishes at once is followed
                    // by at least one frame before the next step starts.
                    yield return null;
                }
                else
                {
                    // While paused, the index does not move and the loop waits one frame at a time
                    // until Pause clears the flag.
                    yield return null;
                }
            }

            // This cleanup runs only when the list finishes normally; a skip stops this coroutine
            // first, which is why Skip and ForceSkip repeat the same calls themselves.
            OperationGuideManager.instance.Erase();

            GuideMarkDisplayManager.instance.Enabled();

            // Stopping the poll here means that pause and skip input have no effect once the list
            // has finished.
            StopCoroutine(ie);

            // A pause pressed during the last step's closing frame can leave the flag set, so it
            // is cleared here.
            m_Pause = false;
        }


        /// <summary>
        /// 開始・終了フラグの確認
        /// </summary>
        public bool CheckFlags()
        {
            // Every required flag must be set; the first one that is clear fails the check.
            for (int i = 0; i < m_RequiredFlags.Length; i++)
            {
                if (!BitCalculator.FlagCheck(m_RequiredFlags[i])) return false;
            }

            for (int i = 0; i < m_RejectedFlags.Length; i++)
            {
                // Any rejected flag that is set fails the check, even when all required flags are
                // set.
                if (BitCalculator.FlagCheck(m_RejectedFlags[i])) return false;
            }

            return true;
        }


        /// <summary>
        /// 最初に一回だけ実行されるポーズ＆スキップコルーチン用ジェネレーター
        /// </summary>
        public IEnumerator PauseSkipCoroutine()
        {
            while (!MovieManager.instance.CheckPlaying()) yield return null;

            // Reached only after MovieManager first reports that it is playing, so pause and skip
            // input are ignored until then; from that point on, both are polled every frame until
            // the coroutine is stopped.
            while (true)
            {
                // Pause is polled before Skip, so if one frame sees both presses while unpaused,
                // the pause takes effect and Skip then returns without acting.
                Pause();
                Skip();
                yield return null;
            }
        }


        /// <summary>
        /// ポーズ
        /// </summary>
        public void Pause()
        {
            // The same button toggles. One press pauses and calls Pause on every step, and the
            // next press resumes and calls Restart on every step, including steps that are not
            // running.
            if (InputManager.instance.m_InputAction.Event.Pause.WasPressedThisFrame())
            {
                if (!m_Pause)
                {
                    m_Pause = true;
                    for (int i = 0; i < m_GameEventList.Count; i++)
                    {
                        m_GameEventList[i].Pause();
                    }
                }
                else
                {
                    m_Pause = false;
                    for (int i = 0; i < m_GameEventList.Count; i++)
                    {
                        m_GameEventList[i].Restart();
                    }
                }
            }
        }


        /// <summary>
        /// スキップ
        /// </summary>
        public void Skip()
        {
            if (!m_Skippable) return;

            // Skip is refused while paused, so the player must resume first.
            if (InputManager.instance.m_InputAction.Event.Skip.WasPressedThisFrame())
            {
                if (m_Pause) return;
                // Stops every coroutine started on this component: the polling loop, and, when it
                // was started here, Execute together with the step it is waiting on. Coroutines
                // that steps started on other objects keep running.
                StopAllCoroutines();
                // Reaches every step, whether it already ran, is running or was never reached, so
                // each override sets its end state rather than undoing anything.
                for (int i = 0; i < m_GameEventList.Count; i++)
                {
                    m_GameEventList[i].Skip();
                }
                // Repeats the end-of-list cleanup that the stopped Execute can no longer perform,
                // and also clears any game message.
                OperationGuideManager.instance.Erase();
                GuideMarkDisplayManager.instance.Enabled();
                GameMessageManager.instance.Erase();
            }
        }


        /// <summary>
        /// Works like Skip but ignores m_Skippable and the pause state. It clears the pause flag
        /// itself because it can be called while paused, for example by ForceSkipEvent from another
        /// controller.
        /// </summary>
        public void ForceSkip()
        {
            StopAllCoroutines();
            for (int i = 0; i < m_GameEventList.Count; i++)
            {
                m_GameEventList[i].Skip();
            }
            OperationGuideManager.instance.Erase();
            GuideMarkDisplayManager.instance.Enabled();
            GameMessageManager.instance.Erase();
            m_Pause = false;
        }


        // *************************************************************************


        /// <summary>
        /// モードを変更するイベント
        /// </summary>
        public class ModeChangeEvent : GameEvent
        {
            /// <summary>
            /// The mode is applied by both Execute and Skip, so a skipped sequence still ends in
            /// this mode.
            /// </summary>
            [Header("モード")]
            public ModeManager.Mode m_Mode;

            public override IEnumerator Execute()
            {
                ModeManager.SetMode(m_Mode);
                yield return null;
            }

            public override void Skip()
            {
                ModeManager.SetMode(m_Mode);
            }
        }


        /// <summary>
        /// 待機イベント
        /// </summary>
        public class WaitEvent : GameEvent
        {
            /// <summary>
            /// Whole seconds of real time, so the wait is not slowed or stopped by Time.timeScale;
            /// for example, 3 waits three real seconds even at a time scale of zero.
            /// </summary>
            [Header("待機時間")]
            public int m_WaitTime;

            public override IEnumerator Execute()
            {
                yield return new WaitForSecondsRealtime((float)m_WaitTime);
            }
        }


        /// <summary>
        /// カメラの切替イベント
        /// </summary>
        public class CameraSwitchEvent : GameEvent
        {
            /// <summary>
            /// Skip deactivates this camera and activates the other even if the step never ran.
            /// </summary>
            [Header("切替前のカメラ")]
            public GameObject m_Cam1;

            [Header("切替後のカメラ")]
            public GameObject m_Cam2;

            public override IEnumerator Execute()
            {
                // Any held weapon is released before the view changes.
                PlayerWeaponManager.instance.ForcedReleaseHold();
                m_Cam1.SetActive(false);
                m_Cam2.SetActive(true);
                yield return null;
            }

            public override void Skip()
            {
                // The activeSelf checks leave a camera that is already in the right state
                // untouched.
                if (m_Cam1.activeSelf) m_Cam1.SetActive(false);
                if (!m_Cam2.activeSelf) m_Cam2.SetActive(true);
            }
        }


        /// <summary>
        /// カメラの注目イベント
        /// </summary>
        public class CameraFocusEvent : GameEvent
        {
            [Header("カメラ")]
            public GameObject m_Cam;

            [Header("ターゲット")]
            public GameObject m_TargetObj;

            public override IEnumerator Execute()
            {
                // Points the camera at the target, then parents it to the target so it follows the
                // target's movement while the parent link lasts.
                var dir = m_TargetObj.transform.position - m_Cam.transform.position;

                m_Cam.transform.forward = dir.normalized;

                m_Cam.transform.parent = m_TargetObj.transform;
                yield return null;
            }

            public override void Skip()
            {
                // Skip only removes the parent link; the camera keeps the world position and
                // facing it has at that moment.
                m_Cam.transform.parent = null;
            }
        }


        /// <summary>
        /// カメラの移動イベント
        /// </summary>
        public class CameraMoveEvent : GameEvent
        {
            [Header("カメラ")]
            public Transform m_Cam;

            [Header("移動先")]
            public Transform m_TargetPos;

            /// <summary>
            /// When false, the camera jumps to the target in one frame; when true, it moves there
            /// over about one second of real time.
            /// </summary>
            [Header("線形補間で移動するか?")]
            public bool m_UseLerp;

            public override IEnumerator Execute()
            {
                if (!m_UseLerp)
                {
                    m_Cam.SetPositionAndRotation(m_TargetPos.position, m_TargetPos.rotation);
                }
                else
                {
                    // The start and end poses are captured once, so moving the target during the
                    // move does not change the path.
                    var originPos = m_Cam.position;
                    var targetPos = m_TargetPos.position;
                    var originRot = m_Cam.rotation;
                    var targetRot = m_TargetPos.rotation;
                    float t = 0;

                    while (t < 1)
                    {
                        // t grows by unscaled frame time, so the move lasts about one second
                        // regardless of Time.timeScale; at 60 frames per second that is about 60
                        // frames.
                        t += Time.unscaledDeltaTime;
                        // Unity's Lerp clamps t to the range 0 to 1, so the overshoot past 1 on
                        // the last frame does not carry the camera beyond the target.
                        var pos = Vector3.Lerp(originPos, targetPos, t);
                        var rot = Quaternion.Lerp(originRot, targetRot, t);
                        m_Cam.SetPositionAndRotation(pos, rot);
                        yield return null;
                    }

                    // Snaps to the exact end pose after the loop.
                    m_Cam.SetPositionAndRotation(targetPos, targetRot);
                }
                yield return null;
            }

            public override void Skip()
            {
                // Skip puts the camera at the target pose whether or not it has already moved.
                m_Cam.SetPositionAndRotation(m_TargetPos.position, m_TargetPos.rotation);
            }
        }


        /// <summary>
        /// キャラクターの移動イベント
        /// </summary>
        public class CharacterMoveEvent : GameEvent
        {
            public enum MoveType
            {
                通常,
                ワープ,
            }

            [Header("ナビメッシュエージェント")]
            public NavMeshAgent m_Agent;

            [Header("移動先")]
            public Transform m_TargetPos;

            /// <summary>
            /// 通常 walks the agent along its navigation path; ワープ teleports it.
            /// </summary>
            [Header("移動方法")]
            public MoveType m_MoveType;

            /// <summary>
            /// Used only with 通常; without it, the step ends right after the destination is set,
            /// while the agent is still walking.
            /// </summary>
            [Header("到達まで待つか?")]
            public bool m_WaitForReach;

            public override IEnumerator Execute()
            {
                if (m_MoveType == MoveType.通常)
                {
                    m_Agent.SetDestination(m_TargetPos.transform.position);

                    if (m_WaitForReach)
                    {
                        while (true)
                        {
                            var dist = m_TargetPos.position - m_Agent.transform.position;
                            // Arrival means being within one unit, since the squared distance is
                            // compared with 1; an offset of (0.6, 0, 0.6) gives 0.72 and counts as
                            // arrived. The vertical axis is included in the check.
                            if (Vector3.SqrMagnitude(dist) < 1) break;
                            yield return null;
                        }
                    }
                }
                else
                {
                    m_Agent.Warp(m_TargetPos.position);
                }

                // The facing is copied from the target's forward direction; when the step does not
                // wait, this turns the agent while it is still walking.
                m_Agent.transform.forward = m_TargetPos.forward;

                yield return null;
            }

            public override void Skip()
            {
                // Skip always warps the agent to the target, even for 通常 moves.
                m_Agent.Warp(m_TargetPos.position);
            }
        }


        /// <summary>
        /// アニメーション再生イベント
        /// </summary>
        public class AnimationEvent_Play : GameEvent
        {
            [Header("アニメーター")]
            public Animator m_Animator;

            [Header("アニメーション名")]
            public string m_AnimName;

            [Header("アニメーション終了まで待機するか?")]
            public bool m_WaitForAnimEnd;

            public override IEnumerator Execute()
            {
                // The hash is compared with the short name hash of layer 0's current state, so the
                // name must be the state name without its layer prefix.
                var hash = Animator.StringToHash(m_AnimName);

                m_Animator.Play(hash);

                // Play takes effect on a later frame, so this loop waits until layer 0 actually
                // reports the requested state.
                while (true)
                {
                    var state = m_Animator.GetCurrentAnimatorStateInfo(0);
                    if (state.shortNameHash == hash) break;
                    yield return null;
                }

                if (m_WaitForAnimEnd)
                {
                    while (true)
                    {
                        var state = m_Animator.GetCurrentAnimatorStateInfo(0);
                        // normalizedTime reaches 1 at the end of the first pass through the state;
                        // for a looping clip it keeps rising, so the wait ends after the first
                        // loop.
                        if (state.shortNameHash == hash && state.normalizedTime >= 1) break;
                        yield return null;
                    }
                }

                yield return null;
            }

            public override void Skip()
            {
                // Skip plays the state by name from its start rather than jumping to its end.
                m_Animator.Play(m_AnimName);
            }
        }


        /// <summary>
        /// アニメーションパラメータ設定イベント
        /// </summary>
        public class AnimationEvent_SetBool : GameEvent
        {
            [Header("アニメーター")]
            public Animator m_Animator;

            [Header("アニメーション名")]
            public string m_AnimName;

            [Header("パラメーター名")]
            public string m_ParameterName;

            [Header("BOOL")]
            public bool m_Bool;

            [Header("アニメーション終了まで待機するか?")]
            public bool m_WaitForAnimEnd;

            public override IEnumerator Execute()
            {
                // The parameter is set first; the state named in m_AnimName is used only for the
                // optional wait and by Skip.
                m_Animator.SetBool(m_ParameterName, m_Bool);

                var hash = Animator.StringToHash(m_AnimName);

                if (m_WaitForAnimEnd)
                {
                    while (true)
                    {
                        // Waits until layer 0 is in that state and has played it through once; if
                        // the parameter never leads to that state, the wait does not end.
                        if (m_Animator.GetCurrentAnimatorStateInfo(0).shortNameHash == hash)
                        {
                            if (m_Animator.GetCurrentAnimatorStateInfo(0).normalizedTime >= 1) break;
                        }
                        yield return null;
                    }
                }

                yield return null;
            }

            public override void Skip()
            {
                // Skip plays the named state directly rather than setting the parameter.
                m_Animator.Play(m_AnimName);
            }
        }



        /// <summary>
        /// BGM再生イベント
        /// </summary>
        public class BgmEvent : GameEvent
        {
            [Header("BGM")]
            [SerializeField] private AudioClip m_Clip;

            /// <summary>
            /// Passed to ChangeBgm together with the clip; the default is 1.
            /// </summary>
            [Header("ピッチ")]
            [SerializeField] private float m_Pitch = 1;

            public override IEnumerator Execute()
            {
                // Skip makes the same call, so a skipped sequence still ends with this track
                // playing.
                SoundManager.instance.ChangeBgm(m_Clip, m_Pitch);
                yield return null;
            }

            public override void Skip()
            {
                SoundManager.instance.ChangeBgm(m_Clip, m_Pitch);
            }
        }


        /// <summary>
        /// SE再生イベント
        /// </summary>
        public class SeEvent : GameEvent
        {
            [Header("オーディオソース(nullの場合はSoundManagerのものを使用する)")]
            public AudioSource m_AudioSource;

            [Header("効果音")]
            public AudioClip m_AudioClip;

            public override IEnumerator Execute()
            {
                // A given AudioSource plays the clip once through PlayOneShot; otherwise
                // SoundManager plays it. There is no Skip override, so skipping plays no sound.
                if (m_AudioSource != null)
                {
                    m_AudioSource.PlayOneShot(m_AudioClip);
                }
                else
                {
                    SoundManager.instance.PlaySE(m_AudioClip);
                }
                yield return null;
            }
        }


        /// <summary>
        /// シーン読み込みイベント
        /// </summary>
        public class LoadScene : GameEvent
        {
            [Header("シーン名")]
            public SceneName m_SceneName;

            /// <summary>
            /// Passed to SceneManager.LoadScene as the start position number.
            /// </summary>
            [Header("開始位置番号")]
            public int m_InitPos;

            [Header("フェードアウト無効化")]
            public bool m_FadeOutDisabled;

            [Header("待機無し")]
            public bool m_NoWait;

            public override IEnumerator Execute()
            {
                // Waits for the project's SceneManager to finish its load coroutine before the
                // next step runs.
                yield return SceneManager.instance.LoadScene(m_SceneName, m_InitPos, m_FadeOutDisabled, m_NoWait);
                yield return null;
            }

            public override void Skip()
            {
                // The load is started on SceneManager rather than on this controller, so
                // StopAllCoroutines in Skip does not stop it. Every LoadScene step in the list
                // starts a load on skip.
                SceneManager.instance.StartCoroutine(SceneManager.instance.LoadScene(m_SceneName, m_InitPos, m_FadeOutDisabled, m_NoWait));
            }
        }


        /// <summary>
        /// 選択肢イベント1
        /// </summary>
        public class SelectEvent1 : GameEvent
        {
            [Header("テキストアセット配列")]
            [SerializeField] private TextAsset[] m_TextAssets;
            /// <summary>
            /// Holds one entry per non-empty line of the text for the current language and is
            /// filled in Initialize.
            /// </summary>
            private string[] m_StrArray;

            /// <summary>
            /// Runs parallel to the lines of the text: entry n is used when option n is chosen, so
            /// the array needs at least as many entries as there are lines.
            /// </summary>
            [Header("フラグ配列")]
            public Flag[] m_FlagArray;

            [Header("フラグイベント配列")]
            public FlagEventBase[] m_EventArray;

            /// <summary>
            /// When false, a choice uses FlagChange and Execute; when true, it uses FlagSwitch and
            /// SwitchExecute.
            /// </summary>
            [Header("切替可能か?")]
            [SerializeField] private bool m_Switch;

            public override void Initialize()
            {
                // The language setting, cast to int, indexes the asset array, so the assets must
                // be ordered by that enum's values.
                int index = (int)GManager.instance.m_SettingData.m_Language;
                string source = m_TextAssets[index].text;
                // Lines are split on CRLF only, and empty lines are dropped; for example,
                // "Yes\r\nNo\r\n" gives the two options "Yes" and "No".
                m_StrArray = source.Split("\r\n", StringSplitOptions.RemoveEmptyEntries);
                // The asset references are dropped once read; from then on only the lines kept in
                // m_StrArray are used.
                m_TextAssets = null;
            }

            public override IEnumerator Execute()
            {
                // The menu counts as open while its component is enabled, and the loop waits for
                // it to disable itself.
                SelectionMenuController.instance.Open(m_StrArray);

                while (SelectionMenuController.instance.enabled)
                {
                    yield return null;
                }

                // When GetIndex returns false, this step changes nothing.
                if (SelectionMenuController.instance.GetIndex(out int index))
                {
                    if (!m_Switch)
                    {
                        // Flag.なし marks an option that sets no flag, and a null event entry marks
                        // an option that runs no event.
                        if (m_FlagArray[index] != Flag.なし)
                        {
                            BitCalculator.FlagChange(m_FlagArray[index]);
                        }
                        if (m_EventArray[index] != null)
                        {
                            m_EventArray[index].Execute();
                        }
                    }
                    else
                    {
                        if (m_FlagArray[index] != Flag.なし)
                        {
                            BitCalculator.FlagSwitch(m_FlagArray[index]);
                        }
                        if (m_EventArray[index] != null)
                        {
                            m_EventArray[index].SwitchExecute();
                        }
                    }
                }
            }
        }


        /// <summary>
        /// 選択肢イベント2
        /// </summary>
        public class SelectEvent2 : GameEvent
        {
            [Header("テキストアセット配列[言語番号]")]
            [SerializeField] private TextAsset[] m_TextAssets;
            private string[] m_StrArray;

            /// <summary>
            /// Entry n is started when option n is chosen; a null entry means that option starts
            /// nothing.
            /// </summary>
            [Header("次のゲームイベントコントローラー(テキストアセット行番号と一致させる)")]
            [SerializeField] private GameEventController[] m_ControllerArray;

            public override void Initialize()
            {
                int index = (int)GManager.instance.m_SettingData.m_Language;
                string source = m_TextAssets[index].text;
                m_StrArray = source.Split("\r\n", StringSplitOptions.RemoveEmptyEntries);
                m_TextAssets = null;
            }

            public override IEnumerator Execute()
            {
                SelectionMenuController.instance.Open(m_StrArray);

                while (SelectionMenuController.instance.enabled)
                {
                    yield return null;
                }

                // When GetIndex returns false, the else branch sets the mode back to ゲーム.
                if (SelectionMenuController.instance.GetIndex(out int index))
                {
                    if (m_ControllerArray[index] != null)
                    {
                        // The chosen controller runs its own Execute on itself, independently of
                        // this list, which carries on without waiting for it; the chosen
                        // controller's own flag check still applies.
                        m_ControllerArray[index].StartCoroutine(m_ControllerArray[index].Execute());
                    }
                }
                else
                {
                    // キャンセル
                    ModeManager.SetMode(ModeManager.Mode.ゲーム);
                }
            }
        }


        /// <summary>
        /// 選択肢イベント3（移動先選択スポット用）
        /// </summary>
        public class SelectEvent3 : GameEvent
        {
            /// <summary>
            /// Entry n gives the scene and start position for the destination on line n of the
            /// text.
            /// </summary>
            [Header("データ配列")]
            [SerializeField] private Data[] m_Data;

            [Serializable]
            public class Data
            {
                [Header("シーン名")]
                public SceneName m_Scene;

                [Header("初期位置番号")]
                public int m_InitPosNum;
            }

            [Header("テキストアセット配列(目的地)[言語番号]")]
            [SerializeField] private TextAsset[] m_TextAssets;
            private string[] m_DestNameArray;

            public override void Initialize()
            {
                int index = (int)GManager.instance.m_SettingData.m_Language;
                string source = m_TextAssets[index].text;
                m_DestNameArray = source.Split("\r\n", StringSplitOptions.RemoveEmptyEntries);
                m_TextAssets = null;
            }

            public override IEnumerator Execute()
            {
                SelectionMenuController.instance.Open(m_DestNameArray);

                while (SelectionMenuController.instance.enabled)
                {
                    yield return null;
                }

                if (SelectionMenuController.instance.GetIndex(out int index))
                {
                    // Loads with fade-out disabled set to true and no-wait set to false. The load
                    // is started on SceneManager, so it outlives this controller's coroutines, and
                    // this step does not wait for it.
                    SceneManager.instance.StartCoroutine(SceneManager.instance.LoadScene(m_Data[index].m_Scene, m_Data[index].m_InitPosNum, true, false));
                    SoundManager.instance.PlaySE(SE.エレベーター開閉);
                }
                else
                {
                    // キャンセル
                    ModeManager.SetMode(ModeManager.Mode.ゲーム);
                }
            }
        }


        /// <summary>
        /// オブジェクトビュワーイベント
        /// </summary>
        public class ObjectViewer : GameEvent
        {
            [Header("操作対象")]
            [SerializeField] private Transform m_Target;

            public override IEnumerator Execute()
            {
                var origin = m_Target.rotation;

                while (true)
                {
                    // Input is scaled by unscaled frame time and by 100, so full deflection turns
                    // the object about 100 degrees per second; at 60 frames per second, x = 1
                    // gives about 1.67 degrees per frame.
                    float x = InputManager.instance.m_UiMove.x * Time.unscaledDeltaTime * 100;
                    float y = InputManager.instance.m_UiMove.y * Time.unscaledDeltaTime * 100;

                    // Multiplying on the right turns the object about its own local axes: vertical
                    // input around local X and horizontal input around local Z, both inverted.
                    m_Target.rotation *= Quaternion.Euler(-y, 0, -x);

                    // The cancel check comes after the rotation, so the frame of the press still
                    // applies its input before the loop ends.
                    if (InputManager.instance.m_InputAction.UI.CANCEL.WasPressedThisFrame()) break;

                    yield return null;
                }

                // The starting rotation is restored when cancel ends the loop.
                m_Target.rotation = origin;
            }
        }


        /// <summary>
        /// パスワード入力イベント
        /// </summary>
        public class PasswordInputEvent : GameEvent
        {
            [Header("最大桁数")]
            [SerializeField] private int m_Max;

            [Header("正解")]
            [SerializeField] private string m_CorrectWord;

            [Header("フラグ")]
            [SerializeField] private Flag m_Flag;

            [Header("フラグイベント")]
            [SerializeField] private FlagEventBase[] m_Events;

            [Header("パスワードランダム設定")]
            [SerializeField] private PasswordRandomSetting m_PasswordRandomSetting;

            public override void Initialize()
            {
                // When a random setting is assigned, its answer replaces the one from the
                // inspector and the digit count becomes that answer's length; for example, a
                // generated "4071" sets m_Max to 4.
                if (m_PasswordRandomSetting != null)
                {
                    m_CorrectWord = m_PasswordRandomSetting.Get();
                    m_Max = m_CorrectWord.Length;
                }
            }

            public override IEnumerator Execute()
            {
                // The answer, flag and events are handed to PasswordInputManager, and this step
                // only waits until that manager disables itself.
                PasswordInputManager.instance.Open(m_Max, m_CorrectWord, m_Flag, m_Events);

                while (PasswordInputManager.instance.enabled)
                {
                    yield return null;
                }
            }
        }


        /// <summary>
        /// ムービーイベント
        /// </summary>
        public class MovieEvent : GameEvent
        {
            [Header("ビデオクリップ")]
            [SerializeField] private VideoClip m_VideoClip;

            [Header("テキストアセット配列(字幕)")]
            [SerializeField] private TextAsset[] m_SubtitleArray;

            [Header("データリスト(時間,文字列)")]
            [SerializeField] private List<MovieManager.SubtitleData> m_DataList;

            public override void Initialize()
            {
                // Without subtitle assets, the serialized m_DataList is kept as it is.
                if (m_SubtitleArray == null || m_SubtitleArray.Length == 0) return;

                // The asset is picked by the language setting's int value, so the assets must be
                // ordered by that enum.
                var textAsset = m_SubtitleArray[(int)GManager.instance.m_SettingData.m_Language];
                m_DataList = MovieManager.CreateSubtitleDataList(textAsset);
                m_SubtitleArray = null;
            }

            public override IEnumerator Execute()
            {
                // Any running game message is stopped and cleared before the movie starts.
                GameMessageManager.instance.StopAllCoroutines();
                GameMessageManager.instance.Erase();

                // ムービーマネージャー生成待機
                while (MovieManager.instance == null) yield return null;

                MovieManager.instance.SetClip(m_VideoClip);

                // Play is called before preparation finishes; the loops that follow wait first for
                // preparation and then for actual playback.
                MovieManager.instance.Play();

                // ビデオ準備待機
                while (!MovieManager.instance.CheckPrepared()) yield return null;

                // 再生開始待機
                while (!MovieManager.instance.CheckPlaying()) yield return null;

                // Passed by reference, so the position DisplaySubtitle reaches carries over to the
                // next frame.
                int index = 0;

                while (true)
                {
                    // Subtitles are updated before the end check, so the frame on which playback
                    // ends still gets a subtitle update.
                    MovieManager.instance.DisplaySubtitle(m_DataList, ref index);

                    // 再生終了待機
                    if (!MovieManager.instance.CheckPlaying()) break;

                    yield return null;
                }

                // Exit runs only when playback ends normally; a skip calls Stop instead, and this
                // line is not reached.
                MovieManager.instance.Exit();
            }

            /// <summary>
            /// Pause and Restart forward the controller's pause and resume to the movie player for
            /// every MovieEvent in the list, including ones that are not playing.
            /// </summary>
            public override void Pause()
            {
                MovieManager.instance.Pause();
            }

            public override void Restart()
            {
                MovieManager.instance.Restart();
            }

            public override void Skip()
            {
                // Every MovieEvent in the list calls Stop on skip.
                MovieManager.instance.Stop();
            }
        }


        /// <summary>
        /// プレイヤー移動イベント
        /// </summary>
        public class PlayerMove : GameEvent
        {
            [Header("プレイヤー最終位置")]
            public Transform m_PlayerFinalPos;

            /// <summary>
            /// Skip makes the same call, so the player ends at this pose either way.
            /// </summary>
            public override IEnumerator Execute()
            {
                PlayerManager.instance.SetPosAndRot(m_PlayerFinalPos);
                yield return null;
            }

            public override void Skip()
            {
                PlayerManager.instance.SetPosAndRot(m_PlayerFinalPos);
            }
        }


        /// <summary>
        /// フラグ変更イベント
        /// </summary>
        public class FlagChangeEvent : GameEvent
        {
            [Header("フラグ変更イベント配列")]
            public FlagChange[] m_Changes;

            /// <summary>
            /// Skip runs the same changes, so the flags end up the same whether the step ran or was
            /// skipped.
            /// </summary>
            public override IEnumerator Execute()
            {
                for (int i = 0; i < m_Changes.Length; i++)
                {
                    m_Changes[i].Execute();
                }
                yield return null;
            }

            public override void Skip()
            {
                for (int i = 0; i < m_Changes.Length; i++)
                {
                    m_Changes[i].Execute();
                }
            }
        }


        /// <summary>
        /// フラグイベント
        /// </summary>
        public class FlagEvent : GameEvent
        {
            [Header("フラグイベント配列")]
            public FlagEventBase[] m_Events;

            /// <summary>
            /// Each FlagEventBase runs synchronously, and the step then takes one frame.
            /// </summary>
            public override IEnumerator Execute()
            {
                for (int i = 0; i < m_Events.Length; i++)
                {
                    m_Events[i].Execute();
                }
                yield return null;
            }

            public override void Skip()
            {
                for (int i = 0; i < m_Events.Length; i++)
                {
                    // SE再生以外のイベント処理を実行する
                    if (m_Events[i] is not FlagEvent_SE) m_Events[i].Execute();
                }
            }
        }


        /// <summary>
        /// ショップイベント
        /// </summary>
        public class ShopEvent : GameEvent
        {
            [Header("商人")]
            public Merchant m_Merchant;

            /// <summary>
            /// ショップ開始
            /// </summary>
            public override IEnumerator Execute()
            {
                // The merchant opens the first menu, and the step then waits while the player
                // moves between shop menus.
                m_Merchant.OpenShopSelectMenu();

                while (true)
                {
                    // The step ends only on a frame when all five shop menus are disabled, so
                    // moving from one menu to another keeps it waiting as long as one of them is
                    // enabled on every frame.
                    if (!ShopSelectMenuController.instance.enabled &&
                        !PurchaseMenuController.instance.enabled &&
                        !SellMenuController.instance.enabled &&
                        !ReinforcementMenuController.instance.enabled &&
                        !RepairMenuController.instance.enabled)
                    {
                        break;
                    }

                    yield return null;
                }

                yield return null;
            }
        }


        /// <summary>
        /// セーブイベント
        /// </summary>
        public class SaveEvent : GameEvent
        {
            [Header("初期位置番号(セーブポイント)")]
            [SerializeField] private int m_InitPosIndex;

            /// <summary>
            /// セーブメニュー開始
            /// </summary>
            public override IEnumerator Execute()
            {
                // The save point index is passed to the save menu, and the step waits until the
                // menu disables itself.
                SaveMenuController.instance.Open(m_InitPosIndex);

                while (SaveMenuController.instance.enabled)
                {
                    yield return null;
                }

                yield return null;
            }
        }


        /// <summary>
        /// アイテムボックスイベント
        /// </summary> 
        public class ItemBoxEvent : GameEvent
        {
            /// <summary>
            /// 開閉軸
            /// </summary>
            public enum Axis
            {
                X,
                Y,
                Z
            }

            public Collider m_Lid;
            public Axis m_Axis;
            /// <summary>
            /// When true, the lid turns by -90 degrees instead of +90.
            /// </summary>
            public bool m_Minus;

            public override IEnumerator Execute()
            {
                // The lid's collider stays off while the box is in use.
                m_Lid.enabled = false;

                // 蓋の回転
                var closed = m_Lid.transform.rotation;

                Quaternion add;

                if (m_Axis == Axis.X)
                {
                    if (!m_Minus) add = Quaternion.Euler(90, 0, 0);
                    else add = Quaternion.Euler(-90, 0, 0);
                }
                else if (m_Axis == Axis.Y)
                {
                    if (!m_Minus) add = Quaternion.Euler(0, 90, 0);
                    else add = Quaternion.Euler(0, -90, 0);
                }
                else
                {
                    if (!m_Minus) add = Quaternion.Euler(0, 0, 90);
                    else add = Quaternion.Euler(0, 0, -90);
                }

                // add is applied on the right, so the turn is about the lid's own axis; for
                // example, Axis.Y with m_Minus set turns it -90 degrees about its local Y.
                var opened = closed * add;

                float t = 0;
                // As with the camera move, each swing lasts about one second of real time, and
                // Unity's Lerp clamps the overshoot.
                while (t < 1)
                {
                    t += Time.unscaledDeltaTime;
                    m_Lid.transform.rotation = Quaternion.Lerp(closed, opened, t);
                    yield return null;
                }
                // Snaps to the exact open pose after the loop.
                m_Lid.transform.rotation = opened;

                // メニュー開始
                ItemBoxMenuController.instance.Open();

                // メニュー終了まで待機
                while (ItemBoxMenuController.instance.enabled) yield return null;

                // 蓋の回転
                t = 0;
                // After the menu closes, the lid swings back over the same path in reverse.
                while (t < 1)
                {
                    t += Time.unscaledDeltaTime;
                    m_Lid.transform.rotation = Quaternion.Lerp(opened, closed, t);
                    yield return null;
                }
                m_Lid.transform.rotation = closed;

                // The collider is turned back on only here, at the end of a full run.
                m_Lid.enabled = true;
            }
        }


        /// <summary>
        /// キーアイテム取得イベント
        /// </summary> 
        public class KeyItemGetEvent : GameEvent
        {
            [Header("キーアイテム")]
            public KeyItemObject m_Key;

            public override IEnumerator Execute()
            {
                m_Key.Get();
                yield return null;
            }

            public override void Skip()
            {
                // Skip also runs after Execute; a key already taken (its object hidden) is not taken again.
                if (m_Key.gameObject.activeSelf) m_Key.Get();
            }
        }


        /// <summary>
        /// ギミックイベント（処理が完了するまでループする）
        /// </summary>
        public class GimmickEvent : GameEvent
        {
            [Header("ギミック")]
            public Gimmick m_Gimmick;

            public override IEnumerator Execute()
            {
                // Init runs once when the step starts, and Execute is then polled starting on that
                // same frame.
                m_Gimmick.Init();

                while (true)
                {
                    // The step ends on the first frame Execute returns true; until then, Execute
                    // is called once per frame.
                    if (m_Gimmick.Execute()) break;
                    yield return null;
                }
            }
        }


        /// <summary>
        /// 操作ガイドイベント
        /// </summary> 
        public class OperationEvent : GameEvent
        {
            [Header("操作ガイド")]
            [SerializeField] private OperationGuide m_Guide;

            /// <summary>
            /// Waits until OperationGuideManager exists and reports Initialized before showing the
            /// guide; the guide is erased when the list ends or is skipped.
            /// </summary>
            public override IEnumerator Execute()
            {
                // マネージャー生成待機
                while (OperationGuideManager.instance == null) yield return null;
                // 初期化待機
                while (!OperationGuideManager.instance.Initialized) yield return null;
                // 表示
                OperationGuideManager.instance.Display(m_Guide);
                yield return null;
            }
        }


        /// <summary>
        /// 次のゲームイベントイベント
        /// </summary>
        public class NextEvent : GameEvent
        {
            [Header("フラグ")]
            [SerializeField] private Flag m_Flag;

            [Header("ゲームイベントコントローラー(フラグを満たさない場合)")]
            [SerializeField] private GameEventController m_GameEventController_Flag_No;

            [Header("ゲームイベントコントローラー(フラグを満たす場合)")]
            [SerializeField] private GameEventController m_GameEventController_Flag_Yes;

            public override IEnumerator Execute()
            {
                // A clear flag starts the No controller, and a set flag starts the Yes controller.
                if (!BitCalculator.FlagCheck(m_Flag))
                {
                    // Started on the target controller itself, so it runs on its own. This step
                    // ends a frame later without waiting for it, and the target's own flag check
                    // may still stop it.
                    m_GameEventController_Flag_No.StartCoroutine(m_GameEventController_Flag_No.Execute());
                }
                else
                {
                    m_GameEventController_Flag_Yes.StartCoroutine(m_GameEventController_Flag_Yes.Execute());
                }
                yield return null;
            }
        }


        /// <summary>
        /// ゲームクリアイベント
        /// </summary>
        public class GameClearEvent : GameEvent
        {
            public override IEnumerator Execute()
            {
                // クリアカウントアップ
                ClearCounter.CountUp();

                // クリア計算式実績解除
                AchievementManager.ReleaseClearAchievement();

                yield return null;
            }
        }


        /// <summary>
        /// イメージイベント
        /// </summary>
        public class ImageEvent : GameEvent
        {
            [Header("イメージ")]
            [SerializeField] private Image m_Image;

            [Header("スプライト(nullの場合はイメージ消去)")]
            [SerializeField] private Sprite m_Sprite;

            public override IEnumerator Execute()
            {
                // A null sprite hides the image instead of showing it.
                if (m_Sprite != null)
                {
                    m_Image.enabled = true;
                    m_Image.sprite = m_Sprite;
                }
                else
                {
                    m_Image.enabled = false;
                }
                yield return null;
            }

            public override void Skip()
            {
                // Skip always hides the image, even when the step would have shown a sprite.
                m_Image.enabled = false;
            }
        }


        /// <summary>
        /// ゲームメッセージイベント
        /// </summary>
        public class GameMessageEvent : GameEvent
        {
            [Header("ゲームメッセージ")]
            [SerializeField] private GameMessage m_Message;

            public override IEnumerator Execute()
            {
                while (!GameMessageManager.instance.Check()) yield return null;
                // Displays only after GameMessageManager.Check returns true, then takes one frame.
                GameMessageManager.instance.Display(m_Message, true);
                yield return null;
            }
        }


        /// <summary>
        /// 強制スキップ実行イベント
        /// </summary>
        public class ForceSkipEvent : GameEvent
        {
            [Header("対象配列")]
            public GameEventController[] m_TargetArray;

            public override IEnumerator Execute()
            {
                for (int i = 0; i < m_TargetArray.Length; i++)
                {
                    // Each target runs ForceSkip, which skips its list even when that controller
                    // is paused or not skippable.
                    m_TargetArray[i].ForceSkip();
                }
                yield return null;
            }
        }


        /// <summary>
        /// フェードインイベント
        /// </summary>
        public class FadeInEvent : GameEvent
        {
            [Header("イメージ")]
            public Image m_Image;

            /// <summary>
            /// Alpha units per real second: 0.1 makes the fade last about 10 seconds, and 0.5 about
            /// 2.
            /// </summary>
            [Header("フェード速度")]
            public float m_Speed = 0.1f;

            /// <summary>
            /// Set and cleared by this step's Pause and Restart, which the controller calls; unlike
            /// the controller's own flag, this one holds the fade partway through.
            /// </summary>
            [Header("ポーズ中")]
            public bool m_Pause;

            public override IEnumerator Execute()
            {
                // The image is shown and made fully opaque, keeping its colour, before the fade
                // starts.
                if (!m_Image.enabled)
                {
                    m_Image.enabled = true;
                }

                var r = m_Image.color.r;
                var g = m_Image.color.g;
                var b = m_Image.color.b;
                float a = 1;

                m_Image.color = new Color(r, g, b, a);

                while (a > 0)
                {
                    if (!m_Pause)
                    {
                        // Alpha drops by real frame time times speed; the loop ends on the first
                        // frame alpha reaches 0 or below.
                        a -= Time.unscaledDeltaTime * m_Speed;
                        m_Image.color = new Color(r, g, b, a);
                    }
                    yield return null;
                }

                // Hidden once it is transparent.
                m_Image.enabled = false;
            }

            public override void Pause()
            {
                m_Pause = true;
            }

            public override void Restart()
            {
                m_Pause = false;
            }

            public override void Skip()
            {
                var r = m_Image.color.r;
                var g = m_Image.color.g;
                var b = m_Image.color.b;

                // Skip sets alpha to 0 but leaves the image's enabled state as it is.
                m_Image.color = new Color(r, g, b, 0);
            }
        }


        /// <summary>
        /// フェードアウトイベント
        /// </summary>
        public class FadeOutEvent : GameEvent
        {
            [Header("イメージ")]
            public Image m_Image;

            [Header("フェード速度")]
            public float m_Speed = 0.1f;

            [Header("ポーズ中")]
            public bool m_Pause;

            public override IEnumerator Execute()
            {
                if (!m_Image.enabled)
                {
                    m_Image.enabled = true;
                }

                var r = m_Image.color.r;
                var g = m_Image.color.g;
                var b = m_Image.color.b;
                // Starts fully transparent, and alpha rises by real frame time times speed until
                // it reaches 1, so a speed of 0.1 takes about 10 seconds.
                float a = 0;

                m_Image.color = new Color(r, g, b, a);

                while (a < 1)
                {
                    if (!m_Pause)
                    {
                        a += Time.unscaledDeltaTime * m_Speed;
                        m_Image.color = new Color(r, g, b, a);
                    }
                    yield return null;
                }

                // The image stays on once opaque, so the screen stays dark until a fade in clears it.
                m_Image.enabled = true;
            }

            /// <summary>
            /// Pause and Restart hold and release the fade in the same way as in FadeInEvent.
            /// </summary>
            public override void Pause()
            {
                m_Pause = true;
            }

            public override void Restart()
            {
                m_Pause = false;
            }
        }


        /// <summary>
        /// 実績解除イベント
        /// </summary>
        public class ReleaseAchievement : GameEvent
        {
            [Header("解除対象実績")]
            [SerializeField] private Achievement[] m_AchievementArray;

            public override IEnumerator Execute()
            {
                for (int i = 0; i < m_AchievementArray.Length; i++)
                {
                    // Each achievement is passed to FlagChange, and Skip makes the same calls.
                    BitCalculator.FlagChange(m_AchievementArray[i]);
                }
                yield return null;
            }

            public override void Skip()
            {
                for (int i = 0; i < m_AchievementArray.Length; i++)
                {
                    BitCalculator.FlagChange(m_AchievementArray[i]);
                }
            }
        }


        /// <summary>
        /// アイテム所持数によるフラグ切替イベント
        /// </summary>
        public class FlagSwitchByItemPossession : GameEvent
        {
            [Header("アイテム名")]
            public ItemName m_ItemName;

            [Header("フラグ")]
            public Flag m_Flag;

            [Header("メッセージ")]
            public GameMessage m_Message;

            /// <summary>
            /// Searches the possessed items in order: the first match sets the flag and ends the
            /// step at once, with no message. Without a match, the flag is undone and the message
            /// is shown.
            /// </summary>
            public override IEnumerator Execute()
            {
                // アイテム存在チェック
                for (int i = 0; i < GManager.instance.m_GameData.m_ItemsInPossession.Length; i++)
                {
                    if (GManager.instance.m_GameData.m_ItemsInPossession[i].m_ItemName == m_ItemName)
                    {
                        BitCalculator.FlagChange(m_Flag);
                        yield break;
                    }
                }
                // なければONにしない
                BitCalculator.FlagUndo(m_Flag);

                // メッセージ
                GameMessageManager.instance.Display(m_Message, true);

                yield return null;
            }

            /// <summary>
            /// Skip makes the same decision without waiting, so a skipped run can still show the
            /// message.
            /// </summary>
            public override void Skip()
            {
                // アイテム存在チェック
                for (int i = 0; i < GManager.instance.m_GameData.m_ItemsInPossession.Length; i++)
                {
                    if (GManager.instance.m_GameData.m_ItemsInPossession[i].m_ItemName == m_ItemName)
                    {
                        BitCalculator.FlagChange(m_Flag);
                        return;
                    }
                }
                // なければONにしない
                BitCalculator.FlagUndo(m_Flag);

                // メッセージ
                GameMessageManager.instance.Display(m_Message, true);
            }
        }


        /// <summary>
        /// クリアタイム登録イベント
        /// </summary>
        public class ClearTimeRegister : GameEvent
        {
            public override IEnumerator Execute()
            {
                // Seconds are cast to int, so 59.9 becomes 59; the clear-data flag is stored
                // together with the time.
                var data = new ClearTime(GManager.instance.m_GameData.m_PlayTime_Hour, GManager.instance.m_GameData.m_PlayTime_Min, (int)GManager.instance.m_GameData.m_PlayTime_Sec, GManager.instance.m_GameData.m_ClearData);
                // The difficulty's int value picks the group, and the time is written at the index
                // Check returns only when Check returns true.
                if (GManager.instance.m_CommonData.m_ClearTimeGroupArray[(int)GManager.instance.m_GameData.m_Difficulty].Check(data, out int index))
                {
                    GManager.instance.m_CommonData.m_ClearTimeGroupArray[(int)GManager.instance.m_GameData.m_Difficulty].Update(index, data);
                }

                yield return null;
            }
        }


        /// <summary>
        /// クリアデータセーブイベント
        /// </summary>
        public class ClearSaveEvent : GameEvent
        {
            public override IEnumerator Execute()
            {
                // Both flags are set before the save menu opens with index 0 and stay set even if
                // the player leaves the menu without saving.
                GManager.instance.m_GameData.m_LoadNewGame = true;
                GManager.instance.m_GameData.m_ClearData = true;

                SaveMenuController.instance.Open(0);

                while (SaveMenuController.instance.enabled)
                {
                    yield return null;
                }

                yield return null;
            }
        }


        /// <summary>
        /// 背景表示イベント
        /// </summary> 
        public class BackgroundDisplayEvent : GameEvent
        {
            enum Action
            {
                開く,
                閉じる,
            }

            [Header("アクション")]
            [SerializeField] private Action m_Action;

            public override IEnumerator Execute()
            {
                // 開く opens the background and any other value closes it; Skip makes the same call.
                if (m_Action == Action.開く) BackgroundController.instance.Open();
                else BackgroundController.instance.Close();

                yield return null;
            }

            public override void Skip()
            {
                if (m_Action == Action.開く) BackgroundController.instance.Open();
                else BackgroundController.instance.Close();
            }
        }


        /// <summary>
        /// モード遷移待機イベント
        /// </summary>
        public class WaitForMode : GameEvent
        {
            [Header("モード")]
            [SerializeField] private ModeManager.Mode m_Mode;

            /// <summary>
            /// Polls ModeManager.m_CurMode each frame and ends once it equals m_Mode; with no Skip
            /// override, skipping leaves the mode as it is.
            /// </summary>
            public override IEnumerator Execute()
            {
                while (ModeManager.m_CurMode != m_Mode) yield return null;
            }
        }
    }
}
