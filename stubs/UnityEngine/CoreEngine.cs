// Stand-in for the Unity player loop (the real engine is not available here): frames with a fixed
// step, scenes built by registered builders, lifecycle messages, coroutines and deferred Destroy.
// Engine is the stand-in's own entry point for whoever plays the engine's part (the start, tests).
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public static class Engine
    {
        /// <summary>Length of one frame in unscaled seconds (a fixed step, so runs are repeatable).</summary>
        public const float FrameStep = 0.02f;
        internal const int DontDestroyScene = -1;
        internal static int CurrentScene;
        internal static string CurrentSceneName = "";

        static readonly List<GameObject> s_Objects = new List<GameObject>();
        static readonly List<MonoBehaviour> s_Scripts = new List<MonoBehaviour>();
        static readonly List<Component> s_BuiltIns = new List<Component>();
        static readonly List<Object> s_DestroyQueue = new List<Object>();
        static readonly Dictionary<string, Action> s_Scenes = new Dictionary<string, Action>();
        static readonly List<AsyncOperation> s_Loads = new List<AsyncOperation>();
        static List<MonoBehaviour> s_Deferred;
        static float s_FixedAccumulator;

        /// <summary>Set by Application.Quit.</summary>
        public static bool QuitRequested { get; internal set; }
        /// <summary>Addresses handed to Application.OpenURL, in order.</summary>
        public static readonly List<string> OpenedUrls = new List<string>();
        /// <summary>Exceptions thrown by scripts' messages and coroutines (Unity logs them and goes on).</summary>
        public static readonly List<Exception> Errors = new List<Exception>();

        public static string ActiveSceneName => CurrentSceneName;

        /// <summary>Registers the builder that creates a scene's objects when the scene of that name loads.</summary>
        public static void RegisterScene(string sceneName, Action build) => s_Scenes[sceneName] = build;

        /// <summary>Unloads the current scene and builds the named one at once, as the player does with the first scene.</summary>
        public static void LoadScene(string sceneName)
        {
            if (!s_Scenes.TryGetValue(sceneName, out Action build))
                throw new ArgumentException("No scene is registered under the name " + sceneName);
            UnloadCurrentScene();
            CurrentScene++;
            CurrentSceneName = sceneName;
            Build(build);
        }

        /// <summary>
        /// Runs a builder as the scene loader does: objects and components it creates get their
        /// serialized fields set first; Awake and OnEnable come after the whole builder has run.
        /// </summary>
        public static void Build(Action build)
        {
            bool outer = s_Deferred == null;
            if (outer) s_Deferred = new List<MonoBehaviour>();
            try { build(); }
            finally
            {
                if (outer)
                {
                    List<MonoBehaviour> list = s_Deferred;
                    s_Deferred = null;
                    foreach (MonoBehaviour mb in list)
                        if (!mb.m_Destroyed && mb.gameObject.activeInHierarchy) Activate(mb);
                }
            }
        }

        /// <summary>Runs the given number of frames.</summary>
        public static void Step(int frames = 1)
        {
            for (int i = 0; i < frames; i++) Frame();
        }

        /// <summary>Destroys every object, clears scenes, time and input: a new run of the player.</summary>
        public static void Reset()
        {
            foreach (GameObject go in s_Objects.ToArray()) DestroyNow(go);
            s_Objects.Clear();
            s_Scripts.Clear();
            s_BuiltIns.Clear();
            s_DestroyQueue.Clear();
            s_Loads.Clear();
            s_Scenes.Clear();
            s_Deferred = null;
            s_FixedAccumulator = 0f;
            CurrentScene = 0;
            CurrentSceneName = "";
            QuitRequested = false;
            OpenedUrls.Clear();
            Errors.Clear();
            Time.Reset();
            UnityEngine.InputSystem.InputSystem.Reset();
        }

        static void Frame()
        {
            // Every frame moves time on by exactly FrameStep of unscaled time, so at timeScale 1
            // Time.deltaTime is always 0.02. In Unity, it is the real time the last frame took.
            Time.BeginFrame(FrameStep);
            UnityEngine.InputSystem.InputSystem.BeginFrame(Time.frameCount);
            RunStarts();

            s_FixedAccumulator += Time.deltaTime;
            while (s_FixedAccumulator >= Time.fixedDeltaTime - 1e-6f && Time.timeScale > 0f)
            {
                s_FixedAccumulator -= Time.fixedDeltaTime;
                // Time.deltaTime keeps the whole frame's value during these FixedUpdate calls. In
                // Unity, Time.deltaTime returns Time.fixedDeltaTime when read inside FixedUpdate.
                ForEachScript(mb => Messages.Send(mb, "FixedUpdate"));
                StepCoroutines(Coroutine.Wait.FixedUpdate);
            }

            ForEachScript(mb => Messages.Send(mb, "Update"));
            StepCoroutines(Coroutine.Wait.Frame);
            StepLoads();
            foreach (Component c in s_BuiltIns.ToArray())
                if (!c.m_Destroyed && c.IsEnabled && c.gameObject.activeInHierarchy) c.EngineUpdate();
            ForEachScript(mb => Messages.Send(mb, "LateUpdate"));
            FlushDestroyQueue();
        }

        static void RunStarts()
        {
            bool any = true;
            while (any)
            {
                any = false;
                foreach (MonoBehaviour mb in s_Scripts.ToArray())
                {
                    // A script already handed to Destroy (e.g. a duplicate singleton in its Awake) never starts.
                    if (mb.m_Started || !mb.m_Awoken || mb.m_Destroyed || !mb.isActiveAndEnabled || s_DestroyQueue.Contains(mb) || s_DestroyQueue.Contains(mb.gameObject)) continue;
                    mb.m_Started = true;
                    any = true;
                    Messages.Send(mb, "Start");
                }
            }
        }

        // A behaviour enabled during a pass gets that message from the next frame on.
        static void ForEachScript(Action<MonoBehaviour> send)
        {
            foreach (MonoBehaviour mb in s_Scripts.Where(m => m.m_Started && m.isActiveAndEnabled).ToArray())
                if (!mb.m_Destroyed && mb.isActiveAndEnabled) send(mb);
        }

        static void StepCoroutines(Coroutine.Wait kind)
        {
            foreach (MonoBehaviour mb in s_Scripts.ToArray())
            {
                if (mb.m_Destroyed || mb.m_Coroutines.Count == 0) continue;
                foreach (Coroutine co in mb.m_Coroutines.ToArray())
                    if (!co.m_Done && co.Ready(kind)) co.Step();
            }
        }

        static void StepLoads()
        {
            foreach (AsyncOperation op in s_Loads.ToArray())
            {
                if (op.progress < 0.9f)
                {
                    // Progress climbs a fixed 0.3 each frame (0.3, 0.6, then clamped to 0.9). With
                    // activation allowed, the scene loads on the fourth pass. In Unity, the pace
                    // depends on what the scene holds.
                    op.progress = Mathf.Min(0.9f, op.progress + 0.3f);
                }
                else if (op.allowSceneActivation)
                {
                    s_Loads.Remove(op);
                    LoadScene(op.m_SceneName);
                    op.progress = 1f;
                    op.isDone = true;
                }
            }
        }

        internal static AsyncOperation LoadSceneAsync(string sceneName)
        {
            // An unregistered name throws here. Unity's LoadSceneAsync instead logs an error and
            // returns null for a scene it cannot load.
            if (!s_Scenes.ContainsKey(sceneName))
                throw new ArgumentException("No scene is registered under the name " + sceneName);
            var op = new AsyncOperation { m_SceneName = sceneName };
            s_Loads.Add(op);
            return op;
        }

        static void UnloadCurrentScene()
        {
            foreach (GameObject go in s_Objects.ToArray())
                if (go.m_Scene != DontDestroyScene && go.transform.parent == null) DestroyNow(go);
        }

        internal static IEnumerable<GameObject> AllGameObjects() => s_Objects.Where(g => !g.m_Destroyed).ToArray();

        internal static void Register(GameObject go) => s_Objects.Add(go);

        internal static void ComponentAdded(Component c)
        {
            if (c is MonoBehaviour mb)
            {
                s_Scripts.Add(mb);
                if (s_Deferred != null) s_Deferred.Add(mb);
                else if (mb.gameObject.activeInHierarchy) Activate(mb);
            }
            else if (!(c is Transform)) s_BuiltIns.Add(c);
        }

        static void Activate(MonoBehaviour mb)
        {
            if (!mb.m_Awoken)
            {
                mb.m_Awoken = true;
                Messages.Send(mb, "Awake");
            }
            if (!mb.m_Destroyed && mb.enabled && mb.gameObject.activeInHierarchy && !mb.m_OnEnableCalled)
            {
                mb.m_OnEnableCalled = true;
                Messages.Send(mb, "OnEnable");
            }
        }

        static void Deactivate(MonoBehaviour mb)
        {
            if (mb.m_OnEnableCalled)
            {
                mb.m_OnEnableCalled = false;
                Messages.Send(mb, "OnDisable");
            }
        }

        internal static void EnabledChanged(Behaviour b, bool enabled)
        {
            if (!(b is MonoBehaviour mb) || mb.m_Destroyed || !mb.gameObject.activeInHierarchy) return;
            if (s_Deferred != null && s_Deferred.Contains(mb)) return;
            if (enabled) Activate(mb);
            else Deactivate(mb);
        }

        internal static void ActiveChanged(GameObject go, bool nowActive)
        {
            var scripts = go.GetComponentsInChildren<MonoBehaviour>(true);
            foreach (MonoBehaviour mb in scripts)
            {
                if (mb.m_Destroyed || mb.gameObject.activeInHierarchy != nowActive) continue;
                if (nowActive)
                {
                    if (s_Deferred != null && s_Deferred.Contains(mb)) continue;
                    Activate(mb);
                }
                else
                {
                    Deactivate(mb);
                    mb.StopAllCoroutines();
                }
            }
        }

        internal static void QueueDestroy(Object obj)
        {
            if (!s_DestroyQueue.Contains(obj)) s_DestroyQueue.Add(obj);
        }

        static void FlushDestroyQueue()
        {
            while (s_DestroyQueue.Count > 0)
            {
                Object obj = s_DestroyQueue[0];
                s_DestroyQueue.RemoveAt(0);
                DestroyNow(obj);
            }
        }

        static void DestroyNow(Object obj)
        {
            if (obj.m_Destroyed) return;
            if (obj is GameObject go)
            {
                foreach (Transform child in go.transform.m_Children.ToArray()) DestroyNow(child.gameObject);
                foreach (Component c in go.m_Components.ToArray()) DestroyComponent(c);
                go.transform.parent?.m_Children.Remove(go.transform);
                go.m_Destroyed = true;
                s_Objects.Remove(go);
            }
            else if (obj is Component c)
            {
                // Destroying a Transform destroys its whole GameObject here. Unity refuses to
                // destroy a Transform component and logs an error instead.
                if (c is Transform) DestroyNow(c.gameObject);
                else DestroyComponent(c);
            }
            else obj.m_Destroyed = true;
        }

        static void DestroyComponent(Component c)
        {
            if (c.m_Destroyed) return;
            if (c is MonoBehaviour mb)
            {
                Deactivate(mb);
                mb.StopAllCoroutines();
                if (mb.m_Awoken) Messages.Send(mb, "OnDestroy");
                mb.StopAllCoroutines();
                s_Scripts.Remove(mb);
            }
            else s_BuiltIns.Remove(c);
            if (!(c is Transform)) c.gameObject.m_Components.Remove(c);
            c.m_Destroyed = true;
        }

        internal static T Clone<T>(T original, Action<GameObject> place) where T : Object
        {
            GameObject source = original as GameObject ?? (original as Component)?.gameObject;
            // An Object that is neither a GameObject nor a Component comes back as the same
            // instance here. Unity's Instantiate returns a new copy of any Object.
            if (source == null) return original;
            var map = new Dictionary<Object, Object>();
            GameObject copy = null;
            Build(() =>
            {
                copy = CloneHierarchy(source, null, map);
                foreach (KeyValuePair<Object, Object> pair in map.ToArray())
                    if (pair.Key is Component from && !(from is Transform)) SerializedFields.CopyFields(from, (Component)pair.Value, map);
                copy.name = source.name + "(Clone)";
                place?.Invoke(copy);
            });
            return (T)map[original];
        }

        static GameObject CloneHierarchy(GameObject source, Transform parent, Dictionary<Object, Object> map)
        {
            var go = new GameObject(source.name) { layer = source.layer, tag = source.tag };
            map[source] = go;
            map[source.transform] = go.transform;
            if (parent != null) go.transform.SetParent(parent, false);
            go.transform.SetLocalPositionAndRotation(source.transform.localPosition, source.transform.localRotation);
            go.transform.localScale = source.transform.localScale;
            foreach (Component c in source.m_Components)
                if (!(c is Transform) && !c.m_Destroyed) map[c] = go.AddComponent(c.GetType());
            foreach (Transform child in source.transform.m_Children.ToArray())
                CloneHierarchy(child.gameObject, go.transform, map);
            if (!source.activeSelf) go.SetActive(false);
            return go;
        }

        internal static void ReportException(Exception e)
        {
            Errors.Add(e);
            Debug.LogException(e);
        }
    }

    public static class Time
    {
        public static float deltaTime { get; private set; }
        public static float unscaledDeltaTime { get; private set; }
        public static float fixedDeltaTime { get; set; } = Engine.FrameStep;
        public static float timeScale { get; set; } = 1f;
        public static float time { get; private set; }
        public static float unscaledTime { get; private set; }
        public static int frameCount { get; private set; }

        internal static void BeginFrame(float step)
        {
            frameCount++;
            unscaledDeltaTime = step;
            deltaTime = step * timeScale;
            unscaledTime += step;
            time += deltaTime;
        }

        internal static void Reset()
        {
            deltaTime = unscaledDeltaTime = time = unscaledTime = 0f;
            frameCount = 0;
            timeScale = 1f;
            fixedDeltaTime = Engine.FrameStep;
        }
    }

    public sealed class Coroutine : YieldInstruction
    {
        internal enum Wait { Frame, FixedUpdate }

        readonly MonoBehaviour m_Owner;
        internal readonly IEnumerator m_Root;
        readonly Stack<IEnumerator> m_Stack = new Stack<IEnumerator>();
        object m_Waiting;
        float m_WaitUntil;
        internal bool m_Done;

        internal Coroutine(MonoBehaviour owner, IEnumerator routine)
        {
            m_Owner = owner;
            m_Root = routine;
            m_Stack.Push(routine);
        }

        internal bool Ready(Wait kind)
        {
            switch (m_Waiting)
            {
                case WaitForFixedUpdate _: return kind == Wait.FixedUpdate;
                case WaitForSeconds _: return kind == Wait.Frame && Time.time >= m_WaitUntil;
                case Coroutine co: return kind == Wait.Frame && co.m_Done;
                case AsyncOperation op: return kind == Wait.Frame && op.isDone;
                default: return kind == Wait.Frame;
            }
        }

        internal void Stop()
        {
            m_Done = true;
            m_Owner.m_Coroutines.Remove(this);
        }

        internal void Step()
        {
            m_Waiting = null;
            while (!m_Done)
            {
                IEnumerator top = m_Stack.Peek();
                bool moved;
                try { moved = top.MoveNext(); }
                catch (Exception e)
                {
                    Stop();
                    Engine.ReportException(e);
                    return;
                }
                if (m_Done) return;
                if (!moved)
                {
                    m_Stack.Pop();
                    if (m_Stack.Count == 0) Stop();
                    continue;
                }
                object current = top.Current;
                if (current is IEnumerator nested)
                {
                    m_Stack.Push(nested);
                    continue;
                }
                if (current is WaitForSeconds wait) m_WaitUntil = Time.time + wait.m_Seconds;
                m_Waiting = current;
                return;
            }
        }
    }

    public class YieldInstruction { }

    public sealed class WaitForSeconds : YieldInstruction
    {
        internal readonly float m_Seconds;
        public WaitForSeconds(float seconds) { m_Seconds = seconds; }
    }

    public sealed class WaitForFixedUpdate : YieldInstruction { }

    public abstract class CustomYieldInstruction : IEnumerator
    {
        public abstract bool keepWaiting { get; }
        public object Current => null;
        public bool MoveNext() => keepWaiting;
        public void Reset() { }
    }

    public class WaitForSecondsRealtime : CustomYieldInstruction
    {
        readonly float m_Until;
        public WaitForSecondsRealtime(float time) { m_Until = Time.unscaledTime + time; }
        public override bool keepWaiting => Time.unscaledTime < m_Until;
    }

    public class AsyncOperation : YieldInstruction
    {
        internal string m_SceneName;
        public float progress { get; internal set; }
        public bool isDone { get; internal set; }
        public bool allowSceneActivation { get; set; } = true;
    }
}

namespace UnityEngine.SceneManagement
{
    public static class SceneManager
    {
        public static AsyncOperation LoadSceneAsync(string sceneName) => Engine.LoadSceneAsync(sceneName);
    }
}
