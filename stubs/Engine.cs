// Stand-in for the Unity engine: the player loop, lifecycle calls, coroutines, time, input and scenes.
// Host is the engine's side that the example and the tests drive: it registers and loads scenes,
// runs frames and feeds input.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;
using UnityEngine.SceneManagement;

namespace UnityEngine
{
    public static class Host
    {
        static readonly List<GameObject> objects = new List<GameObject>();
        static readonly List<Coroutine> coroutines = new List<Coroutine>();
        static readonly List<KeyValuePair<Object, double>> destroys = new List<KeyValuePair<Object, double>>();
        static readonly Dictionary<int, KeyValuePair<string, Action>> scenes = new Dictionary<int, KeyValuePair<string, Action>>();
        static readonly Dictionary<string, MethodInfo> methods = new Dictionary<string, MethodInfo>();
        static Scene? pendingScene;
        static double frameTime, fixedTime, fixedLag, now;
        internal static bool loading, endOfFrame;
        internal static Scene activeScene;

        /// <summary>Unscaled seconds that one frame lasts.</summary>
        public static float FrameTime = 1f / 60f;
        /// <summary>Exceptions thrown by scripts; each is also printed, and the frame goes on, as in the engine.</summary>
        public static readonly List<Exception> Errors = new List<Exception>();

        internal static void Register(GameObject go) { objects.Add(go); }
        public static IEnumerable<GameObject> SceneObjects
        {
            get { foreach (var go in objects.ToArray()) if (!go.destroyed) yield return go; }
        }

        // ---- scenes ----
        public static void RegisterScene(int buildIndex, string name, Action build)
        {
            scenes[buildIndex] = new KeyValuePair<string, Action>(name, build);
        }
        /// <summary>
        /// An index that was never registered throws KeyNotFoundException here, whereas Unity logs
        /// an error and loads nothing.
        /// </summary>
        internal static Scene SceneFor(int index) { return new Scene(scenes[index].Key, index); }
        internal static Scene SceneFor(string name)
        {
            foreach (var s in scenes) if (s.Value.Key == name) return new Scene(name, s.Key);
            // An unregistered name throws here, whereas Unity's SceneManager.LoadScene logs an
            // error and loads nothing.
            throw new ArgumentException("Scene '" + name + "' is not registered");
        }
        internal static void RequestLoad(Scene s) { pendingScene = s; }
        public static void LoadScene(int buildIndex) { Load(SceneFor(buildIndex)); }

        static void Load(Scene s)
        {
            pendingScene = null;
            // Unloading only flags the objects as destroyed: no OnDisable or OnDestroy runs,
            // unlike Unity, which calls both on the objects of a scene it unloads.
            foreach (var go in objects.ToArray()) MarkDestroyed(go);
            objects.Clear();
            coroutines.Clear();
            destroys.Clear();
            Physics.Clear();
            activeScene = s;
            loading = true;
            try { scenes[s.buildIndex].Value(); }
            finally { loading = false; }
            foreach (var go in objects.ToArray())
                if (go.transform.parent == null && go.activeInHierarchy) ActivationChanged(go, true);
        }

        /// <summary>Clears every object, the time, the input and the errors, for a fresh start.</summary>
        public static void Reset()
        {
            foreach (var go in objects.ToArray()) MarkDestroyed(go);
            objects.Clear(); coroutines.Clear(); destroys.Clear(); Errors.Clear();
            Physics.Clear();
            pendingScene = null;
            frameTime = fixedTime = fixedLag = now = 0;
            Time.Reset();
            Input.Reset();
        }

        /// <summary>Turns a scene object into a prefab: an inactive template whose copies start active.</summary>
        public static GameObject Prefab(GameObject go)
        {
            go.activeSelfValue = false;
            go.isPrefab = true;
            return go;
        }

        // ---- the frame ----
        public static void Run(float seconds)
        {
            int frames = (int)Math.Round(seconds / FrameTime);
            for (int i = 0; i < frames; i++) Frame();
        }

        public static void Frame()
        {
            Time.unscaledDeltaTime = FrameTime;
            // Real time advances by exactly FrameTime per Frame rather than with the wall clock as
            // in Unity, so WaitForSecondsRealtime counts whole frames.
            Time.realtimeSinceStartup += FrameTime;
            Input.BeginFrame();
            double scaled = FrameTime * (double)Time.timeScale;
            fixedLag += scaled;
            // Nothing caps how many fixed steps one frame may run, unlike Unity, which limits the
            // catch-up through Time.maximumDeltaTime; a large timeScale runs every owed step.
            while (fixedLag >= Time.fixedDeltaTime - 1e-9)
            {
                fixedLag -= Time.fixedDeltaTime;
                fixedTime += Time.fixedDeltaTime;
                SetTime(fixedTime, Time.fixedDeltaTime);
                RunStarts();
                Broadcast("FixedUpdate");
                Physics.ContactPass();
            }
            frameTime += scaled;
            SetTime(Math.Max(frameTime, fixedTime), (float)scaled);
            RunStarts();
            Broadcast("Update");
            ResumeCoroutines();
            Broadcast("LateUpdate");
            endOfFrame = true;
            ResumeCoroutines();
            endOfFrame = false;
            coroutines.RemoveAll(c => c.done);
            ProcessDestroys();
            Time.frameCount++;
            if (pendingScene.HasValue) Load(pendingScene.Value);
        }

        static void SetTime(double t, float dt) { now = t; Time.time = (float)t; Time.deltaTime = dt; }

        static List<Behaviour> Live()
        {
            var list = new List<Behaviour>();
            foreach (var go in objects.ToArray())
                if (!go.destroyed && go.activeInHierarchy)
                    foreach (var c in go.components.ToArray())
                        if (c is Behaviour b) list.Add(b);
            return list;
        }
        static bool Running(Behaviour b) { return !b.destroyed && b.enabledValue && b.gameObject.activeInHierarchy; }

        static void RunStarts()
        {
            for (bool any = true; any;)
            {
                any = false;
                foreach (var b in Live())
                    if (b.awoken && !b.started && Running(b)) { b.started = true; any = true; Call(b, "Start"); }
            }
        }

        static void Broadcast(string method)
        {
            foreach (var b in Live()) if (b.started && Running(b)) Call(b, method);
        }

        // ---- lifecycle ----
        internal static MethodInfo FindMethod(Type type, string name, int args)
        {
            string key = type.FullName + ":" + name + ":" + args;
            MethodInfo found;
            if (methods.TryGetValue(key, out found)) return found;
            for (var t = type; t != null && found == null; t = t.BaseType)
                foreach (var m in t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                    if (m.Name == name && m.GetParameters().Length == args) { found = m; break; }
            return methods[key] = found;
        }

        internal static void Call(Component c, string method, object arg = null)
        {
            var m = FindMethod(c.GetType(), method, arg == null ? 0 : 1);
            if (m == null) return;
            object result = Invoke(m, c, arg == null ? null : new[] { arg });
            // Any message whose method returns an IEnumerator is started as a coroutine, Update
            // and Awake included, whereas Unity refuses Update and Awake as coroutines and reports
            // an error.
            if (result is IEnumerator e && c is MonoBehaviour mb) StartCoroutine(mb, e);
        }

        static object Invoke(MethodInfo m, object target, object[] args)
        {
            try { return m.Invoke(target, args); }
            catch (TargetInvocationException e) { Report(e.InnerException); return null; }
        }

        internal static void Report(Exception e)
        {
            Errors.Add(e);
            Console.Error.WriteLine(e.GetType().Name + ": " + e.Message + Environment.NewLine + e.StackTrace);
        }

        /// <summary>Calls a message such as OnTriggerEnter on every script of the object.</summary>
        internal static void Send(GameObject go, string method, object arg)
        {
            foreach (var c in go.components.ToArray())
                if (c is MonoBehaviour && !c.destroyed) Call(c, method, arg);
        }

        internal static void Awaken(Component c)
        {
            if (!(c is Behaviour b)) return;
            if (!b.awoken) { b.awoken = true; Call(b, "Awake"); }
            if (b.enabledValue && b.gameObject.activeInHierarchy && !b.destroyed) Call(b, "OnEnable");
        }

        // Awake and OnEnable, or OnDisable, for the object and each child that follows its activation.
        internal static void ActivationChanged(GameObject go, bool active)
        {
            if (loading || go.destroyed) return;
            foreach (var c in go.components.ToArray())
            {
                if (active) Awaken(c);
                else if (c is Behaviour b && b.awoken && b.enabledValue) Call(b, "OnDisable");
            }
            if (!active) StopCoroutines(go, null);
            foreach (var child in go.transform.children.ToArray())
                if (child.gameObject.activeSelfValue) ActivationChanged(child.gameObject, active);
        }

        // ---- coroutines ----
        internal static Coroutine StartCoroutine(MonoBehaviour owner, IEnumerator routine)
        {
            if (!owner.gameObject.activeInHierarchy)
            {
                Console.Error.WriteLine("StartCoroutine on " + owner.name + ": the object is not active, so nothing runs");
                return null;
            }
            var c = new Coroutine(owner, routine);
            coroutines.Add(c);
            Step(c);
            return c;
        }

        static void Step(Coroutine c)
        {
            bool more;
            try { more = c.routine.MoveNext(); }
            catch (Exception e) { Report(e); more = false; }
            if (!more) { c.done = true; return; }
            c.wait = c.routine.Current;
            c.frame = Time.frameCount;
            c.since = now;
            c.sinceReal = Time.realtimeSinceStartup;
            if (c.wait is IEnumerator nested) c.wait = StartCoroutine(c.owner, nested);
        }

        static bool Ready(Coroutine c)
        {
            object w = c.wait;
            if (w is WaitForEndOfFrame) return endOfFrame;
            if (endOfFrame || c.frame == Time.frameCount) return false;
            if (w is WaitForSeconds s) return now >= c.since + s.seconds - 1e-6;
            if (w is WaitForSecondsRealtime r) return Time.realtimeSinceStartup >= c.sinceReal + r.waitTime - 1e-6;
            if (w is WaitUntil u) return u.predicate();
            if (w is Coroutine inner) return inner.done;
            return true;
        }

        static void ResumeCoroutines()
        {
            foreach (var c in coroutines.ToArray())
            {
                if (c.done) continue;
                if (c.owner.destroyed || !c.owner.gameObject.activeInHierarchy) { c.done = true; continue; }
                bool ready;
                try { ready = Ready(c); }
                catch (Exception e) { Report(e); c.done = true; continue; }
                if (ready) Step(c);
            }
        }

        static void StopCoroutines(GameObject go, MonoBehaviour owner)
        {
            foreach (var c in coroutines)
                if (c.owner == owner || (owner == null && c.owner.gameObject == go)) c.done = true;
        }

        // ---- instantiate and destroy ----
        internal static Object Clone(Object original, Vector3? position, Quaternion? rotation)
        {
            var component = original as Component;
            var source = component != null ? component.gameObject : (GameObject)original;
            var map = new Dictionary<Object, Object>();
            var copy = CloneTree(source, null, map);
            foreach (var pair in map)
                if (pair.Key is Component from && !(from is Transform)) CopyFields(from, (Component)pair.Value, map);
            copy.name = source.name + "(Clone)";
            if (source.isPrefab) copy.activeSelfValue = true;
            if (position.HasValue) copy.transform.position = position.Value;
            else copy.transform.position = source.transform.position;
            if (rotation.HasValue) copy.transform.rotation = rotation.Value;
            else copy.transform.rotation = source.transform.rotation;
            if (copy.activeInHierarchy && !loading) ActivationChanged(copy, true);
            return component != null ? map[component] : copy;
        }

        static GameObject CloneTree(GameObject source, Transform parent, Dictionary<Object, Object> map)
        {
            var copy = new GameObject(source.name, source.transform.GetType());
            copy.tag = source.tag;
            copy.layer = source.layer;
            copy.activeSelfValue = source.activeSelfValue;
            map[source] = copy;
            map[source.transform] = copy.transform;
            copy.transform.SetParentLocal(parent);
            copy.transform.localPosition = source.transform.localPosition;
            copy.transform.localRotation = source.transform.localRotation;
            copy.transform.localScale = source.transform.localScale;
            foreach (var c in source.components)
            {
                if (c is Transform || c.destroyed) continue;
                var made = (Component)Activator.CreateInstance(c.GetType(), true);
                if (c is Behaviour b) ((Behaviour)made).enabledValue = b.enabledValue;
                copy.Attach(made);
                map[c] = made;
            }
            foreach (var child in source.transform.children) CloneTree(child.gameObject, copy.transform, map);
            return copy;
        }

        // Public and [SerializeField] fields of scripts are copied, and every field of the engine's own parts.
        static void CopyFields(Component from, Component to, Dictionary<Object, Object> map)
        {
            var engine = typeof(Object).Assembly;
            for (var t = from.GetType(); t != typeof(MonoBehaviour) && t != typeof(Behaviour) && t != typeof(Component); t = t.BaseType)
                foreach (var f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                {
                    if (f.IsInitOnly || f.IsDefined(typeof(NonSerializedAttribute), false)) continue;
                    if (t.Assembly != engine && !f.IsPublic && !f.IsDefined(typeof(SerializeField), true)) continue;
                    f.SetValue(to, MapValue(f.GetValue(from), map));
                }
        }

        static object MapValue(object value, Dictionary<Object, Object> map)
        {
            Object mapped;
            if (value is Object o && map.TryGetValue(o, out mapped)) return mapped;
            if (value is Array a)
            {
                var copy = Array.CreateInstance(a.GetType().GetElementType(), a.Length);
                for (int i = 0; i < a.Length; i++) copy.SetValue(MapValue(a.GetValue(i), map), i);
                return copy;
            }
            if (value is IList list && value.GetType().IsGenericType)
            {
                var copy = (IList)Activator.CreateInstance(value.GetType());
                foreach (var item in list) copy.Add(MapValue(item, map));
                return copy;
            }
            // Any other value, such as an instance of a plain class, is shared by the original and
            // the copy. Unity's Instantiate gives the copy its own copy of a serializable class
            // field, and it does not copy types it cannot serialize, such as dictionaries.
            return value;
        }

        internal static void ScheduleDestroy(Object obj, float t)
        {
            destroys.Add(new KeyValuePair<Object, double>(obj, now + t));
        }

        static void ProcessDestroys()
        {
            foreach (var d in destroys.ToArray())
                if (d.Value <= now + 1e-6) { destroys.Remove(d); DestroyNow(d.Key); }
        }

        /// <summary>
        /// OnDisable may run on the way out, but OnDestroy is never called, unlike Unity, which
        /// calls it on each script of a destroyed object or on a destroyed script.
        /// </summary>
        static void DestroyNow(Object obj)
        {
            if (obj.destroyed) return;
            if (obj is GameObject go)
            {
                if (go.activeInHierarchy) ActivationChanged(go, false);
                go.transform.Detach();
                MarkDestroyed(go);
            }
            else if (obj is Component c && !(c is Transform))
            {
                if (c is Behaviour b && b.awoken && b.enabledValue && c.gameObject.activeInHierarchy) Call(b, "OnDisable");
                if (c is MonoBehaviour mb) StopCoroutines(null, mb);
                c.gameObject.components.Remove(c);
                c.destroyed = true;
            }
            else obj.destroyed = true;
        }

        static void MarkDestroyed(GameObject go)
        {
            go.destroyed = true;
            objects.Remove(go);
            foreach (var c in go.components) c.destroyed = true;
            foreach (var child in go.transform.children) MarkDestroyed(child.gameObject);
        }

        // ---- input ----
        public static void HoldKey(KeyCode key, bool held) { Input.Hold(key, held); }
        public static void SetMouse(Vector3 position) { Input.mousePosition = position; }
        public static void SetTouches(params Touch[] touches) { Input.touches = touches; }

        /// <summary>A finger touches at from, moves to to over the given seconds, and lifts.</summary>
        public static void Drag(int finger, Vector2 from, Vector2 to, float seconds)
        {
            int frames = Math.Max(1, (int)Math.Round(seconds / FrameTime));
            Vector2 last = from;
            SetTouches(new Touch { fingerId = finger, phase = TouchPhase.Began, position = from });
            Frame();
            for (int i = 1; i <= frames; i++)
            {
                var at = from + (to - from) * ((float)i / frames);
                SetTouches(new Touch { fingerId = finger, phase = i == frames ? TouchPhase.Ended : TouchPhase.Moved, position = at, deltaPosition = at - last });
                last = at;
                Frame();
            }
            SetTouches();
        }
    }

    public sealed class Coroutine
    {
        internal readonly MonoBehaviour owner;
        internal readonly IEnumerator routine;
        internal object wait;
        internal int frame;
        internal double since;
        internal float sinceReal;
        internal bool done;
        internal Coroutine(MonoBehaviour owner, IEnumerator routine) { this.owner = owner; this.routine = routine; }
    }

    public sealed class WaitForSeconds
    {
        internal readonly float seconds;
        public WaitForSeconds(float seconds) { this.seconds = seconds; }
    }
    public sealed class WaitForSecondsRealtime
    {
        public float waitTime;
        public WaitForSecondsRealtime(float time) { waitTime = time; }
    }
    public sealed class WaitForEndOfFrame { }
    public sealed class WaitUntil
    {
        internal readonly Func<bool> predicate;
        public WaitUntil(Func<bool> predicate) { this.predicate = predicate; }
    }

    public static class Time
    {
        public static float time { get; internal set; }
        public static float deltaTime { get; internal set; }
        public static float unscaledDeltaTime { get; internal set; }
        public static float realtimeSinceStartup { get; internal set; }
        public static int frameCount { get; internal set; }
        public static float fixedDeltaTime = 0.02f;
        public static float timeScale = 1f;
        internal static void Reset()
        {
            time = deltaTime = unscaledDeltaTime = realtimeSinceStartup = 0;
            frameCount = 0;
            fixedDeltaTime = 0.02f;
            timeScale = 1f;
        }
    }

    public enum KeyCode { A, D, W, X, Z }
    public enum TouchPhase { Began, Moved, Ended, Canceled }

    public struct Touch
    {
        public int fingerId { get; set; }
        public Vector2 position { get; set; }
        public Vector2 deltaPosition { get; set; }
        public TouchPhase phase { get; set; }
    }

    public static class Input
    {
        static readonly HashSet<KeyCode> held = new HashSet<KeyCode>(), heldBefore = new HashSet<KeyCode>(), down = new HashSet<KeyCode>();
        internal static Touch[] touches = new Touch[0];
        public static Vector3 mousePosition { get; internal set; }

        public static bool GetKey(KeyCode key) { return held.Contains(key); }
        public static bool GetKeyDown(KeyCode key) { return down.Contains(key); }
        public static int touchCount { get { return touches.Length; } }
        public static Touch GetTouch(int index) { return touches[index]; }

        // A key released is no longer held before, so holding it again is a new press.
        internal static void Hold(KeyCode key, bool on) { if (on) held.Add(key); else { held.Remove(key); heldBefore.Remove(key); } }
        internal static void BeginFrame()
        {
            down.Clear();
            foreach (var k in held) if (!heldBefore.Contains(k)) down.Add(k);
            heldBefore.Clear();
            heldBefore.UnionWith(held);
        }
        internal static void Reset()
        {
            held.Clear(); heldBefore.Clear(); down.Clear();
            touches = new Touch[0];
            mousePosition = Vector3.zero;
        }
    }
}

namespace UnityEngine.SceneManagement
{
    public struct Scene
    {
        public string name { get; private set; }
        public int buildIndex { get; private set; }
        internal Scene(string name, int buildIndex) { this.name = name; this.buildIndex = buildIndex; }
    }

    public static class SceneManager
    {
        public static Scene GetActiveScene() { return Host.activeScene; }
        // The load happens at the end of the frame.
        public static void LoadScene(int sceneBuildIndex) { Host.RequestLoad(Host.SceneFor(sceneBuildIndex)); }
        public static void LoadScene(string sceneName) { Host.RequestLoad(Host.SceneFor(sceneName)); }
    }
}
