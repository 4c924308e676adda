// Stand-in for the Unity engine: the host side (frame loop, messages, scene loading, prefab assets, destruction).
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
    public static class Host
    {
        public static float FrameTime = 0.02f;
        public static Action<int> SceneBuilder;
        public static int FrameCount { get; private set; }
        public static event Action Frame;
        public static event Action<float> FixedFrame;
        public static readonly List<Exception> Errors = new List<Exception>();

        internal static readonly List<GameObject> live = new List<GameObject>();
        static readonly List<Behaviour> behaviours = new List<Behaviour>();
        static List<GameObject> deferred = new List<GameObject>();
        static readonly List<Object> destroyQueue = new List<Object>();
        static readonly HashSet<Object> queued = new HashSet<Object>(ReferenceEqualityComparer.Instance);
        static readonly List<Coroutine> routines = new List<Coroutine>();
        internal static readonly Dictionary<string, GameObject> prefabs = new Dictionary<string, GameObject>(StringComparer.OrdinalIgnoreCase);
        static readonly Dictionary<string, MethodInfo> methods = new Dictionary<string, MethodInfo>();
        static readonly HashSet<Renderer> seen = new HashSet<Renderer>(ReferenceEqualityComparer.Instance);
        static int assetDepth, deferDepth;
        internal static int pendingLevel = -1;
        static double fixedAcc, time, unscaledTime;
        static long fixedSteps;
        static bool dirty;

        // ---- public host API ----

        public static void LoadFirstScene(int index) { LoadScene(index, false); }

        public static void Run(float seconds) { for (int n = (int)Math.Round(seconds / FrameTime); n > 0; n--) Step(); }

        public static void Step()
        {
            FrameCount++;
            Input.NewFrame();
            // Every frame advances by exactly FrameTime of unscaled time, whereas Unity measures
            // the real duration of each frame.
            Time.unscaledDeltaTime = FrameTime;
            Time.deltaTime = FrameTime * Time.timeScale;
            time += Time.deltaTime;
            unscaledTime += FrameTime;
            Time.time = (float)time;
            Time.unscaledTime = (float)unscaledTime;
            StartPass();
            fixedAcc += Time.deltaTime;
            float fdt = Time.fixedDeltaTime;
            while (fixedAcc >= fdt - 1e-6)
            {
                fixedAcc -= fdt;
                fixedSteps++;
                float dt = Time.deltaTime;
                Time.deltaTime = fdt;
                Broadcast("FixedUpdate");
                Physics2D.Simulate(fdt);
                if (FixedFrame != null) FixedFrame(fdt);
                Resume(c => c.wait is WaitForFixedUpdate && c.step < fixedSteps);
                Time.deltaTime = dt;
            }
            StartPass();
            Broadcast("Update");
            Resume(c => c.frame < FrameCount && !(c.wait is WaitForEndOfFrame) && !(c.wait is WaitForFixedUpdate)
                && (!(c.wait is WaitForSeconds) || time >= c.until - 1e-5) && (!(c.wait is Coroutine) || ((Coroutine)c.wait).done));
            if (Frame != null) Frame();
            Broadcast("LateUpdate");
            Render();
            Resume(c => c.wait is WaitForEndOfFrame);
            FlushDestroy();
            if (pendingLevel >= 0)
            {
                int i = pendingLevel;
                pendingLevel = -1;
                LoadScene(i, true);
            }
        }

        public static GameObject Prefab(string path, Action<GameObject> build)
        {
            assetDepth++;
            try
            {
                GameObject root = new GameObject(path.Substring(path.LastIndexOf('/') + 1));
                build(root);
                prefabs[path] = root;
                return root;
            }
            finally { assetDepth--; }
        }

        public static void Reset()
        {
            foreach (GameObject go in live)
            {
                go.destroyed = true;
                foreach (Component c in go.components) c.destroyed = true;
            }
            live.Clear(); behaviours.Clear(); deferred.Clear(); destroyQueue.Clear(); queued.Clear(); routines.Clear(); prefabs.Clear(); Errors.Clear(); seen.Clear();
            Resources.Clear();
            PlayerPrefs.Clear();
            FrameCount = 0;
            pendingLevel = -1;
            fixedAcc = time = unscaledTime = 0;
            Time.time = Time.unscaledTime = 0f;
            Time.timeScale = 1f;
            Time.deltaTime = Time.unscaledDeltaTime = FrameTime;
            Application.loadedLevel = 0;
            Input.Reset();
            Animator.Reset();
            Physics2D.Reset();
        }

        /// <summary>
        /// When no behaviour on the object has the method, the message is dropped silently, unlike
        /// Unity's SendMessage, whose default option logs an error for a message with no receiver.
        /// </summary>
        public static void SendMessage(GameObject go, string method, object arg = null)
        {
            if ((object)go == null || go.destroyed || go.isAsset || !go.activeInHierarchy) return;
            foreach (Component c in go.components.ToArray())
                if (c is Behaviour && !c.destroyed) Call((Behaviour)c, method, arg, arg != null);
        }

        // The live (not asset, not destroyed) root objects, in creation order.
        public static List<GameObject> Roots()
        {
            List<GameObject> r = new List<GameObject>();
            foreach (GameObject go in live) if (!go.destroyed && go.tr.parentT == null) r.Add(go);
            return r;
        }

        // Sends OnApplicationQuit to the behaviours of active objects, as the engine does when the player quits.
        public static void Quit()
        {
            foreach (Behaviour b in behaviours.ToArray())
                if (b.awoken && !b.destroyed && b.go.activeInHierarchy) Call(b, "OnApplicationQuit", null, false);
        }

        // ---- used by the other stand-ins ----

        internal static IEnumerable<T> Live<T>() where T : class
        {
            foreach (GameObject go in live.ToArray())
                if (!go.destroyed)
                    foreach (Component c in go.components.ToArray()) if (!c.destroyed && c is T) yield return c as T;
        }

        internal static void Register(GameObject go)
        {
            if (assetDepth > 0) { go.isAsset = true; return; }
            live.Add(go);
            if (deferDepth > 0) deferred.Add(go);
        }

        internal static void Track(Component c)
        {
            if (c is Behaviour && !c.go.isAsset) behaviours.Add((Behaviour)c);
        }

        static bool Runs(GameObject go) { return !go.isAsset && deferDepth == 0 && !go.destroyed && go.activeInHierarchy; }

        internal static void Added(Component c)
        {
            if (c is Behaviour && Runs(c.go)) Wake((Behaviour)c);
        }

        internal static void Awaken(List<GameObject> made)
        {
            foreach (GameObject go in made)
                if (Runs(go))
                    foreach (Component c in go.components.ToArray()) if (c is Behaviour) Wake((Behaviour)c);
        }

        static void Wake(Behaviour b)
        {
            if (b.destroyed) return;
            if (!b.awoken) { b.awoken = true; Call(b, "Awake", null, false); }
            if (b.enabledFlag && !b.onEnabled && !b.destroyed && b.go.activeInHierarchy) { b.onEnabled = true; Call(b, "OnEnable", null, false); }
        }

        static void Sleep(Behaviour b)
        {
            if (b.onEnabled) { b.onEnabled = false; Call(b, "OnDisable", null, false); }
        }

        internal static void EnabledChanged(Behaviour b)
        {
            if (b.go == null || b.go.isAsset || deferDepth > 0 || !b.awoken || b.destroyed || !b.go.activeInHierarchy) return;
            if (b.enabledFlag) Wake(b); else Sleep(b);
        }

        internal static void ActivityChanged(GameObject go, bool was)
        {
            if (go.isAsset || deferDepth > 0 || go.destroyed || go.activeInHierarchy == was) return;
            foreach (GameObject g in Subtree(go))
                foreach (Component c in g.components.ToArray())
                {
                    Behaviour b = c as Behaviour;
                    if (b == null) continue;
                    if (was) { Sleep(b); StopOwned(b); }
                    else if (g.activeInHierarchy) Wake(b);
                }
        }

        static List<GameObject> Subtree(GameObject go)
        {
            List<GameObject> r = new List<GameObject> { go };
            for (int i = 0; i < r.Count; i++) foreach (Transform t in r[i].tr.children) r.Add(t.go);
            return r;
        }

        // ---- destruction ----

        internal static void QueueDestroy(Object o)
        {
            if (!o.destroyed && queued.Add(o)) destroyQueue.Add(o);
        }

        internal static void DestroyNow(Object o)
        {
            if (o.destroyed) return;
            dirty = true;
            GameObject go = o as GameObject;
            Component comp = o as Component;
            if (go != null)
            {
                List<GameObject> sub = Subtree(go);
                if (!go.isAsset)
                {
                    foreach (GameObject g in sub)
                        foreach (Component c in g.components.ToArray()) if (c is Behaviour) { Sleep((Behaviour)c); StopOwned(c); }
                    foreach (GameObject g in sub)
                        foreach (Component c in g.components.ToArray()) if (c is Behaviour && ((Behaviour)c).awoken) Call((Behaviour)c, "OnDestroy", null, false);
                }
                go.tr.Detach();
                foreach (GameObject g in sub)
                {
                    g.destroyed = true;
                    foreach (Component c in g.components) c.destroyed = true;
                }
            }
            else if (comp != null)
            {
                // Destroying a Transform is ignored silently in this stub; Unity refuses it too
                // but logs an error telling the caller to destroy the game object instead.
                if (comp is Transform) return;
                Behaviour b = comp as Behaviour;
                if (b != null && !comp.go.isAsset)
                {
                    Sleep(b);
                    StopOwned(b);
                    if (b.awoken) Call(b, "OnDestroy", null, false);
                }
                comp.destroyed = true;
                comp.go.components.Remove(comp);
            }
            else o.destroyed = true;
        }

        static void FlushDestroy()
        {
            while (destroyQueue.Count > 0)
            {
                Object[] q = destroyQueue.ToArray();
                destroyQueue.Clear();
                queued.Clear();
                foreach (Object o in q) DestroyNow(o);
            }
            if (!dirty) return;
            dirty = false;
            live.RemoveAll(g => g.destroyed);
            behaviours.RemoveAll(b => b.destroyed);
            routines.RemoveAll(c => c.done);
        }

        // ---- scenes ----

        static void LoadScene(int index, bool replace)
        {
            if (replace)
            {
                foreach (GameObject go in live.ToArray())
                    if (!go.destroyed && go.tr.parentT == null && !go.kept) DestroyNow(go);
                FlushDestroy();
            }
            Application.loadedLevel = index;
            deferDepth++;
            try { if (SceneBuilder != null) SceneBuilder(index); }
            finally { deferDepth--; }
            List<GameObject> made = deferred;
            deferred = new List<GameObject>();
            Awaken(made);
            if (!replace) return;
            foreach (Behaviour b in behaviours.ToArray())
                if (b.awoken && !b.destroyed && b.go.activeInHierarchy) Call(b, "OnLevelWasLoaded", index, true);
        }

        // ---- messages ----

        // Where Unity renders, without drawing or culling: a renderer is seen while it is enabled and its object active,
        // and its object's behaviours are told when that starts (OnBecameVisible) and stops (OnBecameInvisible).
        static void Render()
        {
            seen.RemoveWhere(r => r.destroyed);
            foreach (Renderer r in Live<Renderer>())
            {
                bool now = r.enabled && r.go.activeInHierarchy;
                if (now == seen.Contains(r)) continue;
                if (now) seen.Add(r); else seen.Remove(r);
                foreach (Component c in r.go.components.ToArray())
                    if (c is Behaviour && !c.destroyed) Call((Behaviour)c, now ? "OnBecameVisible" : "OnBecameInvisible", null, false);
            }
        }

        static void StartPass()
        {
            foreach (Behaviour b in behaviours.ToArray())
                if (!b.started && b.awoken && b.enabledFlag && !b.destroyed && b.go.activeInHierarchy)
                {
                    b.started = true;
                    Call(b, "Start", null, false);
                }
        }

        static void Broadcast(string message)
        {
            foreach (Behaviour b in behaviours.ToArray())
                if (b.started && b.enabledFlag && !b.destroyed && Method(b.GetType(), message, false) != null && b.go.activeInHierarchy)
                    Call(b, message, null, false);
        }

        static readonly HashSet<Type> engineTypes = new HashSet<Type> { typeof(Object), typeof(Component), typeof(Behaviour), typeof(MonoBehaviour) };

        // The most derived method of that name (any visibility) with no or one parameter; one parameter preferred when withArg.
        static MethodInfo Method(Type type, string name, bool withArg)
        {
            string key = type.AssemblyQualifiedName + ":" + name + ":" + withArg;
            MethodInfo found;
            if (methods.TryGetValue(key, out found)) return found;
            for (Type t = type; found == null && t != null && !engineTypes.Contains(t); t = t.BaseType)
                foreach (MethodInfo m in t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                {
                    int n = m.GetParameters().Length;
                    if (m.Name != name || n > 1) continue;
                    if (found == null || n == (withArg ? 1 : 0)) found = m;
                }
            methods[key] = found;
            return found;
        }

        static void Call(Behaviour b, string name, object arg, bool withArg)
        {
            MethodInfo m = Method(b.GetType(), name, withArg);
            if (m == null) return;
            ParameterInfo[] ps = m.GetParameters();
            object[] args = null;
            if (ps.Length == 1)
            {
                Type pt = ps[0].ParameterType;
                args = new object[] { withArg ? arg : (pt.IsValueType ? Activator.CreateInstance(pt) : null) };
            }
            try
            {
                IEnumerator r = m.Invoke(b, args) as IEnumerator;
                if (r != null && b is MonoBehaviour) StartRoutine((MonoBehaviour)b, r, null);
            }
            catch (Exception e) { Report(e is TargetInvocationException ? e.InnerException : e); }
        }

        internal static void Report(Exception e)
        {
            Errors.Add(e);
            Debug.LogException(e);
        }

        // ---- coroutines ----

        internal static Coroutine StartRoutine(MonoBehaviour owner, IEnumerator routine, string method)
        {
            if (routine == null) return null;
            if (owner.destroyed || owner.go.isAsset || !owner.go.activeInHierarchy)
            {
                Debug.LogError("Coroutine couldn't be started because the the game object '" + owner.name + "' is inactive!");
                return null;
            }
            Coroutine c = new Coroutine { owner = owner, routine = routine, method = method };
            routines.Add(c);
            Advance(c);
            return c;
        }

        static void Advance(Coroutine c)
        {
            bool more;
            try { more = c.routine.MoveNext(); }
            catch (Exception e) { Report(e); more = false; }
            if (!more || c.done) { c.done = true; return; }
            object y = c.routine.Current;
            if (y is IEnumerator) y = StartRoutine(c.owner, (IEnumerator)y, null);
            c.wait = y;
            c.frame = FrameCount;
            c.step = fixedSteps;
            if (y is WaitForSeconds) c.until = time + ((WaitForSeconds)y).seconds;
        }

        static void Resume(Func<Coroutine, bool> ready)
        {
            foreach (Coroutine c in routines.ToArray()) if (!c.done && ready(c)) Advance(c);
            if (routines.Count > 64) routines.RemoveAll(c => c.done);
        }

        internal static void StopRoutines(MonoBehaviour owner, Predicate<Coroutine> match)
        {
            foreach (Coroutine c in routines) if (ReferenceEquals(c.owner, owner) && match(c)) c.done = true;
        }

        static void StopOwned(Component c)
        {
            foreach (Coroutine r in routines) if (ReferenceEquals(r.owner, c)) r.done = true;
        }
    }
}
