// Stand-in for the Unity engine: the player loop (lifecycle callbacks, invokes, destruction, level loads).
using System;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine.StandIn
{
    internal static class PlayerLoop
    {
        static readonly List<GameObject> scene = new List<GameObject>();
        static readonly List<Object> endOfFrameDestroys = new List<Object>();
        static readonly List<KeyValuePair<Object, float>> timedDestroys = new List<KeyValuePair<Object, float>>();
        sealed class Invocation { public MonoBehaviour Target; public string Method; public float Time; public float Rate; }
        static readonly List<Invocation> invokes = new List<Invocation>();
        internal static readonly List<KeyValuePair<string, Action>> levels = new List<KeyValuePair<string, Action>>();
        static string pendingLevel;
        static AsyncOperation pendingLevelOp;

        internal static void Register(GameObject g) => scene.Add(g);
        internal static GameObject[] SceneObjects() => scene.ToArray();
        internal static IEnumerable<GameObject> Roots()
        {
            foreach (GameObject g in scene.ToArray()) if (!g.destroyed && ReferenceEquals(g.transform.parent, null)) yield return g;
        }

        internal static void MoveToScene(GameObject g, bool toScene)
        {
            g.isAsset = !toScene;
            if (toScene && !scene.Contains(g)) scene.Add(g);
            if (!toScene) scene.Remove(g);
            foreach (Transform c in g.transform.children.ToArray()) MoveToScene(c.gameObject, toScene);
        }

        // ---- components and activation
        internal static Component AddComponent(GameObject g, Type type)
        {
            if (type == null || !typeof(Component).IsAssignableFrom(type) || type.IsAbstract || type.IsInterface)
            {
                Debug.LogError("AddComponent: cannot add " + type);
                return null;
            }
            if (type == typeof(Transform)) return g.transform;
            foreach (RequireComponent rc in type.GetCustomAttributes(typeof(RequireComponent), true))
                foreach (Type t in new[] { rc.m_Type0, rc.m_Type1, rc.m_Type2 })
                    if (t != null && !t.IsAbstract && g.GetComponents(t).Length == 0) AddComponent(g, t);
            Component c = (Component)Activator.CreateInstance(type, true);
            c.Attach(g);
            g.components.Add(c);
            if (g.placeholder) Placeholders.Wire(c);
            if (!g.isAsset && g.activeInHierarchy && c is MonoBehaviour mb) Activate(mb);
            return c;
        }

        static void Activate(MonoBehaviour mb)
        {
            if (!mb.awoken) { mb.awoken = true; Messages.Call(mb, "Awake"); }
            if (mb.enabled && !mb.onEnableCalled && !mb.destroyed && mb.gameObject.activeInHierarchy) { mb.onEnableCalled = true; Messages.Call(mb, "OnEnable"); }
        }
        static void Deactivate(MonoBehaviour mb)
        {
            if (mb.onEnableCalled) { mb.onEnableCalled = false; Messages.Call(mb, "OnDisable"); }
        }

        internal static void ActivationChanged(GameObject g, bool before)
        {
            if (g.isAsset || g.destroyed) return;
            bool after = g.activeInHierarchy;
            if (after && !before) RunActivation(g);
            else if (!after && before) RunDeactivation(g, true);
        }
        internal static void RunActivation(GameObject g)
        {
            if (!g.activeSelf || g.destroyed) return;
            foreach (Component c in g.components.ToArray()) if (c is MonoBehaviour mb && !mb.destroyed && g.activeInHierarchy) Activate(mb);
            foreach (Transform t in g.transform.children.ToArray()) RunActivation(t.gameObject);
        }
        // The object itself may be the one just made inactive (root); below it, only the children that were active.
        internal static void RunDeactivation(GameObject g, bool root = false)
        {
            if (!root && !g.activeSelf || g.destroyed) return;
            foreach (Component c in g.components.ToArray())
                if (c is MonoBehaviour mb) { Deactivate(mb); Coroutines.Stop(mb, x => true); }
            foreach (Transform t in g.transform.children.ToArray()) RunDeactivation(t.gameObject);
        }
        internal static void EnabledChanged(Behaviour b)
        {
            if (!(b is MonoBehaviour mb) || b.gameObject == null || b.gameObject.isAsset || !b.gameObject.activeInHierarchy) return;
            if (mb.enabled) Activate(mb); else Deactivate(mb);
        }

        // ---- destruction
        internal static void DestroyAtEndOfFrame(Object o) { if (!endOfFrameDestroys.Contains(o)) endOfFrameDestroys.Add(o); }
        internal static void DestroyLater(Object o, float at) => timedDestroys.Add(new KeyValuePair<Object, float>(o, at));
        internal static void DestroyNow(Object o)
        {
            if (o.destroyed) return;
            if (o is GameObject g)
            {
                if (!g.isAsset && g.activeInHierarchy) RunDeactivation(g);
                DestroyTree(g);
                g.transform.LinkParent(null);
            }
            else if (o is Transform) Debug.LogError("Destroying the transform component is not permitted; destroy the GameObject instead.");
            else if (o is Component c)
            {
                if (c is MonoBehaviour mb) { Deactivate(mb); if (mb.awoken) Messages.Call(mb, "OnDestroy"); ForgetBehaviour(mb); }
                c.gameObject?.components.Remove(c);
                c.destroyed = true;
            }
            else o.destroyed = true;
        }
        static void DestroyTree(GameObject g)
        {
            foreach (Component c in g.components.ToArray())
                if (c is MonoBehaviour mb && mb.awoken && !g.isAsset) Messages.Call(mb, "OnDestroy");
            foreach (Transform t in g.transform.children.ToArray()) DestroyTree(t.gameObject);
            foreach (Component c in g.components) { c.destroyed = true; if (c is MonoBehaviour mb) ForgetBehaviour(mb); }
            g.destroyed = true;
            scene.Remove(g);
        }
        static void ForgetBehaviour(MonoBehaviour mb)
        {
            invokes.RemoveAll(i => i.Target == mb);
            Coroutines.Stop(mb, x => true);
        }

        // ---- invokes
        internal static void AddInvoke(MonoBehaviour mb, string method, float delay, float rate) =>
            invokes.Add(new Invocation { Target = mb, Method = method, Time = Time.time + Math.Max(0f, delay), Rate = rate });
        internal static void CancelInvoke(MonoBehaviour mb, string method) => invokes.RemoveAll(i => ReferenceEquals(i.Target, mb) && (method == null || i.Method == method));
        internal static bool IsInvoking(MonoBehaviour mb, string method) => invokes.Exists(i => ReferenceEquals(i.Target, mb) && (method == null || i.Method == method));
        static void RunInvokes()
        {
            foreach (Invocation i in invokes.ToArray())
            {
                if (!invokes.Contains(i) || i.Time > Time.time) continue;
                if (i.Target.destroyed) { invokes.Remove(i); continue; }
                if (i.Rate > 0f) i.Time += i.Rate; else invokes.Remove(i);
                Messages.CallRequired(i.Target, i.Method);
            }
        }

        // ---- levels
        internal static void RequestLevel(string name, AsyncOperation op) { pendingLevel = name; pendingLevelOp = op; }
        static void LoadPendingLevel()
        {
            string name = pendingLevel; AsyncOperation op = pendingLevelOp;
            pendingLevel = null; pendingLevelOp = null;
            // A name that is not in levels still destroys the old roots, sets loadedLevelName and
            // sends OnLevelWasLoaded with index -1; Unity logs an error for a scene it cannot find
            // and keeps the current one.
            foreach (GameObject g in Roots()) if (!g.dontDestroy) DestroyNow(g);
            int index = levels.FindIndex(l => l.Key == name);
            Application.loadedLevelName = name;
            if (index >= 0)
            {
                try { levels[index].Value(); }
                catch (Exception e) { Debug.LogException(e); }
            }
            foreach (MonoBehaviour mb in ActiveBehaviours(false)) Messages.CallIfPresent(mb, "OnLevelWasLoaded", index);
            if (op != null) op.Finish();
        }

        static List<MonoBehaviour> ActiveBehaviours(bool enabledOnly)
        {
            List<MonoBehaviour> r = new List<MonoBehaviour>();
            foreach (GameObject g in scene.ToArray())
            {
                if (g.destroyed || !g.activeInHierarchy) continue;
                foreach (Component c in g.components) if (c is MonoBehaviour mb && (!enabledOnly || mb.enabled)) r.Add(mb);
            }
            return r;
        }
        static bool Live(MonoBehaviour mb) => !mb.destroyed && mb.enabled && mb.gameObject.activeInHierarchy;

        // ---- trigger messages: OnTriggerEnter on both objects when a trigger collider's bounds start to meet another's
        static HashSet<(Collider, Collider)> touching = new HashSet<(Collider, Collider)>();
        /// <summary>
        /// Overlap is judged only from the axis-aligned bounds, with no Rigidbody needed, and only
        /// OnTriggerEnter is sent; Unity's physics tests the collider shapes, needs a Rigidbody on
        /// one side and also sends OnTriggerStay and OnTriggerExit.
        /// </summary>
        static void RunTriggers()
        {
            List<Collider> all = new List<Collider>(), triggers = new List<Collider>();
            foreach (GameObject g in scene.ToArray())
                if (!g.destroyed && g.activeInHierarchy)
                    foreach (Component c in g.components)
                        if (c is Collider col && col.enabled) { all.Add(col); if (col.isTrigger) triggers.Add(col); }
            HashSet<(Collider, Collider)> now = new HashSet<(Collider, Collider)>();
            foreach (Collider t in triggers)
            {
                Bounds a = t.bounds;
                foreach (Collider o in all)
                {
                    Bounds b = o.bounds;
                    if (o.gameObject == t.gameObject || now.Contains((o, t)) || !t.gameObject || !o.gameObject) continue;
                    if (a.min.x > b.max.x || b.min.x > a.max.x || a.min.y > b.max.y || b.min.y > a.max.y || a.min.z > b.max.z || b.min.z > a.max.z) continue;
                    now.Add((t, o));
                    if (touching.Contains((t, o)) || touching.Contains((o, t))) continue;
                    Messages.Send(t.gameObject, "OnTriggerEnter", o, true, SendMessageOptions.DontRequireReceiver);
                    Messages.Send(o.gameObject, "OnTriggerEnter", t, true, SendMessageOptions.DontRequireReceiver);
                }
            }
            touching = now;
        }

        // ---- one frame
        static int mainThread = -1;
        internal static bool OnMainThread => mainThread < 0 || mainThread == Environment.CurrentManagedThreadId;
        internal static void Step()
        {
            mainThread = Environment.CurrentManagedThreadId;
            Application.DispatchQueued();
            Time.Advance(Engine.FrameTime);
            Input.BeginFrame();
            foreach (MonoBehaviour mb in ActiveBehaviours(true))
                if (!mb.started && Live(mb))
                {
                    mb.started = true;
                    if (Messages.Call(mb, "Start") is System.Collections.IEnumerator e && Live(mb)) Coroutines.Start(mb, e, "Start");
                }
            List<MonoBehaviour> live = ActiveBehaviours(true);
            // FixedUpdate runs exactly once per frame here, on the same clock as Update; Unity
            // runs it zero or more times per frame, in steps of Time.fixedDeltaTime.
            foreach (MonoBehaviour mb in live) if (mb.started && Live(mb)) Messages.CallIfPresent(mb, "FixedUpdate");
            RunTriggers();
            foreach (MonoBehaviour mb in live) if (mb.started && Live(mb)) Messages.CallIfPresent(mb, "Update");
            RunInvokes();
            Coroutines.Resume(false);
            foreach (MonoBehaviour mb in ActiveBehaviours(true)) if (mb.started && Live(mb)) Messages.CallIfPresent(mb, "LateUpdate");
            Coroutines.Resume(true);
            foreach (KeyValuePair<Object, float> d in timedDestroys.ToArray())
                if (d.Value <= Time.time) { timedDestroys.Remove(d); DestroyAtEndOfFrame(d.Key); }
            while (endOfFrameDestroys.Count > 0)
            {
                Object o = endOfFrameDestroys[0];
                endOfFrameDestroys.RemoveAt(0);
                DestroyNow(o);
            }
            if (pendingLevel != null) LoadPendingLevel();
        }

        internal static void Reset()
        {
            foreach (GameObject g in Roots()) DestroyNow(g);
            scene.Clear(); touching.Clear(); endOfFrameDestroys.Clear(); timedDestroys.Clear(); invokes.Clear(); levels.Clear();
            pendingLevel = null; pendingLevelOp = null;
            Coroutines.Clear();
            Resources.ClearCache();
            Time.Reset();
            Input.Reset();
            Application.loadedLevelName = "";
            PlayerPrefs.Forget();
        }
    }

    // Calls callbacks and messages by name through reflection (private methods too); exceptions are logged.
    internal static class Messages
    {
        static readonly Dictionary<(Type, string), MethodInfo[]> cache = new Dictionary<(Type, string), MethodInfo[]>();
        internal static MethodInfo[] Find(Type type, string name)
        {
            if (cache.TryGetValue((type, name), out MethodInfo[] r)) return r;
            List<MethodInfo> found = new List<MethodInfo>();
            for (Type t = type; t != null && t != typeof(MonoBehaviour); t = t.BaseType)
                foreach (MethodInfo m in t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                    if (m.Name == name && m.GetParameters().Length <= 1 && !m.IsGenericMethodDefinition && !found.Exists(f => f.GetBaseDefinition() == m.GetBaseDefinition())) found.Add(m);
            return cache[(type, name)] = found.ToArray();
        }
        // As Unity: the most derived class that has the name wins (a base class overload does not hide it).
        static MethodInfo Pick(MethodInfo[] ms, object value, bool hasValue)
        {
            foreach (Type level in System.Linq.Enumerable.Distinct(System.Linq.Enumerable.Select(ms, m => m.DeclaringType)))
            {
                foreach (MethodInfo m in ms)
                {
                    if (m.DeclaringType != level) continue;
                    ParameterInfo[] ps = m.GetParameters();
                    if (hasValue && ps.Length == 1 && (value == null ? !ps[0].ParameterType.IsValueType : ps[0].ParameterType.IsInstanceOfType(value))) return m;
                    if (!hasValue && ps.Length == 0) return m;
                }
                foreach (MethodInfo m in ms) if (m.DeclaringType == level && (m.GetParameters().Length == 0 || !hasValue)) return m;
            }
            return null;
        }
        internal static object Invoke(object target, MethodInfo m, object value)
        {
            ParameterInfo[] ps = m.GetParameters();
            object[] args = ps.Length == 0 ? null : new[] { value ?? (ps[0].ParameterType.IsValueType ? Activator.CreateInstance(ps[0].ParameterType) : null) };
            try { return m.Invoke(target, BindingFlags.DoNotWrapExceptions, null, args, null); }
            catch (Exception e) { Debug.LogException(e, target as Object); return null; }
        }
        internal static object Call(MonoBehaviour mb, string name) => CallIfPresent(mb, name);
        internal static object CallIfPresent(MonoBehaviour mb, string name)
        {
            MethodInfo m = Pick(Find(mb.GetType(), name), null, false);
            return m == null || m.GetParameters().Length != 0 ? null : Invoke(mb, m, null);
        }
        internal static void CallIfPresent(MonoBehaviour mb, string name, object value)
        {
            MethodInfo m = Pick(Find(mb.GetType(), name), value, true);
            if (m != null) Invoke(mb, m, value);
        }
        internal static void CallRequired(MonoBehaviour mb, string name)
        {
            MethodInfo m = Pick(Find(mb.GetType(), name), null, false);
            if (m == null) Debug.LogError("Trying to Invoke method: " + mb.GetType().Name + "." + name + " couldn't be called.");
            else Invoke(mb, m, null);
        }
        internal static System.Collections.IEnumerator InvokeForEnumerator(MonoBehaviour mb, string name, object value)
        {
            MethodInfo m = Pick(Find(mb.GetType(), name), value, value != null);
            if (m == null) { Debug.LogError("Coroutine '" + name + "' couldn't be started!"); return null; }
            return Invoke(mb, m, value) as System.Collections.IEnumerator;
        }

        static bool SendTo(GameObject g, string name, object value, bool hasValue)
        {
            bool any = false;
            if (g.destroyed || !g.activeInHierarchy) return false;
            foreach (Component c in g.components.ToArray())
            {
                if (!(c is MonoBehaviour mb) || mb.destroyed) continue;
                MethodInfo m = Pick(Find(mb.GetType(), name), value, hasValue);
                if (m == null) continue;
                any = true;
                Invoke(mb, m, value);
            }
            return any;
        }
        static void Require(bool any, GameObject g, string name, SendMessageOptions o)
        {
            if (!any && o == SendMessageOptions.RequireReceiver && g.activeInHierarchy) Debug.LogError("SendMessage " + name + " has no receiver!");
        }
        internal static void Send(GameObject g, string name, object value, bool hasValue, SendMessageOptions o) => Require(SendTo(g, name, value, hasValue), g, name, o);
        internal static void Broadcast(GameObject g, string name, object value, bool hasValue, SendMessageOptions o)
        {
            bool any = false;
            void Walk(GameObject x) { any |= SendTo(x, name, value, hasValue); foreach (Transform t in x.transform.children.ToArray()) Walk(t.gameObject); }
            Walk(g);
            Require(any, g, name, o);
        }
    }

    internal static class Search
    {
        internal static Component FirstInChildren(GameObject g, Type type, bool includeInactive)
        {
            if (!includeInactive && !g.activeInHierarchy && !g.isAsset) return null;
            foreach (Component c in g.components) if (type.IsInstanceOfType(c)) return c;
            foreach (Transform t in g.transform.children)
            {
                if (!includeInactive && !t.gameObject.activeSelf) continue;
                Component c = FirstInChildren(t.gameObject, type, includeInactive);
                if (c != null) return c;
            }
            return null;
        }
        internal static List<Component> AllInChildren(GameObject g, Type type, bool includeInactive)
        {
            List<Component> r = new List<Component>();
            void Walk(GameObject x)
            {
                if (!includeInactive && !x.activeSelf) return;
                foreach (Component c in x.components) if (type.IsInstanceOfType(c)) r.Add(c);
                foreach (Transform t in x.transform.children) Walk(t.gameObject);
            }
            if (includeInactive || g.activeInHierarchy || g.isAsset) Walk(g);
            return r;
        }
    }
}
