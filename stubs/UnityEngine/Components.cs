// Stand-in for the Unity engine: built-in components and assets (camera, renderer, audio, animation...): state only, nothing drawn.
using System;
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine
{
    public enum FogMode { Linear = 1, Exponential = 2, ExponentialSquared = 3 }
    public enum TextureFormat { Alpha8 = 1, ARGB4444 = 2, RGB24 = 3, RGBA32 = 4, ARGB32 = 5, RGB565 = 7 }
    public enum WrapMode { Once = 1, Loop = 2, PingPong = 4, Default = 0, ClampForever = 8, Clamp = 1 }
    public enum PlayMode { StopSameLayer = 0, StopAll = 4 }
    public enum AnimatorUpdateMode { Normal = 0, AnimatePhysics = 1, UnscaledTime = 2 }
    public enum ObstacleAvoidanceType { NoObstacleAvoidance = 0, LowQualityObstacleAvoidance = 1, MedQualityObstacleAvoidance = 2, GoodQualityObstacleAvoidance = 3, HighQualityObstacleAvoidance = 4 }

    public class Camera : Behaviour
    {
        static readonly List<Camera> all = new List<Camera>();
        public Camera() { all.Add(this); }
        static IEnumerable<Camera> Live() { all.RemoveAll(c => !c); foreach (Camera c in all) if (c.enabled && c.gameObject.activeInHierarchy && !c.gameObject.isAsset) yield return c; }
        public static Camera main { get { foreach (Camera c in Live()) if (c.CompareTag("MainCamera")) return c; return null; } }
        /// <summary>
        /// current is the first live camera in creation order whenever it is read, while in Unity
        /// it is the camera that is being rendered at the moment.
        /// </summary>
        public static Camera current { get { foreach (Camera c in Live()) return c; return null; } }
        public static Camera[] allCameras => new List<Camera>(Live()).ToArray();
        /// <summary>
        /// A new camera here is orthographic with size 1, while a new camera in Unity is
        /// perspective, with an orthographic size of 5.
        /// </summary>
        public bool orthographic = true;
        public float orthographicSize = 1f;
        public float fieldOfView = 60f;
        public float nearClipPlane = 0.3f;
        public float depth;
        public int cullingMask = -1;
        public Color backgroundColor = new Color(0.19f, 0.3f, 0.47f, 0f);
        public Rect rect = new Rect(0, 0, 1, 1);
        public RenderTexture targetTexture;
        /// <summary>
        /// The setter drops its value, so aspect always follows the pixel size: 800 by 600 gives
        /// 1.333. In Unity, setting aspect overrides it until ResetAspect.
        /// </summary>
        public float aspect { get => (float)pixelWidth / pixelHeight; set { } }
        public Rect pixelRect => new Rect(rect.x * Screen.width, rect.y * Screen.height, rect.width * Screen.width, rect.height * Screen.height);
        public int pixelWidth => targetTexture != null ? targetTexture.width : (int)(rect.width * Screen.width);
        public int pixelHeight => targetTexture != null ? targetTexture.height : (int)(rect.height * Screen.height);
        public void Render() { }

        // Orthographic and perspective projection, computed from the transform.
        float HalfHeight(float dist) => orthographic ? orthographicSize : dist * Mathf.Tan(fieldOfView * 0.5f * Mathf.Deg2Rad);
        public Vector3 ViewportToWorldPoint(Vector3 v)
        {
            float h = HalfHeight(v.z), w = h * aspect;
            Vector3 local = new Vector3((v.x * 2f - 1f) * w, (v.y * 2f - 1f) * h, v.z);
            return transform.position + transform.rotation * local;
        }
        public Vector3 WorldToViewportPoint(Vector3 p)
        {
            Vector3 local = Quaternion.Inverse(transform.rotation) * (p - transform.position);
            float h = HalfHeight(local.z), w = h * aspect;
            return new Vector3(w == 0 ? 0.5f : (local.x / w + 1f) * 0.5f, h == 0 ? 0.5f : (local.y / h + 1f) * 0.5f, local.z);
        }
        public Vector3 ScreenToViewportPoint(Vector3 s) { Rect r = pixelRect; return new Vector3((s.x - r.x) / r.width, (s.y - r.y) / r.height, s.z); }
        public Vector3 ViewportToScreenPoint(Vector3 v) { Rect r = pixelRect; return new Vector3(r.x + v.x * r.width, r.y + v.y * r.height, v.z); }
        public Vector3 ScreenToWorldPoint(Vector3 s) => ViewportToWorldPoint(ScreenToViewportPoint(s));
        public Vector3 WorldToScreenPoint(Vector3 p) => ViewportToScreenPoint(WorldToViewportPoint(p));
        public Ray ViewportPointToRay(Vector3 v)
        {
            Vector3 a = ViewportToWorldPoint(new Vector3(v.x, v.y, nearClipPlane)), b = ViewportToWorldPoint(new Vector3(v.x, v.y, nearClipPlane + 1f));
            return new Ray(a, b - a) { camera = this };
        }
        public Ray ScreenPointToRay(Vector3 s) => ViewportPointToRay(ScreenToViewportPoint(s));
    }

    public static class RenderSettings
    {
        public static bool fog { get; set; }
        public static FogMode fogMode { get; set; } = FogMode.ExponentialSquared;
        public static Color fogColor { get; set; } = Color.gray;
        public static float fogDensity { get; set; } = 0.01f;
        public static float fogStartDistance { get; set; }
        public static float fogEndDistance { get; set; } = 300f;
        public static Material skybox { get; set; }
    }

    public static class Graphics
    {
        public static void Blit(Texture source, RenderTexture dest) { }
    }

    public static class Gizmos
    {
        public static Color color { get; set; } = Color.white;
        public static void DrawLine(Vector3 from, Vector3 to) { }
    }

    public class Material : Object
    {
        readonly Dictionary<string, object> props = new Dictionary<string, object>();
        internal Material() { }
        public Material(Material source) { if (source != null) { renderQueue = source.renderQueue; foreach (var kv in source.props) props[kv.Key] = kv.Value; name = source.name; } }
        public int renderQueue { get; set; } = 2000;
        public Color color { get => GetColor("_Color"); set => SetColor("_Color", value); }
        public Texture mainTexture { get => GetTexture("_MainTex"); set => SetTexture("_MainTex", value); }
        public Vector2 mainTextureOffset { get => GetTextureOffset("_MainTex"); set => SetTextureOffset("_MainTex", value); }
        public void SetColor(string n, Color c) => props[n] = c;
        public Color GetColor(string n) => props.TryGetValue(n, out object v) && v is Color c ? c : Color.white;
        public void SetTexture(string n, Texture t) => props[n] = t;
        public Texture GetTexture(string n) => props.TryGetValue(n, out object v) ? v as Texture : null;
        public void SetFloat(string n, float f) => props[n] = f;
        public float GetFloat(string n) => props.TryGetValue(n, out object v) && v is float f ? f : 0f;
        public void SetTextureOffset(string n, Vector2 o) => props[n + "_Offset"] = o;
        public Vector2 GetTextureOffset(string n) => props.TryGetValue(n + "_Offset", out object v) ? (Vector2)v : Vector2.zero;
    }

    public class Texture : Object
    {
        public Texture() { }
        public virtual int width { get; set; } = 2;
        public virtual int height { get; set; } = 2;
    }

    public sealed class Texture2D : Texture
    {
        Texture2D() { } // an image that Resources loads
        public Texture2D(int width, int height) : this(width, height, TextureFormat.RGBA32, true) { }
        public Texture2D(int width, int height, TextureFormat format, bool mipmap) { this.width = Math.Max(1, width); this.height = Math.Max(1, height); }
        public void Apply() { }
        /// <summary>
        /// ReadPixels copies nothing and EncodeToPNG gives an empty array, while Unity reads from
        /// the active render target and encodes a real PNG.
        /// </summary>
        public void ReadPixels(Rect source, int destX, int destY) { }
        public void ReadPixels(Rect source, int destX, int destY, bool recalculateMipMaps) { }
        public byte[] EncodeToPNG() => new byte[0];
    }

    public sealed class RenderTexture : Texture
    {
        public RenderTexture(int width, int height, int depth) { this.width = width; this.height = height; this.depth = depth; }
        public int depth { get; set; }
        public static RenderTexture active { get; set; }
        public bool Create() => true;
        public void Release() { }
        /// <summary>
        /// Each call builds a new texture and ReleaseTemporary does nothing, while Unity hands out
        /// and takes back textures from a pool.
        /// </summary>
        public static RenderTexture GetTemporary(int width, int height, int depth) => new RenderTexture(width, height, depth);
        public static void ReleaseTemporary(RenderTexture temp) { }
    }

    public class Renderer : Component
    {
        Material[] mats = { new Material() };
        public bool enabled { get; set; } = true;
        /// <summary>
        /// material and sharedMaterial are one and the same object here, while in Unity reading
        /// material first gives the renderer its own copy, so that edits don't reach other
        /// renderers that share it.
        /// </summary>
        public Material material { get => mats.Length > 0 ? mats[0] : null; set { if (mats.Length == 0) mats = new Material[1]; mats[0] = value; } }
        public Material sharedMaterial { get => material; set => material = value; }
        // As Unity: the first read makes the renderer's own copies, named "<name> (Instance)"; each read gives a new array.
        bool instanced;
        public Material[] materials
        {
            get { if (!instanced) { instanced = true; mats = Array.ConvertAll(mats, m => m == null ? null : new Material(m) { name = m.name + " (Instance)" }); } return (Material[])mats.Clone(); }
            set { mats = value ?? new Material[0]; instanced = true; }
        }
        public int sortingOrder { get; set; }
        /// <summary>
        /// The bounds are centred on the position, with the lossy scale as their size, while Unity
        /// takes them from the mesh.
        /// </summary>
        public Bounds bounds => new Bounds(transform.position, transform.lossyScale);
    }
    public class MeshRenderer : Renderer { }

    public class AudioClip : Object
    {
        public float length { get; set; }
    }

    public class AudioSource : Behaviour
    {
        float startedAt = -1f;
        bool paused;
        public AudioClip clip;
        public float volume = 1f;
        public float pitch = 1f;
        public bool loop;
        public bool mute;
        /// <summary>
        /// time keeps whatever is set and never advances, and isPlaying doesn't read it; in Unity,
        /// time is the playback position.
        /// </summary>
        public float time { get; set; }
        public bool isPlaying => startedAt >= 0f && !paused && (loop || clip == null || Time.time - startedAt < clip.length || clip.length <= 0f && Time.time == startedAt);
        public void Play() { startedAt = Time.time; paused = false; }
        public void Stop() { startedAt = -1f; paused = false; }
        public void Pause() { paused = true; }
        public static void PlayClipAtPoint(AudioClip c, Vector3 position) { }
    }

    public class AnimationClip : Object
    {
        public float length { get; set; }
        public WrapMode wrapMode { get; set; }
    }

    public sealed class AnimationState
    {
        internal Animation owner;
        internal bool playing;
        internal float startedAt;
        public string name { get; set; }
        public AnimationClip clip { get; set; }
        public float speed { get; set; } = 1f;
        public bool enabled { get => playing; set => playing = value; }
        public WrapMode wrapMode { get; set; }
        public float length => clip != null ? clip.length : 0f;
        float timeOffset;
        public float time
        {
            get => playing ? timeOffset + (Time.time - startedAt) * speed : timeOffset;
            set { timeOffset = value; startedAt = Time.time; }
        }
        public float normalizedTime { get => length > 0f ? time / length : 0f; set => time = value * length; }
        WrapMode Mode => wrapMode != WrapMode.Default ? wrapMode : owner != null ? owner.wrapMode : WrapMode.Once;
        internal bool Running => playing && (Mode == WrapMode.Loop || Mode == WrapMode.PingPong || Mode == WrapMode.ClampForever || Math.Abs(time) < length);
    }

    public class Animation : Behaviour, IEnumerable
    {
        readonly List<AnimationState> states = new List<AnimationState>();
        public AnimationClip clip;
        public WrapMode wrapMode = WrapMode.Default;
        AnimationState State(string n, bool create)
        {
            AnimationState s = states.Find(x => x.name == n);
            if (s == null && create) { s = new AnimationState { owner = this, name = n, clip = clip != null && clip.name == n ? clip : new AnimationClip { name = n } }; states.Add(s); }
            return s;
        }
        /// <summary>
        /// An unknown name makes a new state, so this never gives null, while Unity gives null for
        /// a name the Animation has no clip for.
        /// </summary>
        public AnimationState this[string name] => State(name, true);
        public bool isPlaying => states.Exists(s => s.Running);
        public bool IsPlaying(string name) { AnimationState s = State(name, false); return s != null && s.Running; }
        public bool Play() => clip != null ? Play(clip.name) : Play(states.Count > 0 ? states[0].name : "default");
        public bool Play(string animation) => Play(animation, PlayMode.StopSameLayer);
        /// <summary>
        /// mode is ignored: every state stops, the named one restarts from 0, even one just made
        /// for an unknown name, and the result is always true. Unity returns false when there is no
        /// such clip.
        /// </summary>
        public bool Play(string animation, PlayMode mode)
        {
            foreach (AnimationState o in states) o.playing = false;
            AnimationState s = State(animation, true);
            s.playing = true; s.time = 0f;
            return true;
        }
        public void CrossFade(string animation) => Play(animation);
        public void Stop() { foreach (AnimationState s in states) { s.playing = false; s.time = 0f; } }
        public void Stop(string name) { AnimationState s = State(name, false); if (s != null) { s.playing = false; s.time = 0f; } }
        public void Rewind() { foreach (AnimationState s in states) s.time = 0f; }
        public void Rewind(string name) { AnimationState s = State(name, false); if (s != null) s.time = 0f; }
        public int GetClipCount() => states.Count;
        public IEnumerator GetEnumerator() => states.ToArray().GetEnumerator();
    }

    public class RuntimeAnimatorController : Object { }

    public class Animator : Behaviour
    {
        readonly Dictionary<string, object> parameters = new Dictionary<string, object>();
        public RuntimeAnimatorController runtimeAnimatorController;
        public float speed = 1f;
        public AnimatorUpdateMode updateMode;
        public void SetTrigger(string name) => parameters[name] = true;
        public void SetFloat(string name, float value) => parameters[name] = value;
        public float GetFloat(string name) => parameters.TryGetValue(name, out object v) && v is float f ? f : 0f;
        public string playing { get; private set; }
        public AnimatorStateInfo GetCurrentAnimatorStateInfo(int layerIndex) => new AnimatorStateInfo(playing);
        public void Play(string stateName) => playing = stateName;
    }

    // No clips here: a state has no length, so it is always at its end.
    public struct AnimatorStateInfo
    {
        readonly string state;
        internal AnimatorStateInfo(string state) { this.state = state; }
        public float length => 0f;
        public float normalizedTime => 1f;
        public bool loop => false;
        public bool IsName(string name) => state == name;
        public int nameHash => state == null ? 0 : state.GetHashCode();
    }

    public class ParticleSystem : Component
    {
        bool playing;
        public float emissionRate = 10f;
        public bool loop = true;
        public bool playOnAwake = true;
        public float duration = 5f;
        public float playbackSpeed = 1f;
        public bool enableEmission = true;
        public float time { get; set; }
        public bool isPlaying => playing;
        public bool isPaused { get; private set; }
        public void Play() => Play(true);
        public void Play(bool withChildren) { playing = true; isPaused = false; if (withChildren) Each(p => p.Play(false)); }
        public void Stop() => Stop(true);
        public void Stop(bool withChildren) { playing = false; if (withChildren) Each(p => p.Stop(false)); }
        public void Pause() => Pause(true);
        public void Pause(bool withChildren) { isPaused = true; if (withChildren) Each(p => p.Pause(false)); }
        public void Clear() => Clear(true);
        /// <summary>
        /// Clear does nothing, and IsAlive only tells whether Play came after the last Stop,
        /// whatever withChildren is; in Unity a stopped system stays alive while its particles
        /// last.
        /// </summary>
        public void Clear(bool withChildren) { }
        public void Simulate(float t) => Simulate(t, true, true);
        public void Simulate(float t, bool withChildren, bool restart) { time = restart ? t : time + t; }
        public bool IsAlive() => playing;
        public bool IsAlive(bool withChildren) => playing;
        void Each(Action<ParticleSystem> a) { foreach (ParticleSystem p in GetComponentsInChildren<ParticleSystem>(true)) if (p != this) a(p); }
    }

    public class Collider : Component
    {
        public bool isTrigger { get; set; }
        public bool enabled { get; set; } = true;
        public Bounds bounds => new Bounds(transform.position, transform.lossyScale);
    }
    public class BoxCollider : Collider
    {
        public Vector3 center { get; set; }
        public Vector3 size { get; set; } = Vector3.one;
    }

    // Nothing is drawn, so a ray hits only what lies under the start's finger (Input.Finger): that enabled collider, when
    // its layer is in the mask and the ray comes from an enabled camera that draws that layer.
    public static class Physics
    {
        const int DefaultRaycastLayers = ~(1 << 2); // all but "Ignore Raycast"
        public static bool Raycast(Ray ray, out RaycastHit hitInfo, float maxDistance) => Raycast(ray, out hitInfo, maxDistance, DefaultRaycastLayers);
        public static bool Raycast(Ray ray, out RaycastHit hitInfo, float maxDistance, int layerMask)
        {
            RaycastHit[] hits = RaycastAll(ray, maxDistance, layerMask);
            hitInfo = hits.Length > 0 ? hits[0] : default;
            return hits.Length > 0;
        }
        /// <summary>
        /// Rays given as an origin and a direction never hit here, while Unity casts them against
        /// the scene's colliders.
        /// </summary>
        public static bool Raycast(Vector3 origin, Vector3 direction, out RaycastHit hitInfo, float maxDistance) { hitInfo = default; return false; }
        public static bool Raycast(Vector3 origin, Vector3 direction, out RaycastHit hitInfo, float maxDistance, int layerMask) { hitInfo = default; return false; }
        public static RaycastHit[] RaycastAll(Ray ray, float maxDistance) => RaycastAll(ray, maxDistance, DefaultRaycastLayers);
        public static RaycastHit[] RaycastAll(Ray ray, float maxDistance, int layerMask)
        {
            Collider c = Input.under;
            Camera cam = ray.camera;
            if (c == null || !c.enabled || !c.gameObject.activeInHierarchy || cam == null || !cam.enabled || !cam.gameObject.activeInHierarchy) return new RaycastHit[0];
            int layer = 1 << c.gameObject.layer;
            if ((layerMask & layer) == 0 || (cam.cullingMask & layer) == 0) return new RaycastHit[0];
            Vector3 p = c.transform.position;
            // maxDistance is never checked, and the hit point is the collider's position rather
            // than where the ray meets its surface, while Unity drops hits beyond maxDistance.
            return new[] { new RaycastHit { collider = c, point = p, distance = Vector3.Distance(ray.origin, p) } };
        }
    }

    // Moves straight to the destination at its speed each frame that the code asks (no navigation mesh here).
    public class NavMeshAgent : Behaviour
    {
        Vector3 dest;
        bool hasDest;
        public float speed = 3.5f;
        public float radius = 0.5f;
        public ObstacleAvoidanceType obstacleAvoidanceType = ObstacleAvoidanceType.HighQualityObstacleAvoidance;
        public bool autoRepath = true;
        public float angularSpeed = 120f;
        public bool isStopped { get; set; }
        public Vector3 destination { get => dest; set => SetDestination(value); }
        public bool SetDestination(Vector3 target) { dest = target; hasDest = true; isStopped = false; return true; }
        public float remainingDistance => hasDest ? Vector3.Distance(transform.position, dest) : 0f;
        public void Stop() { isStopped = true; }
        public void Resume() { isStopped = false; }
        public Vector3 velocity { get; set; }
    }

    public sealed class AnimationCurve
    {
        public Keyframe[] keys { get; set; } = new Keyframe[0];
        /// <summary>
        /// Between keys the value is a straight Lerp and tangents are ignored, while Unity curves
        /// by the keys' tangents. Keys (0,0) and (2,10) at t = 0.5 give 0.25 of the way, so 2.5.
        /// </summary>
        public float Evaluate(float t)
        {
            if (keys.Length == 0) return 0f;
            if (t <= keys[0].time) return keys[0].value;
            for (int i = 1; i < keys.Length; i++)
                if (t <= keys[i].time) return Mathf.Lerp(keys[i - 1].value, keys[i].value, (t - keys[i - 1].time) / (keys[i].time - keys[i - 1].time));
            return keys[keys.Length - 1].value;
        }
    }
    public struct Keyframe
    {
        public float time, value, inTangent, outTangent;
        public Keyframe(float time, float value) { this.time = time; this.value = value; inTangent = outTangent = 0f; }
    }
}
