// The engine's player loop, for this stand-in: the host and the tests call Engine.RunFrame() to play one frame.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
    public static class Time
    {
        static readonly System.Diagnostics.Stopwatch s_clock = System.Diagnostics.Stopwatch.StartNew();
        public static float time { get; internal set; }
        public static float deltaTime { get; internal set; }
        public static float unscaledTime { get; internal set; }
        public static float unscaledDeltaTime { get; internal set; }
        public static float smoothDeltaTime { get { return deltaTime; } }
        public static float fixedDeltaTime { get; set; } = 0.02f;
        public static float timeScale { get; set; } = 1f;
        public static int frameCount { get; internal set; }
        public static float timeSinceLevelLoad { get { return time; } }
        public static float realtimeSinceStartup { get { return (float)s_clock.Elapsed.TotalSeconds; } }
    }

    public static class Engine
    {
        public enum Phase { Fixed, Update, EndOfFrame }

        class Invocation { public MonoBehaviour owner; public string method; public float at; public float repeat; }

        // The frame's length in game seconds.
        public static float FrameStep = 1f / 30f;

        static readonly List<GameObject> s_objects = new List<GameObject>();
        static readonly List<Invocation> s_invokes = new List<Invocation>();
        static readonly List<KeyValuePair<Object, float>> s_toDestroy = new List<KeyValuePair<Object, float>>();
        static readonly Dictionary<(Type, string), MethodInfo> s_methods = new Dictionary<(Type, string), MethodInfo>();

        // Counts the changes that may make an object live or not (registered, activated, moved, a component added or
        // destroyed), so that a frame's phases reuse the scene's objects and live behaviours until the next change.
        static int s_changes;
        static int s_liveAt = -1;
        static List<MonoBehaviour> s_live;
        internal static void Changed() { s_changes++; }

        internal static void Register(GameObject go) { if (!s_objects.Contains(go)) s_objects.Add(go); Changed(); }
        internal static void Unregister(GameObject go) { s_objects.Remove(go); Changed(); }
        static int s_sceneAt = -1;
        static List<GameObject> s_scene;
        internal static List<GameObject> SceneObjects()
        {
            if (s_sceneAt != s_changes) { s_scene = s_objects.Where(go => !go.m_destroyed && !go.IsAsset).ToList(); s_sceneAt = s_changes; }
            return s_scene;
        }

        // A prefab (asset) that the host or a test builds and registers with Resources: the scene's lifecycle never runs on it.
        public static GameObject CreatePrefab(string name) { return GameObject.CreateAsset(name); }

        static List<MonoBehaviour> LiveBehaviours()
        {
            if (s_liveAt == s_changes) return s_live;
            var list = new List<MonoBehaviour>();
            foreach (var go in s_objects)
                if (go.IsLive)
                    foreach (var c in go.m_components)
                        if (c is MonoBehaviour mb) list.Add(mb);
            s_liveAt = s_changes;
            return s_live = list;
        }

        public static void RunFrame()
        {
            Time.unscaledDeltaTime = FrameStep;
            Time.unscaledTime += FrameStep;
            Time.deltaTime = FrameStep * Time.timeScale;
            Time.time += Time.deltaTime;
            Time.frameCount++;

            foreach (var mb in LiveBehaviours()) Start(mb);
            foreach (var mb in LiveBehaviours()) if (Running(mb)) CallMessage(mb, "FixedUpdate", null, false);
            // One physics step per frame, of the frame's deltaTime (not Time.fixedDeltaTime): FixedUpdate also runs
            // once a frame, so forces added there act for exactly the time that the step covers.
            PhysicsWorld.Step(Time.deltaTime);
            foreach (var mb in LiveBehaviours()) mb.ResumeCoroutines(Phase.Fixed);
            foreach (var mb in LiveBehaviours()) { Start(mb); if (Running(mb)) CallMessage(mb, "Update", null, false); }
            RunInvokes();
            foreach (var mb in LiveBehaviours()) mb.ResumeCoroutines(Phase.Update);
            Animator.UpdateAll(); // the animators' state machines, after the scripts' Update as the engine runs them
            foreach (var mb in LiveBehaviours()) if (Running(mb)) CallMessage(mb, "LateUpdate", null, false);
            foreach (var mb in LiveBehaviours()) if (Running(mb)) CallMessage(mb, "OnGUI", null, false);
            RunDestroys(); // what the frame destroyed is gone before its end (the engine renders, then resumes WaitForEndOfFrame)
            foreach (var mb in LiveBehaviours()) mb.ResumeCoroutines(Phase.EndOfFrame);
            Input.NextFrame();
            RunDestroys();
        }

        public static void RunFrames(int count) { for (int i = 0; i < count; i++) RunFrame(); }

        static bool Running(MonoBehaviour mb) { return !mb.m_destroyed && mb.enabled && mb.gameObject.IsLive; }

        static void Start(MonoBehaviour mb)
        {
            if (mb.m_started || !Running(mb)) return;
            mb.m_started = true;
            if (CallMethod(mb, "Start", null, false) is System.Collections.IEnumerator routine) mb.StartCoroutine(routine);
        }

        // OnApplicationPause(bool) and OnApplicationQuit, as the phone sends them.
        public static void Pause(bool paused) { foreach (var mb in LiveBehaviours()) CallMessage(mb, "OnApplicationPause", paused, true); }
        public static void Quit() { foreach (var mb in LiveBehaviours()) CallMessage(mb, "OnApplicationQuit", null, false); }

        // Destroys every scene object at once and sets the clock back: a fresh scene (for tests).
        public static void Reset()
        {
            foreach (var go in s_objects.ToList()) if (go.transform.parent == null) go.DestroyNow();
            s_objects.Clear(); s_invokes.Clear(); s_toDestroy.Clear(); Changed();
            PhysicsWorld.Reset();
            Time.time = Time.unscaledTime = 0f; Time.frameCount = 0;
        }

        internal static void ScheduleDestroy(Object obj, float at) { s_toDestroy.Add(new KeyValuePair<Object, float>(obj, at)); }

        static void RunDestroys()
        {
            foreach (var pair in s_toDestroy.ToList())
            {
                if (pair.Value > Time.time) continue;
                s_toDestroy.Remove(pair);
                pair.Key.DestroyNow();
            }
        }

        internal static void AddInvoke(MonoBehaviour owner, string method, float delay, float repeat)
        {
            s_invokes.Add(new Invocation { owner = owner, method = method, at = Time.time + delay, repeat = repeat });
        }
        internal static void CancelInvokes(MonoBehaviour owner, string method) { s_invokes.RemoveAll(i => i.owner == owner && (method == null || i.method == method)); }
        internal static bool IsInvoking(MonoBehaviour owner, string method) { return s_invokes.Any(i => i.owner == owner && (method == null || i.method == method)); }

        static void RunInvokes()
        {
            foreach (var inv in s_invokes.OrderBy(i => i.at).ToList())
            {
                if (inv.at > Time.time || !s_invokes.Contains(inv)) continue;
                if (inv.owner.m_destroyed) { s_invokes.Remove(inv); continue; }
                if (inv.repeat > 0f) inv.at += inv.repeat; else s_invokes.Remove(inv);
                CallMessage(inv.owner, inv.method, null, false);
            }
        }

        static MethodInfo FindMethod(Type type, string name, bool withArgument)
        {
            if (s_methods.TryGetValue((type, name + withArgument), out var m)) return m;
            const BindingFlags flags = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly;
            for (Type t = type; t != null && m == null; t = t.BaseType)
            {
                var candidates = t.GetMethods(flags).Where(x => x.Name == name && x.GetParameters().Length <= 1).ToList();
                m = candidates.FirstOrDefault(x => x.GetParameters().Length == (withArgument ? 1 : 0)) ?? candidates.FirstOrDefault();
            }
            return s_methods[(type, name + withArgument)] = m;
        }

        // Calls a method by name as the engine's messages do; returns what it returned, or null.
        internal static object CallMethod(MonoBehaviour target, string name, object value, bool withArgument)
        {
            var m = FindMethod(target.GetType(), name, withArgument);
            if (m == null) return null;
            var parameters = m.GetParameters();
            object[] args = parameters.Length == 0 ? null : new[] { value ?? (parameters[0].ParameterType.IsValueType ? Activator.CreateInstance(parameters[0].ParameterType) : null) };
            try { return m.Invoke(target, args); }
            catch (TargetInvocationException e) { Debug.LogException(e.InnerException ?? e); return null; }
        }

        // A message: a method returning IEnumerator runs as a coroutine. Returns whether the target has the method.
        internal static bool CallMessage(MonoBehaviour target, string name, object value, bool withArgument)
        {
            if (FindMethod(target.GetType(), name, withArgument) == null) return false;
            var result = CallMethod(target, name, value, withArgument);
            if (result is System.Collections.IEnumerator routine && target.gameObject.activeInHierarchy) target.StartCoroutine(routine);
            return true;
        }

        internal static Type FindType(string name)
        {
            foreach (var asm in AppDomain.CurrentDomain.GetAssemblies())
            {
                var t = asm.GetType(name) ?? asm.GetType("UnityEngine." + name);
                if (t != null) return t;
            }
            return null;
        }
    }
}
