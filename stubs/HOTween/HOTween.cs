// Stand-in for HOTween (Holoville.HOTween): tweens of named fields/properties driven by the frame loop.
using System;
using System.Collections.Generic;
using Holoville.HOTween.Core;
using Holoville.HOTween.Core.Easing;
using Holoville.HOTween.Plugins.Core;
using UnityEngine;

namespace Holoville.HOTween
{
    /// <summary>
    /// Only these nine curves exist here, far fewer than HOTween's own ease types.
    /// </summary>
    public enum EaseType { Linear, EaseInSine, EaseOutSine, EaseInOutSine, EaseInQuad, EaseOutQuad, EaseInOutQuad, EaseInBack, EaseOutBack }
    public enum LoopType { Restart, Yoyo }
    public enum UpdateType { Update, LateUpdate, FixedUpdate, TimeScaleIndependentUpdate }

    public class TweenEvent
    {
        public IHOTweenComponent tween;
        public object[] parms;
        public TweenEvent(IHOTweenComponent tween, object[] parms) { this.tween = tween; this.parms = parms; }
    }

    public static class HOTween
    {
        static readonly List<ABSTweenComponent> tweens = new List<ABSTweenComponent>();
        static HOTweenRunner runner;
        static float lastRealTime = -1;

        public static Tweener To(object target, float duration, TweenParms parms) { return Add(new Tweener(target, duration, parms, false)); }
        public static Tweener To(object target, float duration, string propName, object endValue) { return To(target, duration, new TweenParms().Prop(propName, endValue)); }
        public static Tweener From(object target, float duration, TweenParms parms) { return Add(new Tweener(target, duration, parms, true)); }

        public static int Kill() { return Kill(t => true); }
        public static int Kill(object target)
        {
            if (target is ABSTweenComponent c) { c.Kill(); return 1; }
            return Kill(t => t is Tweener tw && Equals(tw.target, target));
        }

        static int Kill(Predicate<ABSTweenComponent> match)
        {
            int n = 0;
            foreach (ABSTweenComponent t in tweens.ToArray())
                if (!t.killed && match(t)) { t.Kill(); n++; }
            return n;
        }

        static Tweener Add(Tweener t) { Register(t); return t; }

        internal static void Register(ABSTweenComponent t)
        {
            if (runner == null)
            {
                GameObject go = new GameObject("HOTween");
                go.hideFlags = HideFlags.HideInHierarchy;
                UnityEngine.Object.DontDestroyOnLoad(go);
                runner = go.AddComponent<HOTweenRunner>();
            }
            tweens.Add(t);
        }

        internal static void Unregister(ABSTweenComponent t) { tweens.Remove(t); }

        internal static void Update()
        {
            float real = Time.realtimeSinceStartup;
            float realDt = lastRealTime < 0 || real < lastRealTime ? Time.deltaTime : real - lastRealTime;
            lastRealTime = real;
            foreach (ABSTweenComponent t in tweens.ToArray())
            {
                if (t.killed) { tweens.Remove(t); continue; }
                // LateUpdate and FixedUpdate tweens are stepped in the runner's Update with
                // Time.deltaTime here, unlike HOTween, which advances them in LateUpdate and
                // FixedUpdate.
                try { if (t.Advance(t.updateType == UpdateType.TimeScaleIndependentUpdate ? realDt : Time.deltaTime)) tweens.Remove(t); }
                catch (Exception e) { Debug.LogException(e); }
            }
        }
    }

    public class TweenParms
    {
        internal readonly List<PropertyPlug> props = new List<PropertyPlug>();
        internal EaseType ease = EaseType.EaseOutQuad;
        internal int loops = 1;
        internal LoopType loopType = LoopType.Restart;
        internal float delay;
        internal UpdateType updateType = Holoville.HOTween.UpdateType.Update;
        internal TweenDelegate.TweenCallback onComplete;
        internal TweenDelegate.TweenCallbackWParms onCompleteWParms;
        internal object[] onCompleteParms;

        public TweenParms Prop(string propName, object endValue) { return Prop(propName, endValue, false); }
        public TweenParms Prop(string propName, object endValue, bool isRelative) { props.Add(new PropertyPlug(propName, endValue, isRelative)); return this; }
        public TweenParms Ease(EaseType easeType) { ease = easeType; return this; }
        public TweenParms Loops(int count) { loops = count; return this; }
        public TweenParms Loops(int count, LoopType type) { loops = count; loopType = type; return this; }
        public TweenParms Delay(float seconds) { delay = seconds; return this; }
        public TweenParms UpdateType(UpdateType type) { updateType = type; return this; }
        public TweenParms OnComplete(TweenDelegate.TweenCallback callback) { onComplete = callback; return this; }
        public TweenParms OnComplete(TweenDelegate.TweenCallbackWParms callback, params object[] parms) { onCompleteWParms = callback; onCompleteParms = parms; return this; }
    }

    public class SequenceParms
    {
        internal TweenDelegate.TweenCallback onComplete;
        public SequenceParms OnComplete(TweenDelegate.TweenCallback callback) { onComplete = callback; return this; }
    }

    public class Tweener : ABSTweenComponent
    {
        internal readonly object target;
        readonly List<PropertyPlug> props;
        readonly EaseType ease;

        internal Tweener(object target, float duration, TweenParms p, bool isFrom)
        {
            this.target = target;
            this.duration = duration;
            props = p.props.ConvertAll(d => d.Copy()).FindAll(plug => plug.Bind(target));
            ease = p.ease;
            loops = p.loops;
            loopType = p.loopType;
            delayLeft = p.delay;
            updateType = p.updateType;
            onComplete = p.onComplete;
            onCompleteWParms = p.onCompleteWParms;
            onCompleteParms = p.onCompleteParms;
            if (isFrom)
            {
                foreach (PropertyPlug plug in props) plug.StartFrom();
                started = true;
            }
        }

        internal override bool TargetGone { get { return target == null || (target is UnityEngine.Object o && o == null); } }
        internal override void Startup() { foreach (PropertyPlug plug in props) plug.Startup(); }
        internal override void ApplyLocal(float localTime)
        {
            float t = duration > 0 ? EaseFunc.Evaluate(ease, Mathf.Clamp01(localTime / duration)) : 1f;
            foreach (PropertyPlug plug in props) plug.Apply(t);
        }
    }

    public class Sequence : ABSTweenComponent
    {
        readonly List<KeyValuePair<float, ABSTweenComponent>> items = new List<KeyValuePair<float, ABSTweenComponent>>();
        readonly HashSet<ABSTweenComponent> done = new HashSet<ABSTweenComponent>();

        public Sequence() : this(new SequenceParms()) { }
        public Sequence(SequenceParms p)
        {
            onComplete = p.onComplete;
            isPaused = true;
            HOTween.Register(this);
        }

        public float Append(IHOTweenComponent twMember) { return Insert(duration, twMember); }
        public float AppendInterval(float seconds) { duration += seconds; return duration; }
        public float Insert(float time, IHOTweenComponent twMember)
        {
            ABSTweenComponent c = (ABSTweenComponent)twMember;
            HOTween.Unregister(c);
            items.Add(new KeyValuePair<float, ABSTweenComponent>(time, c));
            duration = Math.Max(duration, time + c.delayLeft + c.FullDuration);
            return duration;
        }

        internal override void Startup() { }
        internal override void ApplyLocal(float localTime)
        {
            foreach (KeyValuePair<float, ABSTweenComponent> it in items)
            {
                ABSTweenComponent c = it.Value;
                float local = localTime - it.Key - c.delayLeft;
                if (local < 0 || c.killed || c.TargetGone) continue;
                if (!c.started) { c.started = true; c.Startup(); }
                c.GoTo(Math.Min(local, c.FullDuration));
                if (local >= c.FullDuration && done.Add(c)) c.FireComplete();
            }
        }
    }

    public class TweenDelegate
    {
        public delegate void TweenCallback();
        public delegate void TweenCallbackWParms(TweenEvent p_callbackData);
    }

    /// <summary>The hidden object whose Update advances every running tween.</summary>
    public class HOTweenRunner : MonoBehaviour
    {
        void Update() { HOTween.Update(); }
    }
}

namespace Holoville.HOTween.Core
{
    public interface IHOTweenComponent
    {
        void Play();
        void Pause();
        void Kill();
    }

    public abstract class ABSTweenComponent : IHOTweenComponent
    {
        internal float duration, elapsed, delayLeft;
        internal int loops = 1;
        internal LoopType loopType;
        internal UpdateType updateType;
        internal bool isPaused, started, killed;
        internal TweenDelegate.TweenCallback onComplete;
        internal TweenDelegate.TweenCallbackWParms onCompleteWParms;
        internal object[] onCompleteParms;

        public bool isComplete { get; private set; }

        public void Play() { isPaused = false; }
        public void Pause() { isPaused = true; }
        public void Kill() { killed = true; }

        internal float FullDuration { get { return loops < 0 ? float.PositiveInfinity : duration * Math.Max(loops, 1); } }
        internal virtual bool TargetGone { get { return false; } }
        internal abstract void Startup();
        internal abstract void ApplyLocal(float localTime);

        /// <summary>Moves to a time inside the whole run (all loops); yoyo loops run backwards every second time.</summary>
        internal void GoTo(float time)
        {
            if (duration <= 0) { ApplyLocal(duration); return; }
            int loop = (int)(time / duration);
            float local = time - loop * duration;
            if (time >= FullDuration) { loop = Math.Max(loops, 1) - 1; local = duration; }
            if (loopType == LoopType.Yoyo && loop % 2 == 1) local = duration - local;
            ApplyLocal(local);
        }

        /// <summary>Advances by dt; true once the tween is finished or killed.</summary>
        internal bool Advance(float dt)
        {
            if (killed || TargetGone) return true;
            if (isPaused) return false;
            if (delayLeft > 0)
            {
                delayLeft -= dt;
                if (delayLeft > 0) return false;
                dt = -delayLeft;
                delayLeft = 0;
            }
            if (!started) { started = true; Startup(); }
            elapsed += dt;
            if (elapsed < FullDuration) { GoTo(elapsed); return false; }
            GoTo(FullDuration);
            killed = true;
            FireComplete();
            return true;
        }

        internal void FireComplete()
        {
            isComplete = true;
            if (onComplete != null) onComplete();
            if (onCompleteWParms != null) onCompleteWParms(new TweenEvent(this, onCompleteParms));
        }
    }
}

namespace Holoville.HOTween.Core.Easing
{
    /// <summary>Easing curves over a 0..1 position.</summary>
    public static class EaseFunc
    {
        const float Back = 1.70158f;

        public static float Evaluate(EaseType ease, float t)
        {
            switch (ease)
            {
                case EaseType.EaseInSine: return 1 - (float)Math.Cos(t * Math.PI / 2);
                case EaseType.EaseOutSine: return (float)Math.Sin(t * Math.PI / 2);
                case EaseType.EaseInOutSine: return -((float)Math.Cos(Math.PI * t) - 1) / 2;
                case EaseType.EaseInQuad: return t * t;
                case EaseType.EaseOutQuad: return t * (2 - t);
                case EaseType.EaseInOutQuad: return t < 0.5f ? 2 * t * t : -1 + (4 - 2 * t) * t;
                case EaseType.EaseInBack: return t * t * ((Back + 1) * t - Back);
                case EaseType.EaseOutBack: t -= 1; return t * t * ((Back + 1) * t + Back) + 1;
                default: return t;
            }
        }
    }
}
