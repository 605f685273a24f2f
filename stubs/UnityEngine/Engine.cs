// Stand-in for Unity's player loop and lifecycle (Awake, OnEnable, Start, Update, FixedUpdate, OnDisable, OnDestroy), Time, Input and scenes.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
    /// <summary>A stand-in component that the loop ticks each frame while its object is active.</summary>
    interface IEngineTick
    {
        void Tick(float dt);
    }

    static class Engine
    {
        static readonly List<GameObject> objects = new List<GameObject>();
        static readonly List<MonoBehaviour> behaviours = new List<MonoBehaviour>();
        static readonly List<Component> tickers = new List<Component>();
        static readonly List<(Object target, float at)> timedDestroys = new List<(Object, float)>();
        static readonly List<Object> pendingDestroy = new List<Object>();
        static readonly List<(MonoBehaviour owner, string method, float at)> invokes = new List<(MonoBehaviour, string, float)>();
        static readonly List<Coroutine> coroutines = new List<Coroutine>();
        internal static readonly Dictionary<int, Action> scenes = new Dictionary<int, Action>();
        internal static int activeScene = -1;
        static int? pendingScene;
        static int suspendDepth;
        static float fixedAccumulator;

        internal static void Register(GameObject go) => objects.Add(go);

        internal static void Register(Component c)
        {
            if (c is MonoBehaviour mb)
            {
                behaviours.Add(mb);
            }
            if (c is IEngineTick)
            {
                tickers.Add(c);
            }
        }

        internal static bool InScene(GameObject go) => !go.destroyed && !go.transform.root.gameObject.isPrefabAsset;

        internal static List<GameObject> SceneObjects() => objects.Where(InScene).ToList();

        sealed class SuspendScope : IDisposable
        {
            public void Dispose() => suspendDepth--;
        }

        /// <summary>Holds back lifecycle calls while objects are being built or copied.</summary>
        internal static IDisposable Suspend()
        {
            suspendDepth++;
            return new SuspendScope();
        }

        /// <summary>Brings every script under go in line with its object's state: Awake, OnEnable, OnDisable.</summary>
        internal static void Refresh(GameObject go)
        {
            if (suspendDepth > 0 || !InScene(go))
            {
                return;
            }
            foreach (Component c in go.components.ToArray())
            {
                if (!(c is MonoBehaviour mb) || mb.destroyed)
                {
                    continue;
                }
                if (go.activeInHierarchy && !mb.awoken)
                {
                    mb.awoken = true;
                    CallMessage(mb, "Awake");
                }
                bool live = go.activeInHierarchy && mb.enabled && !mb.destroyed;
                if (live && !mb.onEnabled)
                {
                    mb.onEnabled = true;
                    CallMessage(mb, "OnEnable");
                }
                else if (!live && mb.onEnabled)
                {
                    mb.onEnabled = false;
                    CallMessage(mb, "OnDisable");
                }
            }
            foreach (Transform child in go.transform.children.ToArray())
            {
                Refresh(child.gameObject);
            }
        }

        internal static void CallMessage(MonoBehaviour mb, string name)
        {
            MethodInfo m = Messages.Pick(mb.GetType(), name, null, false);
            if (m != null)
            {
                Call(mb, m, null);
            }
        }

        /// <summary>As in Unity, an exception in one script call is logged and the loop goes on.</summary>
        internal static void Call(object target, MethodInfo m, object[] args)
        {
            try
            {
                m.Invoke(target, args);
            }
            catch (TargetInvocationException e)
            {
                LogException(e.InnerException);
            }
        }

        internal static void LogException(Exception e)
        {
            string where = e.StackTrace?.Split('\n').FirstOrDefault()?.Trim();
            Console.WriteLine("[exception] " + e.GetType().Name + ": " + e.Message + (where != null ? " " + where : ""));
        }

        internal static void Destroy(Object obj, float t)
        {
            if (ReferenceEquals(obj, null))
            {
                return;
            }
            if (t > 0)
            {
                timedDestroys.Add((obj, Time.time + t));
            }
            else if (!pendingDestroy.Contains(obj))
            {
                pendingDestroy.Add(obj);
            }
        }

        static void FlushDestroy()
        {
            while (pendingDestroy.Count > 0)
            {
                Object obj = pendingDestroy[0];
                pendingDestroy.RemoveAt(0);
                if (obj.destroyed)
                {
                    continue;
                }
                if (obj is GameObject go)
                {
                    Teardown(go);
                }
                else if (obj is Component c && !(c is Transform))
                {
                    RemoveComponent(c);
                }
                else
                {
                    // A Transform, like any object that is neither a GameObject nor another
                    // component, is only flagged destroyed here and stays on its object; Unity
                    // refuses to destroy a Transform and logs an error instead.
                    obj.destroyed = true;
                }
            }
        }

        static void RemoveComponent(Component c)
        {
            if (c is MonoBehaviour mb)
            {
                if (mb.onEnabled)
                {
                    mb.onEnabled = false;
                    CallMessage(mb, "OnDisable");
                }
                if (mb.awoken)
                {
                    CallMessage(mb, "OnDestroy");
                }
                behaviours.Remove(mb);
            }
            c.destroyed = true;
            c.gameObject.components.Remove(c);
            tickers.Remove(c);
        }

        /// <summary>OnDisable then OnDestroy for every script under go, then it leaves its parent.</summary>
        static void Teardown(GameObject go)
        {
            var all = go.GetComponentsInChildren<Transform>(true).Select(t => t.gameObject).ToList();
            foreach (GameObject g in all)
            {
                foreach (MonoBehaviour mb in g.components.OfType<MonoBehaviour>().ToArray())
                {
                    if (mb.onEnabled)
                    {
                        mb.onEnabled = false;
                        CallMessage(mb, "OnDisable");
                    }
                }
            }
            foreach (GameObject g in all)
            {
                foreach (Component c in g.components.ToArray())
                {
                    RemoveComponent(c);
                }
                g.destroyed = true;
                objects.Remove(g);
            }
            go.transform.parentTransform?.children.Remove(go.transform);
            go.transform.parentTransform = null;
        }

        internal static void AddInvoke(MonoBehaviour owner, string method, float delay) => invokes.Add((owner, method, Time.time + delay));

        internal static void StartCoroutine(Coroutine co)
        {
            if (Advance(co))
            {
                coroutines.Add(co);
            }
        }

        /// <summary>Runs the routine to its next yield; false when it has ended.</summary>
        static bool Advance(Coroutine co)
        {
            bool more;
            try
            {
                more = co.routine.MoveNext();
            }
            catch (Exception e)
            {
                LogException(e);
                return false;
            }
            if (more)
            {
                // Only WaitForSeconds waits for time here; yield null and any other yielded value,
                // including a nested IEnumerator or Coroutine, resume on the next frame, whereas
                // Unity waits for a nested coroutine to finish before resuming.
                co.resumeAt = co.routine.Current is WaitForSeconds w ? Time.time + w.seconds : Time.time + Time.deltaTime / 2;
            }
            return more;
        }

        static bool Live(MonoBehaviour mb) => !mb.destroyed && mb.onEnabled;

        internal static void Frame(float dt)
        {
            Time.deltaTime = dt;
            Time.time += dt;
            // realtimeSinceStartup advances by the simulated dt here, so it always equals game
            // time; Unity's follows the wall clock.
            Time.realtimeSinceStartup += dt;
            Input.BeginFrame();

            foreach (MonoBehaviour mb in behaviours.ToArray())
            {
                if (Live(mb) && !mb.started)
                {
                    mb.started = true;
                    CallMessage(mb, "Start");
                }
            }

            fixedAccumulator += dt;
            // Catch-up steps are not capped here: a 0.1 s frame runs five FixedUpdate passes.
            // Unity limits the fixed steps per frame by Time.maximumDeltaTime.
            while (fixedAccumulator >= Time.fixedDeltaTime - 1e-5f)
            {
                fixedAccumulator -= Time.fixedDeltaTime;
                Time.deltaTime = Time.fixedDeltaTime;
                foreach (MonoBehaviour mb in behaviours.ToArray())
                {
                    if (Live(mb) && mb.started)
                    {
                        CallMessage(mb, "FixedUpdate");
                    }
                }
                Physics.Step(Time.fixedDeltaTime);
                Time.deltaTime = dt;
            }

            foreach (MonoBehaviour mb in behaviours.ToArray())
            {
                if (Live(mb) && mb.started)
                {
                    CallMessage(mb, "Update");
                }
            }

            foreach (var inv in invokes.Where(i => i.at <= Time.time + 1e-5f).ToList())
            {
                invokes.Remove(inv);
                if (!inv.owner.destroyed)
                {
                    MethodInfo m = Messages.Pick(inv.owner.GetType(), inv.method, null, false);
                    if (m != null)
                    {
                        Call(inv.owner, m, null);
                    }
                }
            }
            foreach (Coroutine co in coroutines.ToArray())
            {
                if (co.owner.destroyed || !co.owner.gameObject.activeInHierarchy)
                {
                    coroutines.Remove(co);
                }
                else if (co.resumeAt <= Time.time + 1e-5f && !Advance(co))
                {
                    coroutines.Remove(co);
                }
            }

            EngineHost.RaiseFrame();
            foreach (Component c in tickers.ToArray())
            {
                if (!c.destroyed && InScene(c.gameObject) && c.gameObject.activeInHierarchy)
                {
                    ((IEngineTick)c).Tick(dt);
                }
            }

            foreach (var td in timedDestroys.Where(d => d.at <= Time.time + 1e-5f).ToList())
            {
                timedDestroys.Remove(td);
                Destroy(td.target, 0);
            }
            FlushDestroy();
            if (pendingScene.HasValue)
            {
                int index = pendingScene.Value;
                pendingScene = null;
                LoadSceneNow(index);
            }
        }

        internal static void RequestScene(int index) => pendingScene = index;

        internal static void LoadSceneNow(int index)
        {
            if (!scenes.TryGetValue(index, out Action build))
            {
                Debug.LogError("Scene with build index " + index + " couldn't be loaded: it is not registered");
                return;
            }
            foreach (GameObject root in SceneObjects().Where(g => g.transform.parent == null && !g.dontDestroyOnLoad))
            {
                Teardown(root);
            }
            pendingDestroy.Clear();
            activeScene = index;
            using (Suspend())
            {
                build();
            }
            foreach (GameObject root in SceneObjects().Where(g => g.transform.parent == null))
            {
                Refresh(root);
            }
        }
    }

    /// <summary>Not Unity API: what the host program (standing in for Unity's player) uses to drive the game.</summary>
    public static class EngineHost
    {
        /// <summary>Raised once a frame after Update, Invokes and coroutines.</summary>
        public static event Action OnFrame;

        internal static void RaiseFrame()
        {
            if (OnFrame == null)
            {
                return;
            }
            foreach (Action a in OnFrame.GetInvocationList())
            {
                try
                {
                    a();
                }
                catch (Exception e)
                {
                    Engine.LogException(e);
                }
            }
        }

        public static void RegisterScene(int buildIndex, Action build) => Engine.scenes[buildIndex] = build;

        /// <summary>Unloads the scene and builds the registered one now; the scene's objects wake when build returns.</summary>
        public static void LoadScene(int buildIndex) => Engine.LoadSceneNow(buildIndex);

        /// <summary>An asset object: it and its children get no lifecycle until instantiated.</summary>
        public static GameObject CreatePrefab(string name)
        {
            var go = new GameObject(name);
            go.isPrefabAsset = true;
            return go;
        }

        public static void Frame(float dt) => Engine.Frame(dt);

        public static void RunSeconds(float seconds)
        {
            int frames = (int)Math.Round(seconds * 60);
            for (int i = 0; i < frames; i++)
            {
                Engine.Frame(1f / 60f);
            }
        }

        public static void SetMouse(Vector3 screenPosition, bool pressed)
        {
            Input.requestedPosition = screenPosition;
            Input.requestedPressed = pressed;
        }

        public static void SetDataPath(string dir) => Application.dataPathOverride = dir;

        /// <summary>The root objects kept across scene loads.</summary>
        public static GameObject[] DontDestroyOnLoadRoots() =>
            Engine.SceneObjects().Where(g => g.transform.parent == null && g.dontDestroyOnLoad).ToArray();
    }

    public static class Time
    {
        public static float deltaTime { get; internal set; }
        public static float time { get; internal set; }
        public static float realtimeSinceStartup { get; internal set; }
        /// <summary>
        /// Fixed at 0.02 and read-only here; in Unity 0.02 is only the default, and fixedDeltaTime
        /// can be set.
        /// </summary>
        public static float fixedDeltaTime => 0.02f;
    }

    /// <summary>The mouse, as the host sets it; button edges are seen for one frame.</summary>
    public static class Input
    {
        internal static Vector3 requestedPosition;
        internal static bool requestedPressed;
        static bool pressed, wasPressed;

        public static Vector3 mousePosition { get; private set; }

        internal static void BeginFrame()
        {
            wasPressed = pressed;
            pressed = requestedPressed;
            mousePosition = requestedPosition;
        }

        /// <summary>
        /// Only button 0 is modelled. Buttons 1 and 2, which Unity reports for the right and middle
        /// mouse buttons, always read false here.
        /// </summary>
        public static bool GetMouseButtonDown(int button) => button == 0 && pressed && !wasPressed;
        public static bool GetMouseButton(int button) => button == 0 && pressed;
        public static bool GetMouseButtonUp(int button) => button == 0 && !pressed && wasPressed;
    }
}

namespace UnityEngine.SceneManagement
{
    public struct Scene
    {
        public int buildIndex { get; internal set; }

        public GameObject[] GetRootGameObjects() =>
            Engine.SceneObjects().Where(g => g.transform.parent == null && !g.dontDestroyOnLoad).ToArray();
    }

    public static class SceneManager
    {
        /// <summary>Takes effect at the end of the frame.</summary>
        public static void LoadScene(int sceneBuildIndex) => Engine.RequestScene(sceneBuildIndex);

        public static Scene GetActiveScene() => new Scene { buildIndex = Engine.activeScene };
    }
}
