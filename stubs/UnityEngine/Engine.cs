// Stand-in for what the Unity player does itself: the frame loop (Start, FixedUpdate, Update,
// coroutines, Invoke, LateUpdate, OnGUI, end-of-frame destruction), SendMessage, Instantiate's deep
// clone, scene loading and Time. `Host` at the bottom is NOT Unity API: it is the hook a host (the
// example, a test) uses to play the Unity player's part.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Text;

namespace UnityEngine
{
    public static class Time
    {
        internal static bool s_InFixed;
        internal static float s_DeltaTime;
        public static float deltaTime { get { return s_InFixed ? fixedDeltaTime : s_DeltaTime; } }
        public static float fixedDeltaTime { get; set; } = 0.02f;
        /// <summary>
        /// This getter never switches clocks. Inside FixedUpdate it still returns the frame's time,
        /// where Unity returns Time.fixedTime.
        /// </summary>
        public static float time { get; internal set; }
        public static float timeScale { get; set; } = 1f;
        public static int frameCount { get; internal set; }
    }

    internal static class Engine
    {
        internal static int Building;
        static readonly List<GameObject> s_Objects = new List<GameObject>();
        static readonly List<(Object obj, float at)> s_DestroyQueue = new List<(Object, float)>();
        static readonly List<Coroutine> s_Coroutines = new List<Coroutine>();
        class Invocation { public MonoBehaviour target; public string method; public float at; public bool cancelled; }
        static readonly List<Invocation> s_Invokes = new List<Invocation>();
        static readonly Dictionary<(Type, string), MethodInfo> s_Methods = new Dictionary<(Type, string), MethodInfo>();
        static float s_FixedAccumulator;
        internal static string s_PendingScene;

        internal static IEnumerable<GameObject> Live() { return s_Objects.Where(g => !g.m_Destroyed).ToList(); }
        internal static void Register(GameObject go) { s_Objects.Add(go); }

        // ---------- reflection helpers ----------
        internal static MethodInfo FindMethod(Type type, string name)
        {
            if (s_Methods.TryGetValue((type, name), out MethodInfo found)) return found;
            for (Type t = type; t != null && t != typeof(MonoBehaviour); t = t.BaseType)
            {
                found = t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly)
                    .Where(m => m.Name == name && m.GetParameters().Length <= 1 && !m.IsGenericMethodDefinition)
                    .OrderBy(m => m.GetParameters().Length).FirstOrDefault();
                if (found != null) break;
            }
            s_Methods[(type, name)] = found;
            return found;
        }
        static void Call(MonoBehaviour mb, string name)
        {
            MethodInfo m = FindMethod(mb.GetType(), name);
            if (m == null || m.GetParameters().Length != 0) return;
            Guard(() =>
            {
                object result = m.Invoke(mb, null);
                if (result is IEnumerator routine && (name == "Start")) StartCoroutine(mb, routine);
            });
        }
        internal static void Guard(Action a)
        {
            try { a(); }
            catch (TargetInvocationException e) { Debug.LogException(e.InnerException ?? e); }
            catch (Exception e) { Debug.LogException(e); }
        }

        internal static void SendMessage(GameObject go, string name, object value, bool hasValue, SendMessageOptions options)
        {
            bool received = false;
            if (go.activeInHierarchy || !go.m_Live)
            {
                foreach (MonoBehaviour mb in go.m_Components.OfType<MonoBehaviour>().ToList())
                {
                    if (mb.m_Destroyed) continue;
                    MethodInfo m = FindMethod(mb.GetType(), name);
                    if (m == null) continue;
                    received = true;
                    ParameterInfo[] ps = m.GetParameters();
                    if (ps.Length == 1 && !hasValue)
                    {
                        Debug.LogError("Failed to call function " + name + " of class " + mb.GetType().Name + "\nCalling function " + name + " with no parameters but the function requires 1.");
                        continue;
                    }
                    Type pt = ps.Length == 1 ? ps[0].ParameterType : null;
                    if (pt != null && pt.IsByRef) pt = pt.GetElementType();
                    if (pt != null && value != null && !pt.IsInstanceOfType(value))
                    {
                        Debug.LogError("Failed to call function " + name + " of class " + mb.GetType().Name + "\nCalling function " + name + " with the wrong argument type " + value.GetType().Name);
                        continue;
                    }
                    object[] args = ps.Length == 1 ? new[] { value } : null;
                    Guard(() => m.Invoke(mb, args));
                }
            }
            if (!received && options == SendMessageOptions.RequireReceiver)
                Debug.LogError("SendMessage " + name + " has no receiver!");
        }

        // ---------- life cycle ----------
        internal static List<(MonoBehaviour mb, bool active)> ActiveStates(GameObject root)
        {
            var list = new List<(MonoBehaviour, bool)>();
            if (!root.m_Live) return list;
            foreach (MonoBehaviour mb in root.GetComponentsInChildren<MonoBehaviour>(true))
                list.Add((mb, mb.gameObject.activeInHierarchy));
            return list;
        }
        internal static void ApplyActiveChanges(List<(MonoBehaviour mb, bool active)> before)
        {
            foreach (var (mb, was) in before)
            {
                if (mb.m_Destroyed) continue;
                bool now = mb.gameObject.activeInHierarchy;
                if (now && !was) Activate(mb);
                else if (!now && was) Deactivate(mb, true);
            }
        }
        static void Activate(MonoBehaviour mb)
        {
            if (!mb.m_Awoken) { mb.m_Awoken = true; Call(mb, "Awake"); }
            if (mb.enabled && !mb.m_OnEnableCalled && !mb.m_Destroyed && mb.gameObject.activeInHierarchy)
            {
                mb.m_OnEnableCalled = true; Call(mb, "OnEnable");
            }
        }
        static void Deactivate(MonoBehaviour mb, bool stopCoroutines)
        {
            if (stopCoroutines) mb.StopAllCoroutines();
            if (mb.m_OnEnableCalled) { mb.m_OnEnableCalled = false; Call(mb, "OnDisable"); }
        }
        internal static void ComponentAdded(Component c)
        {
            if (c is MonoBehaviour mb && c.gameObject.activeInHierarchy) Activate(mb);
        }
        internal static void EnabledChanged(MonoBehaviour mb)
        {
            if (!mb.gameObject.m_Live || !mb.gameObject.activeInHierarchy || mb.m_Destroyed) return;
            if (mb.enabled) Activate(mb); else Deactivate(mb, false);
        }
        static void ActivateTree(GameObject go)
        {
            if (!go.activeInHierarchy) return;
            foreach (MonoBehaviour mb in go.m_Components.OfType<MonoBehaviour>().ToList()) if (!mb.m_Destroyed) Activate(mb);
            foreach (Transform child in go.transform.m_Children.ToList()) ActivateTree(child.gameObject);
        }
        static void MakeLive(GameObject go)
        {
            go.m_Live = true;
            Register(go);
            foreach (Transform child in go.transform.m_Children) MakeLive(child.gameObject);
        }

        // ---------- destruction ----------
        internal static void QueueDestroy(Object obj, float t) { s_DestroyQueue.Add((obj, Time.time + t)); }
        internal static void DestroyNow(Object obj)
        {
            if (obj == null) return;
            if (obj is GameObject go)
            {
                foreach (Transform child in go.transform.m_Children.ToList()) DestroyNow(child.gameObject);
                // As in Unity, each component's OnDestroy still finds the others on the object.
                List<Component> components = go.m_Components.Where(c => !(c is Transform)).ToList();
                foreach (Component c in components) WillDestroy(c);
                foreach (Component c in components) { c.m_Destroyed = true; go.m_Components.Remove(c); }
                if (go.transform.m_Parent != null) go.transform.m_Parent.m_Children.Remove(go.transform);
                go.m_Destroyed = true;
                go.transform.m_Destroyed = true;
                s_Objects.Remove(go);
            }
            else if (obj is Component c)
            {
                // Unity logs an error when asked to destroy a Transform component. This stub
                // returns without logging anything.
                if (c is Transform) return;
                WillDestroy(c);
                c.m_Destroyed = true;
                c.gameObject.m_Components.Remove(c);
            }
            else obj.m_Destroyed = true;
        }
        static void WillDestroy(Component c)
        {
            if (c is MonoBehaviour mb)
            {
                mb.StopAllCoroutines();
                CancelInvoke(mb);
                if (mb.gameObject.m_Live)
                {
                    Deactivate(mb, false);
                    if (mb.m_Awoken) Call(mb, "OnDestroy");
                }
            }
        }
        static void ProcessDestroyQueue()
        {
            var due = s_DestroyQueue.Where(d => d.at <= Time.time + 1e-6f).ToList();
            foreach (var d in due) s_DestroyQueue.Remove(d);
            foreach (var d in due) if (d.obj) DestroyNow(d.obj);
        }

        // ---------- coroutines and Invoke ----------
        internal static Coroutine StartCoroutine(MonoBehaviour mb, IEnumerator routine)
        {
            if (routine == null) return null;
            if (!mb.gameObject.activeInHierarchy)
            {
                Debug.LogError("Coroutine couldn't be started because the the game object '" + mb.name + "' is inactive!");
                return null;
            }
            var co = new Coroutine { m_Routine = routine, m_Owner = mb };
            mb.m_Coroutines.Add(co);
            s_Coroutines.Add(co);
            Advance(co);
            return co;
        }
        static void Advance(Coroutine co)
        {
            bool more = false;
            Guard(() => { more = co.m_Routine.MoveNext(); });
            if (co.m_Done) return;
            if (!more) { Finish(co); return; }
            object y = co.m_Routine.Current;
            co.m_YieldFrame = Time.frameCount;
            co.m_Waiting = y;
        }
        static void Finish(Coroutine co)
        {
            co.m_Done = true;
            co.m_Owner.m_Coroutines.Remove(co);
            s_Coroutines.Remove(co);
        }
        static void RunCoroutines()
        {
            foreach (Coroutine co in s_Coroutines.ToList())
            {
                if (co.m_Done || co.m_Owner.m_Destroyed) { Finish(co); continue; }
                object w = co.m_Waiting;
                // Only an unfinished Coroutine holds a routine back here. Any other yielded value,
                // including WaitForSeconds, WaitForFixedUpdate, WaitForEndOfFrame or a nested
                // IEnumerator, resumes on the next frame. Unity waits out the time, the fixed step
                // or the end of the frame, and runs a yielded IEnumerator as a nested routine.
                if (co.m_YieldFrame >= Time.frameCount) continue;
                if (w is Coroutine inner && !inner.m_Done) continue;
                Advance(co);
            }
        }
        internal static void Invoke(MonoBehaviour mb, string method, float delay)
        {
            s_Invokes.Add(new Invocation { target = mb, method = method, at = Time.time + delay });
        }
        internal static void CancelInvoke(MonoBehaviour mb)
        {
            foreach (Invocation i in s_Invokes) if (i.target == (object)mb) i.cancelled = true;
            s_Invokes.RemoveAll(i => i.cancelled);
        }
        static readonly List<(float at, Object owner, Action action)> s_Timers = new List<(float, Object, Action)>();
        /// <summary>Runs the action after the delay (scaled time), unless the owner is destroyed by then.</summary>
        internal static void After(float delay, Object owner, Action action) { s_Timers.Add((Time.time + delay, owner, action)); }
        static void RunInvokes()
        {
            foreach (var t in s_Timers.Where(t => Time.time + 1e-6f >= t.at).ToList())
            {
                s_Timers.Remove(t);
                if (t.owner) Guard(t.action);
            }
            foreach (Invocation i in s_Invokes.ToList())
            {
                if (i.cancelled || Time.time + 1e-6f < i.at) continue;
                if (i.target.m_Destroyed) { i.cancelled = true; continue; }
                i.cancelled = true;
                // Call silently skips a method that is missing or takes a parameter, where Unity's
                // Invoke logs that the method couldn't be called.
                Call(i.target, i.method);
            }
            s_Invokes.RemoveAll(i => i.cancelled);
        }

        // ---------- the frame ----------
        static List<MonoBehaviour> Running()
        {
            var list = new List<MonoBehaviour>();
            foreach (GameObject go in s_Objects.ToList())
                if (!go.m_Destroyed && go.activeInHierarchy)
                    foreach (Component c in go.m_Components.ToList())
                        if (c is MonoBehaviour mb && mb.enabled && !mb.m_Destroyed) list.Add(mb);
            return list;
        }
        static void Each(string callback) { Each(callback, Running()); }
        static void Each(string callback, List<MonoBehaviour> running)
        {
            foreach (MonoBehaviour mb in running)
                if (FindMethod(mb.GetType(), callback) != null && mb.m_Started && !mb.m_Destroyed && mb.enabled && mb.gameObject.activeInHierarchy) Call(mb, callback);
        }
        // Until none is waiting: what a Start makes gets its own Start in the same pass.
        static void RunStarts()
        {
            for (bool more = true; more;)
            {
                more = false;
                foreach (MonoBehaviour mb in Running())
                    if (!mb.m_Started && mb.m_Awoken && !mb.m_Destroyed && mb.enabled && mb.gameObject.activeInHierarchy)
                    {
                        mb.m_Started = more = true; Call(mb, "Start");
                    }
            }
        }
        internal static void Frame(float dt)
        {
            // The frame's delta is used in full, however large. Unity caps it at
            // Time.maximumDeltaTime, a third of a second by default, which also limits how many
            // FixedUpdate steps one frame can run.
            Time.s_DeltaTime = dt * Time.timeScale;
            Time.time += Time.s_DeltaTime;
            Time.frameCount++;
            Input.BeginFrame();
            RunStarts();
            s_FixedAccumulator += Time.s_DeltaTime;
            List<MonoBehaviour> fixedUpdates = Running().Where(mb => FindMethod(mb.GetType(), "FixedUpdate") != null).ToList();
            while (s_FixedAccumulator >= Time.fixedDeltaTime - 1e-6f)
            {
                s_FixedAccumulator -= Time.fixedDeltaTime;
                Time.s_InFixed = true;
                try
                {
                    Each("FixedUpdate", fixedUpdates);
                    Guard(() => Physics.Simulate(Time.fixedDeltaTime));
                }
                finally { Time.s_InFixed = false; }
            }
            RunStarts();
            Each("Update");
            RunInvokes();
            RunCoroutines();
            Each("LateUpdate");
            // OnGUI runs once per frame here. Unity calls it once per GUI event, which means at
            // least a layout pass and a repaint pass each frame.
            Each("OnGUI");
            ProcessDestroyQueue();
            Screen.EndFrame();
            if (s_PendingScene != null) LoadPendingScene();
        }

        // ---------- Instantiate ----------
        internal static Object Clone(Object original, Vector3? position, Quaternion? rotation, Transform parent)
        {
            if (original == null) throw new ArgumentException("The Object you want to instantiate is null.");
            GameObject source = original as GameObject ?? (original as Component)?.gameObject;
            if (source == null)
            {
                // An object that is neither a GameObject nor a Component is copied field by field
                // with MemberwiseClone, so arrays, lists and other reference fields stay shared
                // with the original. Unity's Instantiate copies the serialized data into new ones.
                var copy = (Object)typeof(object).GetMethod("MemberwiseClone", BindingFlags.Instance | BindingFlags.NonPublic).Invoke(original, null);
                copy.name = original.name + "(Clone)";
                return copy;
            }
            var map = new Dictionary<Object, Object>();
            GameObject clone = CloneTree(source, map);
            clone.name = source.name + "(Clone)";
            foreach (var pair in map.ToList())
                if (pair.Key is Component from && !(from is Transform && from.GetType() == typeof(Transform)))
                    Serialization.CopyFields(from, (Component)pair.Value, map);
            Transform t = clone.transform;
            if (parent != null) t.SetParent(parent, false);
            if (position.HasValue) { t.position = position.Value; t.rotation = rotation.Value; }
            MakeLive(clone);
            ActivateTree(clone);
            return original is GameObject ? clone : map[original];
        }
        static GameObject CloneTree(GameObject source, Dictionary<Object, Object> map)
        {
            var go = new GameObject(source.name, false);
            go.m_ActiveSelf = source.m_ActiveSelf;
            go.layer = source.layer;
            go.tag = source.tag;
            if (source.transform is RectTransform) Serialization.UseRectTransform(go);
            map[source] = go;
            map[source.transform] = go.transform;
            go.transform.m_LocalPosition = source.transform.m_LocalPosition;
            go.transform.m_LocalRotation = source.transform.m_LocalRotation;
            go.transform.m_LocalScale = source.transform.m_LocalScale;
            foreach (Component c in source.m_Components)
            {
                if (c is Transform || c.m_Destroyed) continue;
                var copy = (Component)Activator.CreateInstance(c.GetType(), true);
                go.AttachComponent(copy);
                if (c is Behaviour b) ((Behaviour)copy).enabled = b.enabled;
                map[c] = copy;
            }
            if (source.transform is RectTransform) Serialization.CopyFields(source.transform, go.transform, map);
            foreach (Transform child in source.transform.m_Children)
            {
                if (child.m_Destroyed) continue;
                GameObject cc = CloneTree(child.gameObject, map);
                cc.transform.m_Parent = go.transform;
                go.transform.m_Children.Add(cc.transform);
            }
            return go;
        }

        // ---------- scenes ----------
        internal static string s_CurrentScene = "";
        // While a scene builder runs, new objects wait here, as a scene file's objects do, so that the
        // builder sets their fields before Awake.
        internal static List<GameObject> s_SceneObjects;
        internal static readonly Dictionary<string, Action> s_SceneBuilders = new Dictionary<string, Action>();
        internal static void LoadPendingScene()
        {
            string name = s_PendingScene;
            s_PendingScene = null;
            foreach (GameObject go in s_Objects.ToList())
                if (go.transform.m_Parent == null && !go.m_Persistent && !go.m_Destroyed) DestroyNow(go);
            // Clearing the queue drops pending Destroy calls, including delayed ones aimed at
            // DontDestroyOnLoad objects that survive the load. In Unity those still run when their
            // time comes.
            s_DestroyQueue.Clear();
            s_CurrentScene = name;
            if (s_SceneBuilders.TryGetValue(name, out Action build))
            {
                s_SceneObjects = new List<GameObject>();
                try { build(); }
                finally
                {
                    List<GameObject> roots = s_SceneObjects.Where(g => g.transform.parent == null && !g.m_Destroyed).ToList();
                    s_SceneObjects = null;
                    foreach (GameObject go in roots) MakeLive(go);
                    foreach (GameObject go in roots) ActivateTree(go);
                }
            }
            SceneManagement.SceneManager.RaiseLoaded(name);
        }

        internal static void Reset()
        {
            foreach (GameObject go in s_Objects.ToList()) if (!go.m_Destroyed && go.transform.m_Parent == null) DestroyNow(go);
            s_Objects.Clear(); s_DestroyQueue.Clear(); s_Coroutines.Clear(); s_Invokes.Clear(); s_Timers.Clear();
            s_SceneBuilders.Clear();
            s_PendingScene = null; s_CurrentScene = ""; s_FixedAccumulator = 0;
            Time.time = 0; Time.frameCount = 0; Time.timeScale = 1f;
            Time.s_DeltaTime = 0;
        }
    }

    /// <summary>NOT Unity API: the host's side of the Unity player, for the example and the tests.</summary>
    public static partial class Host
    {
        public static readonly List<string> Logs = new List<string>();
        public static readonly List<Exception> Exceptions = new List<Exception>();
        public static bool Echo = true;
        public static bool QuitRequested;
        internal static void Write(string line) { Logs.Add(line); if (Echo) Console.WriteLine(line); }

        public static void Step(float deltaTime = 1f / 60f) { Engine.Frame(deltaTime); }
        public static void Run(int frames, float deltaTime = 1f / 60f) { for (int i = 0; i < frames; i++) Engine.Frame(deltaTime); }
        public static void RunSeconds(float seconds, float deltaTime = 1f / 60f) { Run(Mathf.CeilToInt(seconds / deltaTime), deltaTime); }
        /// <summary>What a scene file would hold: the builder creates the scene's root objects when it loads.</summary>
        public static void DefineScene(string name, Action build) { Engine.s_SceneBuilders[name] = build; }
        /// <summary>Sets a field as a scene file or the inspector would, private [SerializeField] ones included.</summary>
        public static void Set(object target, string field, object value)
        {
            MemberInfo m = Serialization.Member(target.GetType(), field) ?? throw new ArgumentException("No field " + field);
            if (m is FieldInfo f) f.SetValue(target, value); else ((PropertyInfo)m).SetValue(target, value);
        }
        /// <summary>Loads a scene at once, as the player does at start-up.</summary>
        public static void Open(string scene) { Engine.s_PendingScene = scene; Engine.LoadPendingScene(); }

        public static void Reset(int seed = 1)
        {
            Engine.Reset();
            Logs.Clear(); Exceptions.Clear(); QuitRequested = false;
            Resources.ClearCache();
            Input.Reset();
            Physics.Reset();
            Cursor.lockState = CursorLockMode.None; Cursor.visible = true;
            Screen.Reset();
            Random.InitState(seed);
            AkSoundEngine.Reset();
            XInputDotNetPure.GamePad.Reset();
            RenderSettings.Reset();
            EventSystems.EventSystem.Reset();
            SceneManagement.SceneManager.Reset();
        }

        public static void Press(KeyCode key) { Input.s_Held.Add(key); }
        public static void Release(KeyCode key) { Input.s_Held.Remove(key); }
        public static void SetAxis(string axis, float value) { Input.SetAxis(axis, value); }

        /// <summary>Every scene object with its position and components, one line each.</summary>
        public static string DumpScene()
        {
            var sb = new StringBuilder();
            foreach (GameObject go in Engine.Live().Where(g => g.transform.parent == null)) Dump(go, 0, sb);
            return sb.ToString();
        }
        static void Dump(GameObject go, int depth, StringBuilder sb)
        {
            sb.Append(' ', depth * 2).Append(go.name).Append(go.activeSelf ? "" : " [inactive]").Append(' ').Append(go.transform.position)
              .Append(" : ").AppendLine(string.Join(", ", go.m_Components.Where(c => !(c is Transform)).Select(c => c is UI.Text t && t.text != "" ? "Text \"" + t.text + "\"" : c is CanvasGroup g && g.alpha == 0 ? "CanvasGroup (hidden)" : c.GetType().Name)));
            foreach (Transform child in go.transform.m_Children.ToList()) Dump(child.gameObject, depth + 1, sb);
        }
    }
}

namespace UnityEngine.SceneManagement
{
    public struct Scene
    {
        public string name { get; internal set; }
        public int buildIndex { get; internal set; }
    }
    public enum LoadSceneMode { Single, Additive }

    public static class SceneManager
    {
        public static event Action<Scene, LoadSceneMode> sceneLoaded;
        /// <summary>
        /// The event always reports LoadSceneMode.Single, because this stub's LoadScene overloads
        /// take no mode and never load additively.
        /// </summary>
        internal static void RaiseLoaded(string name) { sceneLoaded?.Invoke(GetActiveScene(), LoadSceneMode.Single); }
        public static Scene GetActiveScene()
        {
            return new Scene { name = Engine.s_CurrentScene, buildIndex = ProjectSettings.Scenes.IndexOf(Engine.s_CurrentScene) };
        }
        public static void LoadScene(string sceneName)
        {
            if (!ProjectSettings.Scenes.Contains(sceneName))
            {
                Debug.LogError("Scene '" + sceneName + "' couldn't be loaded because it has not been added to the build settings.");
                return;
            }
            Engine.s_PendingScene = sceneName;
        }
        public static void LoadScene(int sceneBuildIndex)
        {
            if (sceneBuildIndex < 0 || sceneBuildIndex >= ProjectSettings.Scenes.Count)
            {
                Debug.LogError("Scene with build index " + sceneBuildIndex + " couldn't be loaded because it has not been added to the build settings.");
                return;
            }
            Engine.s_PendingScene = ProjectSettings.Scenes[sceneBuildIndex];
        }
        internal static void Reset() { sceneLoaded = null; }
    }
}
