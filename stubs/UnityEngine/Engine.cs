// Stand-in for the Unity engine: the API for the start and tests (Engine), coroutines, placeholders, cloning.
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Reflection;

namespace UnityEngine.StandIn
{
    public static class Engine
    {
        static string saveDirectory;
        public static string AssetsDirectory { get; set; } = Directory.GetCurrentDirectory();
        public static string SaveDirectory { get => saveDirectory ?? Path.Combine(Directory.GetCurrentDirectory(), "save"); set { saveDirectory = value; PlayerPrefs.Forget(); } }
        public static float FrameTime { get; set; } = 1f / 30f;
        public static void RegisterLevel(string name, Action build)
        {
            PlayerLoop.levels.RemoveAll(l => l.Key == name);
            PlayerLoop.levels.Add(new KeyValuePair<string, Action>(name, build));
        }
        // A prefab's content that the code needs and can't ask for (e.g. which tabs a tab panel has): built once on the blank prefab.
        // A path "<Component>.<field>" names the object that this field of the component holds, in every prefab that has it.
        public static void RegisterPrefab(string path, Action<GameObject> build) => Placeholders.prefabs[path] = build;
        // A prefab object whose components are all given (the code adds any other itself): nothing more comes into being on it.
        public static void Complete(GameObject prefab) => prefab.placeholder = false;
        public static void Step() => PlayerLoop.Step();
        public static void Run(float seconds)
        {
            int frames = Math.Max(1, (int)Math.Ceiling(seconds / FrameTime - 1e-4));
            for (int i = 0; i < frames; i++) Step();
        }
        public static IEnumerable<GameObject> Roots() => PlayerLoop.Roots();
        public static void PressKey(KeyCode k) => Input.Press(k);
        // The app going to the background (true) or coming back (false): OnApplicationPause on every active behaviour.
        public static void Pause(bool paused)
        {
            foreach (GameObject g in new List<GameObject>(Roots())) g.BroadcastMessage("OnApplicationPause", paused, SendMessageOptions.DontRequireReceiver);
        }
        public static void Reset() => PlayerLoop.Reset();
    }

    internal interface IPendingYield { bool IsDone { get; } }

    internal static class Coroutines
    {
        static readonly List<Coroutine> running = new List<Coroutine>();
        static readonly Dictionary<Coroutine, int> yieldedFrame = new Dictionary<Coroutine, int>();

        internal static Coroutine Start(MonoBehaviour owner, IEnumerator routine, string methodName)
        {
            if (routine == null) return null;
            if (owner.destroyed || owner.gameObject == null || !owner.gameObject.activeInHierarchy)
            {
                Debug.LogError("Coroutine couldn't be started because the the game object '" + owner.name + "' is inactive!");
                return null;
            }
            Coroutine c = new Coroutine(owner, routine, methodName);
            running.Add(c);
            Advance(c);
            return c;
        }
        internal static void Stop(MonoBehaviour owner, Predicate<Coroutine> which)
        {
            foreach (Coroutine c in running.ToArray())
                if (ReferenceEquals(c.Owner, owner) && which(c)) { c.Done = true; running.Remove(c); }
        }
        internal static void Clear() { running.Clear(); yieldedFrame.Clear(); }

        static void Advance(Coroutine c)
        {
            while (!c.Done)
            {
                if (c.Stack.Count == 0) { Finish(c); return; }
                IEnumerator top = c.Stack.Peek();
                bool moved;
                try { moved = top.MoveNext(); }
                catch (Exception e) { Debug.LogException(e, c.Owner); Finish(c); return; }
                if (c.Done) return;
                if (!moved) { c.Stack.Pop(); continue; }
                object y = top.Current;
                if (y is IEnumerator nested) { c.Stack.Push(nested); continue; }
                c.Waiting = y;
                if (y is WaitForSeconds w) c.WaitUntil = Time.time + w.Seconds;
                yieldedFrame[c] = Time.frameCount;
                return;
            }
        }
        static void Finish(Coroutine c) { c.Done = true; running.Remove(c); yieldedFrame.Remove(c); }

        static bool Ready(Coroutine c, bool endOfFrame)
        {
            object w = c.Waiting;
            if (w is WaitForEndOfFrame) return endOfFrame;
            if (endOfFrame || !yieldedFrame.TryGetValue(c, out int f) || f >= Time.frameCount) return false;
            if (w is WaitForSeconds) return Time.time >= c.WaitUntil;
            if (w is Coroutine other) return other.Done;
            if (w is IPendingYield p) return p.IsDone;
            return true;
        }
        internal static void Resume(bool endOfFrame)
        {
            foreach (Coroutine c in running.ToArray())
            {
                if (c.Done) continue;
                if (c.Owner.destroyed || !c.Owner.gameObject.activeInHierarchy) { Finish(c); continue; }
                if (Ready(c, endOfFrame)) { c.Waiting = null; Advance(c); }
            }
        }
    }

    // Placeholder prefabs: what the code asks for comes into being.
    internal static class Placeholders
    {
        const int MaxDepth = 3;
        internal static readonly Dictionary<string, Action<GameObject>> prefabs = new Dictionary<string, Action<GameObject>>();
        internal static GameObject NewPrefab(string name) => new GameObject(name, true) { placeholder = true };

        internal static Component Materialise(GameObject g, Type type)
        {
            if (!typeof(Component).IsAssignableFrom(type) || type.IsInterface || type.ContainsGenericParameters) return null;
            if (type.IsAbstract)
            {
                // The prefab holds the one concrete kind that the project has of it.
                Type[] kinds = Array.FindAll(type.Assembly.GetTypes(), t => !t.IsAbstract && type.IsAssignableFrom(t));
                if (kinds.Length != 1) return null;
                type = kinds[0];
            }
            // The object holds one kind of a family of the project's classes (such as a panel's root script): asked for
            // another kind of that family, it has none.
            foreach (Component held in g.components)
                for (Type t = type.BaseType; t != null && t.Assembly != typeof(Placeholders).Assembly; t = t.BaseType)
                    if (t.IsInstanceOfType(held)) return null;
            return g.AddComponent(type);
        }
        static GameObject Child(GameObject g, string name, int depth = -1)
        {
            foreach (Transform t in g.transform.children) if (t.name == name) return t.gameObject;
            GameObject c = new GameObject(name, true) { placeholder = true, placeholderDepth = depth < 0 ? g.placeholderDepth + 1 : depth };
            c.transform.LinkParent(g.transform);
            if (!g.isAsset) { PlayerLoop.MoveToScene(c, true); if (c.activeInHierarchy) PlayerLoop.RunActivation(c); }
            return c;
        }
        // A placeholder child as the field's type holds it: the object, its transform or its component of that type.
        static object As(GameObject child, Type t) => t == typeof(GameObject) ? child : t == typeof(Transform) ? child.transform : (object)child.GetComponent(t);
        internal static Transform MakeChildPath(Transform t, string path)
        {
            foreach (string part in path.Split('/'))
            {
                if (part.Length == 0) continue;
                if (part == "..") { t = t.parent; if (t == null) return null; continue; }
                t = Child(t.gameObject, part).transform;
            }
            return t;
        }
        internal static void Wire(Component c)
        {
            GameObject g = c.gameObject;
            for (Type t = c.GetType(); t != null && t.Namespace != "UnityEngine"; t = t.BaseType)
                foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                {
                    if (!Cloner.Serialized(f)) continue;
                    Type ft = f.FieldType;
                    if (typeof(Object).IsAssignableFrom(ft) && ft != typeof(GameObject) && !typeof(Component).IsAssignableFrom(ft)) { BlankAsset(c, f); continue; }
                    if (ft.IsArray && ft.GetArrayRank() == 1 && g.placeholderDepth < MaxDepth && ArrayItems(c, f)) continue;
                    if (ft != typeof(GameObject) && !typeof(Component).IsAssignableFrom(ft)) { SerializedDefault(c, f, 0, g.placeholderDepth < MaxDepth ? () => g : (Func<GameObject>)null); continue; }
                    if (g.placeholderDepth >= MaxDepth || f.GetValue(c) is Object cur && cur || f.IsDefined(typeof(HideInInspector), false)) continue;
                    if (ft != typeof(GameObject) && ft != typeof(Transform) && (ft.IsAbstract || ft == typeof(Component) || ft == typeof(Behaviour) || ft == typeof(MonoBehaviour))) continue;
                    GameObject child = Child(g, f.Name);
                    f.SetValue(c, As(child, ft));
                    if (prefabs.TryGetValue(t.Name + "." + f.Name, out Action<GameObject> build)) build(child);
                }
            if (c.GetType().Assembly != typeof(Placeholders).Assembly) HandlerButtons(c);
        }

        // The prefab's buttons: each handler of the project's component (OnXxx() or OnXxx(GameObject), public or not, as a
        // UIButtonMessage calls it by name) gets a child of that name whose UIButtonMessage calls it on a click, as the
        // prefab's wiring would. Engine and NGUI messages other than OnClick are not handlers.
        static readonly HashSet<string> Messages = new HashSet<string> { "OnEnable", "OnDisable", "OnDestroy", "OnGUI",
            "OnApplicationPause", "OnApplicationQuit", "OnApplicationFocus", "OnLevelWasLoaded", "OnValidate",
            "OnPress", "OnDrag", "OnDrop", "OnHover", "OnSelect", "OnScroll", "OnKey", "OnTooltip", "OnDoubleClick",
            "OnDragStart", "OnDragEnd", "OnDragOver", "OnDragOut", "OnBecameVisible", "OnBecameInvisible", "OnSubmit",
            "OnMouseDown", "OnMouseUp", "OnMouseUpAsButton", "OnMouseEnter", "OnMouseExit", "OnMouseOver", "OnMouseDrag",
            "OnPreRender", "OnPostRender", "OnPreCull", "OnRenderObject", "OnWillRenderObject", "OnDrawGizmos",
            "OnDrawGizmosSelected", "OnTransformParentChanged", "OnTransformChildrenChanged", "OnParticleCollision" };
        static void HandlerButtons(Component c)
        {
            for (Type t = c.GetType(); t != null && t.Assembly != typeof(Placeholders).Assembly && t.Name != "UIComponent"; t = t.BaseType)
                foreach (MethodInfo m in t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                {
                    if (m.ReturnType != typeof(void) || m.Name.Length < 3 || !m.Name.StartsWith("On") || !char.IsUpper(m.Name[2])) continue;
                    if (Messages.Contains(m.Name) || m.IsSpecialName || m.GetBaseDefinition().DeclaringType.Name == "UIComponent") continue;
                    ParameterInfo[] ps = m.GetParameters();
                    if (ps.Length > 1 || ps.Length == 1 && ps[0].ParameterType != typeof(GameObject)) continue;
                    bool made = false;
                    foreach (Transform ch in c.transform.children) made |= ch.name == m.Name;
                    if (made) continue;
                    GameObject button = Child(c.gameObject, m.Name);
                    button.AddComponent<BoxCollider>();
                    UIButtonMessage message = button.AddComponent<UIButtonMessage>();
                    message.target = c.gameObject;
                    message.functionName = m.Name;
                }
        }

        // A list of objects, assets or colours that the prefab fills: at least ArrayLength items, each a placeholder child
        // named <field>_<i>, a blank asset or a plain value.
        const int ArrayLength = 8;
        static bool ArrayItems(Component c, FieldInfo f)
        {
            Type et = f.FieldType.GetElementType();
            bool objects = et == typeof(GameObject) || typeof(Component).IsAssignableFrom(et) && !et.IsAbstract;
            bool values = et == typeof(Color) || et == typeof(Vector3) || et == typeof(Vector2) || et == typeof(Texture) || et == typeof(Texture2D);
            if (!objects && !values) return false;
            Array a = (Array)f.GetValue(c);
            Array full = Array.CreateInstance(et, Math.Max(ArrayLength, a == null ? 0 : a.Length));
            if (a != null) Array.Copy(a, full, a.Length);
            for (int i = 0; i < full.Length; i++)
            {
                if (full.GetValue(i) is Object cur && cur) continue;
                if (et == typeof(Color)) { if (a == null || i >= a.Length) full.SetValue(Color.white, i); continue; }
                if (et == typeof(Texture) || et == typeof(Texture2D)) { full.SetValue(new Texture2D(2, 2) { name = f.Name + "_" + i }, i); continue; }
                if (!objects) continue;
                GameObject child = Child(c.gameObject, f.Name + "_" + i);
                full.SetValue(As(child, et), i);
            }
            f.SetValue(c, full);
            return true;
        }

        // An asset that the prefab refers to (material, texture, clip...): missing art is a blank one.
        static void BlankAsset(Component c, FieldInfo f)
        {
            Type ft = f.FieldType;
            if (f.GetValue(c) != null || ft.IsAbstract) return;
            Object asset = ft == typeof(Texture2D) ? new Texture2D(2, 2)
                : typeof(ScriptableObject).IsAssignableFrom(ft) ? ScriptableObject.CreateInstance(ft)
                : ft.GetConstructor(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, null, Type.EmptyTypes, null) != null ? (Object)Activator.CreateInstance(ft, true) : null;
            if (asset == null) return;
            asset.name = f.Name;
            f.SetValue(c, asset);
        }

        // As a prefab's serialized data would have it: no null strings, arrays, lists or [Serializable] objects.
        static bool IsData(Type t) => t.IsClass && t.IsSerializable && !typeof(Object).IsAssignableFrom(t) && !t.IsAbstract && t.GetConstructor(Type.EmptyTypes) != null;
        static object NewData(Type t, int depth, Func<GameObject> owner) { object o = Activator.CreateInstance(t); Fill(o, depth + 1, owner); return o; }
        static void Fill(object o, int depth, Func<GameObject> owner)
        {
            if (depth > 3) return;
            foreach (FieldInfo f in o.GetType().GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic))
            {
                if (!Cloner.Serialized(f)) continue;
                Type ft = f.FieldType;
                if (owner != null && (ft == typeof(GameObject) || typeof(Component).IsAssignableFrom(ft) && !ft.IsAbstract) && f.GetValue(o) == null)
                {
                    GameObject child = Child(owner(), f.Name);
                    f.SetValue(o, As(child, ft));
                }
                else SerializedDefault(o, f, depth, owner);
            }
        }
        static void SerializedDefault(object o, FieldInfo f, int depth, Func<GameObject> owner = null)
        {
            Type ft = f.FieldType;
            object v = f.GetValue(o);
            if (owner != null && IsData(ft))
            {
                // The data's own object references sit under a child named after it, made when the first is needed; the
                // data is part of its owner, so its objects count as the owner's own children for the placeholder depth.
                GameObject made = null;
                Func<GameObject> under = () => made ?? (made = Child(owner(), f.Name, owner().placeholderDepth));
                if (v == null) f.SetValue(o, NewData(ft, depth, under)); else Fill(v, depth + 1, under);
                return;
            }
            if (ft == typeof(string)) { if (v == null) f.SetValue(o, ""); }
            else if (ft.IsArray && ft.GetArrayRank() == 1)
            {
                Type et = ft.GetElementType();
                bool objects = et == typeof(GameObject) || typeof(Component).IsAssignableFrom(et) && !et.IsAbstract;
                if (v == null && owner != null && (objects || IsData(et)))
                {
                    // A list of objects or of data: ArrayLength items, as ArrayItems fills a component's, item i's objects
                    // under the placeholder child <field>_<i>.
                    Array a = Array.CreateInstance(et, ArrayLength);
                    for (int i = 0; i < a.Length; i++)
                    {
                        string name = f.Name + "_" + i;
                        a.SetValue(objects ? As(Child(owner(), name), et) : NewData(et, depth, () => Child(owner(), name, owner().placeholderDepth)), i);
                    }
                    f.SetValue(o, a);
                }
                else if (v == null) f.SetValue(o, Array.CreateInstance(et, 0));
                else if (IsData(et)) { Array a = (Array)v; for (int i = 0; i < a.Length; i++) if (a.GetValue(i) == null) a.SetValue(NewData(et, depth, null), i); }
            }
            else if (ft.IsGenericType && ft.GetGenericTypeDefinition() == typeof(List<>)) { if (v == null) f.SetValue(o, Activator.CreateInstance(ft)); }
            else if (v == null && IsData(ft)) f.SetValue(o, NewData(ft, depth, null));
        }
    }

    // Instantiate: clones the hierarchy and the component fields; references inside the clone point into the clone.
    internal static class Cloner
    {
        internal static bool Serialized(FieldInfo f)
        {
            if (f.IsStatic || f.IsInitOnly || f.IsLiteral || f.IsNotSerialized) return false;
            if (typeof(Delegate).IsAssignableFrom(f.FieldType)) return false;
            // Any public or [SerializeField] field counts, whatever its type, though Unity doesn't
            // serialize some types, such as dictionaries.
            return f.IsPublic || f.IsDefined(typeof(SerializeField), false);
        }

        internal static Object Clone(Object original, Vector3? position, Quaternion? rotation)
        {
            if (ReferenceEquals(original, null) || original.destroyed) throw new ArgumentException("The Object you want to instantiate is null.");
            GameObject src = original as GameObject ?? (original as Component)?.gameObject;
            if (src == null) return original.CloneObject();
            Dictionary<Object, Object> map = new Dictionary<Object, Object>();
            GameObject root = CopyTree(src, map, src.placeholderDepth);
            root.name = src.name + "(Clone)";
            foreach (KeyValuePair<Object, Object> kv in map)
                if (kv.Key is Component sc && !(sc is Transform)) CopyFields(sc, (Component)kv.Value, map);
            PlayerLoop.MoveToScene(root, true);
            if (position.HasValue) { root.transform.position = position.Value; root.transform.rotation = rotation.Value; }
            if (root.activeInHierarchy) PlayerLoop.RunActivation(root);
            return map[original];
        }

        // A copy is a whole object of its own: its placeholder depth counts from the copy's root.
        static GameObject CopyTree(GameObject src, Dictionary<Object, Object> map, int baseDepth)
        {
            GameObject g = new GameObject(src.name, true) { placeholder = src.placeholder, placeholderDepth = src.placeholderDepth - baseDepth, layer = src.layer, tag = src.tag };
            if (!src.activeSelf) g.SetActive(false);
            Transform st = src.transform, t = g.transform;
            t.localPosition = st.localPosition; t.localRotation = st.localRotation; t.localScale = st.localScale;
            map[src] = g; map[st] = t;
            foreach (Component c in src.components)
            {
                if (c is Transform) continue;
                Component n = (Component)Activator.CreateInstance(c.GetType(), true);
                n.Attach(g);
                g.components.Add(n);
                if (c is Behaviour b && !b.enabled) ((Behaviour)n).EnabledRaw(false);
                map[c] = n;
            }
            foreach (Transform ct in st.children) CopyTree(ct.gameObject, map, baseDepth).transform.LinkParent(t);
            return g;
        }

        static void CopyFields(Component src, Component dst, Dictionary<Object, Object> map)
        {
            for (Type t = src.GetType(); t != null && t != typeof(MonoBehaviour) && t != typeof(Behaviour) && t != typeof(Component); t = t.BaseType)
            {
                bool builtin = t.Namespace == "UnityEngine";
                foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                    if (builtin ? !f.IsInitOnly : Serialized(f)) f.SetValue(dst, Remap(f.GetValue(src), map));
            }
        }

        static object Remap(object v, Dictionary<Object, Object> map)
        {
            if (v is Object o) return map.TryGetValue(o, out Object m) ? m : o;
            if (v is Array a)
            {
                Array r = (Array)a.Clone();
                for (int i = 0; i < r.Length; i++) r.SetValue(Remap(r.GetValue(i), map), i);
                return r;
            }
            if (v is IList list && v.GetType().IsGenericType && v.GetType().GetGenericTypeDefinition() == typeof(List<>))
            {
                IList r = (IList)Activator.CreateInstance(v.GetType());
                foreach (object x in list) r.Add(Remap(x, map));
                return r;
            }
            // A [Serializable] data object of the project is copied, as Unity copies it, its references into the clone.
            Type dt = v?.GetType();
            if (dt != null && dt.IsClass && dt.IsSerializable && !(v is string) && !(v is Delegate) && dt.Assembly != typeof(object).Assembly && !(dt.Namespace ?? "").StartsWith("System"))
            {
                object r = typeof(object).GetMethod("MemberwiseClone", BindingFlags.Instance | BindingFlags.NonPublic).Invoke(v, null);
                foreach (FieldInfo f in dt.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic))
                    if (Serialized(f)) f.SetValue(r, Remap(f.GetValue(v), map));
                return r;
            }
            // Values of any other type come back as they are, so a public Dictionary field ends up
            // shared by the original and its clone; in Unity the clone keeps the dictionary its
            // own initialiser made.
            return v;
        }
    }
}
