// Stand-in for the Unity engine: Component, Behaviour and MonoBehaviour (invokes, coroutines).
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine.StandIn;

namespace UnityEngine
{
    public class Component : Object
    {
        internal GameObject owner;
        internal void Attach(GameObject g) { owner = g; }
        public GameObject gameObject => owner;
        /// <summary>
        /// transform is null for a component that has no owner yet, and tag, GetComponent and the
        /// rest then throw; in Unity a component always sits on a game object, so its transform is
        /// never null.
        /// </summary>
        public Transform transform => owner?.transform;
        public override string name { get => owner != null ? owner.name : base.name; set { if (owner != null) owner.name = value; else base.name = value; } }
        public string tag { get => owner.tag; set => owner.tag = value; }
        public bool CompareTag(string t) => owner.CompareTag(t);
        [Obsolete] public bool active { get => owner.activeInHierarchy; set => owner.SetActive(value); }

        public Component GetComponent(Type type) => owner.GetComponent(type);
        public T GetComponent<T>() => owner.GetComponent<T>();
        public Component[] GetComponents(Type type) => owner.GetComponents(type);
        public T[] GetComponents<T>() => owner.GetComponents<T>();
        public Component GetComponentInChildren(Type t) => owner.GetComponentInChildren(t);
        public T GetComponentInChildren<T>() => owner.GetComponentInChildren<T>();
        public Component[] GetComponentsInChildren(Type t) => owner.GetComponentsInChildren(t);
        public T[] GetComponentsInChildren<T>() => owner.GetComponentsInChildren<T>();
        public T[] GetComponentsInChildren<T>(bool includeInactive) => owner.GetComponentsInChildren<T>(includeInactive);

        public void SendMessage(string methodName) => owner.SendMessage(methodName);
        public void SendMessage(string methodName, object value) => owner.SendMessage(methodName, value);
        public void SendMessage(string methodName, SendMessageOptions options) => owner.SendMessage(methodName, options);
        public void SendMessage(string methodName, object value, SendMessageOptions options) => owner.SendMessage(methodName, value, options);
        public void BroadcastMessage(string methodName) => owner.BroadcastMessage(methodName);
        public void BroadcastMessage(string methodName, object parameter) => owner.BroadcastMessage(methodName, parameter);
        public void BroadcastMessage(string methodName, SendMessageOptions options) => owner.BroadcastMessage(methodName, options);
        public void BroadcastMessage(string methodName, object parameter, SendMessageOptions options) => owner.BroadcastMessage(methodName, parameter, options);

        // Obsolete shortcut properties that old scripts use.
        public Renderer renderer => owner.GetComponent<Renderer>();
        public Collider collider => owner.GetComponent<Collider>();
        public Camera camera => owner.GetComponent<Camera>();
        public Animation animation => owner.GetComponent<Animation>();
        public AudioSource audio => owner.GetComponent<AudioSource>();
        public ParticleSystem particleSystem => owner.GetComponent<ParticleSystem>();
    }

    public class Behaviour : Component
    {
        bool enabledValue = true;
        public bool enabled
        {
            get => enabledValue;
            set
            {
                if (enabledValue == value) return;
                enabledValue = value;
                PlayerLoop.EnabledChanged(this);
            }
        }
        internal void EnabledRaw(bool v) { enabledValue = v; }
    }

    public class MonoBehaviour : Behaviour
    {
        internal bool awoken, started, onEnableCalled;

        public void Invoke(string methodName, float time) => PlayerLoop.AddInvoke(this, methodName, time, -1f);
        public void InvokeRepeating(string methodName, float time, float repeatRate) => PlayerLoop.AddInvoke(this, methodName, time, repeatRate);
        public void CancelInvoke() => PlayerLoop.CancelInvoke(this, null);
        public void CancelInvoke(string methodName) => PlayerLoop.CancelInvoke(this, methodName);
        public bool IsInvoking() => PlayerLoop.IsInvoking(this, null);
        public bool IsInvoking(string methodName) => PlayerLoop.IsInvoking(this, methodName);

        public Coroutine StartCoroutine(IEnumerator routine) => Coroutines.Start(this, routine, null);
        public Coroutine StartCoroutine(string methodName) => StartCoroutine(methodName, null);
        public Coroutine StartCoroutine(string methodName, object value)
        {
            IEnumerator e = Messages.InvokeForEnumerator(this, methodName, value);
            return e == null ? null : Coroutines.Start(this, e, methodName);
        }
        public void StopCoroutine(IEnumerator routine) => Coroutines.Stop(this, c => c.Root == routine);
        public void StopCoroutine(Coroutine routine) => Coroutines.Stop(this, c => c == routine);
        public void StopCoroutine(string methodName) => Coroutines.Stop(this, c => c.MethodName == methodName);
    }

    public class YieldInstruction { }

    public sealed class Coroutine : YieldInstruction
    {
        internal readonly MonoBehaviour Owner;
        internal readonly IEnumerator Root;
        internal readonly string MethodName;
        internal readonly Stack<IEnumerator> Stack = new Stack<IEnumerator>();
        internal object Waiting;
        internal float WaitUntil;
        internal bool Done;
        internal Coroutine(MonoBehaviour owner, IEnumerator root, string methodName) { Owner = owner; Root = root; MethodName = methodName; Stack.Push(root); }
    }

    public sealed class WaitForSeconds : YieldInstruction
    {
        internal readonly float Seconds;
        public WaitForSeconds(float seconds) { Seconds = seconds; }
    }
    public sealed class WaitForEndOfFrame : YieldInstruction { }
}
