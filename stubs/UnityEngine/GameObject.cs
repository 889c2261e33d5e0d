// Stand-in for the Unity engine: GameObject (components, activation, tags, messages, placeholders).
using System;
using System.Collections.Generic;
using UnityEngine.StandIn;

namespace UnityEngine
{
    public enum SendMessageOptions { RequireReceiver = 0, DontRequireReceiver = 1 }
    public enum PrimitiveType { Sphere, Capsule, Cylinder, Cube, Plane, Quad }

    public sealed class GameObject : Object
    {
        internal readonly List<Component> components = new List<Component>();
        internal bool isAsset;        // a prefab/asset: not in the scene, no callbacks
        internal bool placeholder;    // a stand-in prefab: asked-for components and children come into being
        internal int placeholderDepth;
        internal bool dontDestroy;
        bool activeSelfValue = true;
        Transform tr;

        public GameObject() : this("New Game Object") { }
        public GameObject(string name) : this(name, false) { }
        internal GameObject(string name, bool asAsset)
        {
            this.name = name;
            isAsset = asAsset;
            tr = new Transform();
            tr.Attach(this);
            components.Add(tr);
            if (!asAsset) PlayerLoop.Register(this);
        }

        public GameObject gameObject => this;
        public Transform transform => tr;
        public int layer { get; set; }
        string tagValue = "Untagged";
        /// <summary>
        /// Any tag string is stored as given here, and null or empty becomes "Untagged"; Unity
        /// throws when a tag is set that is not defined in the project's tag list.
        /// </summary>
        public string tag { get => tagValue; set => tagValue = string.IsNullOrEmpty(value) ? "Untagged" : value; }
        public bool CompareTag(string t) => tagValue == t;

        public bool activeSelf => activeSelfValue;
        public bool activeInHierarchy => !destroyed && activeSelfValue && (tr.parent == null || tr.parent.gameObject.activeInHierarchy);
        [Obsolete] public bool active { get => activeInHierarchy; set => SetActive(value); }
        public void SetActive(bool value)
        {
            if (activeSelfValue == value) return;
            bool before = activeInHierarchy;
            activeSelfValue = value;
            PlayerLoop.ActivationChanged(this, before);
        }

        // components
        public Component AddComponent(Type type) => PlayerLoop.AddComponent(this, type);
        public T AddComponent<T>() where T : Component => (T)AddComponent(typeof(T));
        [Obsolete] public Component AddComponent(string className) => AddComponent(AssetJson.FindType(className));
        // Obsolete shortcut properties that old scripts use.
        public Renderer renderer => GetComponent<Renderer>();
        public Collider collider => GetComponent<Collider>();
        public Camera camera => GetComponent<Camera>();
        public Animation animation => GetComponent<Animation>();
        public ParticleSystem particleSystem => GetComponent<ParticleSystem>();
        public Component GetComponent(Type type)
        {
            foreach (Component c in components) if (type.IsInstanceOfType(c)) return c;
            // On a placeholder GameObject that is not destroyed, a lookup that finds no match
            // creates the component through Placeholders.Materialise instead of returning null as
            // Unity does.
            return placeholder && !destroyed ? Placeholders.Materialise(this, type) : null;
        }
        public T GetComponent<T>() => (T)(object)GetComponent(typeof(T));
        public Component GetComponent(string type)
        {
            foreach (Component c in components) if (c.GetType().Name == type || c.GetType().FullName == type) return c;
            return null;
        }
        public Component[] GetComponents(Type type) => components.FindAll(type.IsInstanceOfType).ToArray();
        public T[] GetComponents<T>() => Array.ConvertAll(GetComponents(typeof(T)), c => (T)(object)c);

        public Component GetComponentInChildren(Type type) => GetComponentInChildren(type, false);
        public Component GetComponentInChildren(Type type, bool includeInactive)
        {
            Component c = Search.FirstInChildren(this, type, includeInactive);
            return c == null && placeholder && !destroyed ? Placeholders.Materialise(this, type) : c;
        }
        public T GetComponentInChildren<T>() => (T)(object)GetComponentInChildren(typeof(T), false);
        public Component[] GetComponentsInChildren(Type type) => GetComponentsInChildren(type, false);
        public Component[] GetComponentsInChildren(Type type, bool includeInactive) => Search.AllInChildren(this, type, includeInactive).ToArray();
        public T[] GetComponentsInChildren<T>() => GetComponentsInChildren<T>(false);
        public T[] GetComponentsInChildren<T>(bool includeInactive) => Search.AllInChildren(this, typeof(T), includeInactive).ConvertAll(c => (T)(object)c).ToArray();
        // messages
        public void SendMessage(string methodName) => Messages.Send(this, methodName, null, false, SendMessageOptions.RequireReceiver);
        public void SendMessage(string methodName, object value) => Messages.Send(this, methodName, value, true, SendMessageOptions.RequireReceiver);
        public void SendMessage(string methodName, SendMessageOptions options) => Messages.Send(this, methodName, null, false, options);
        public void SendMessage(string methodName, object value, SendMessageOptions options) => Messages.Send(this, methodName, value, true, options);
        public void BroadcastMessage(string methodName) => Messages.Broadcast(this, methodName, null, false, SendMessageOptions.RequireReceiver);
        public void BroadcastMessage(string methodName, object parameter) => Messages.Broadcast(this, methodName, parameter, true, SendMessageOptions.RequireReceiver);
        public void BroadcastMessage(string methodName, SendMessageOptions options) => Messages.Broadcast(this, methodName, null, false, options);
        public void BroadcastMessage(string methodName, object parameter, SendMessageOptions options) => Messages.Broadcast(this, methodName, parameter, true, options);

        // finding
        public static GameObject Find(string name)
        {
            if (string.IsNullOrEmpty(name)) return null;
            string path = name.TrimStart('/');
            int slash = path.IndexOf('/');
            string first = slash < 0 ? path : path.Substring(0, slash);
            foreach (GameObject g in PlayerLoop.SceneObjects())
            {
                if (!g.activeInHierarchy) continue;
                if (slash < 0) { if (g.name == name) return g; continue; }
                if (g.transform.parent != null || g.name != first) continue;
                Transform t = g.transform.FindExisting(path.Substring(slash + 1));
                if (t != null && t.gameObject.activeInHierarchy) return t.gameObject;
            }
            return null;
        }
        public static GameObject CreatePrimitive(PrimitiveType type)
        {
            // Every primitive gets a MeshRenderer and a BoxCollider. Unity adds a MeshFilter too,
            // and a collider that fits the shape: sphere for Sphere, capsule for Capsule and
            // Cylinder, mesh for Plane and Quad.
            GameObject g = new GameObject(type.ToString());
            g.AddComponent<MeshRenderer>();
            g.AddComponent<BoxCollider>();
            return g;
        }
    }
}
