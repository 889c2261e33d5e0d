// Stand-in for HOTween (Holoville.HOTween.Plugins.Core): reads, interpolates and writes one tweened field/property.
using System;
using System.Reflection;
using UnityEngine;

namespace Holoville.HOTween.Plugins.Core
{
    public class PropertyPlug
    {
        const BindingFlags Flags = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic;
        readonly string name;
        readonly object value;
        readonly bool relative;
        object target;
        PropertyInfo prop;
        FieldInfo fieldInfo;
        object start, end;
        bool euler;

        internal PropertyPlug(string name, object value, bool relative) { this.name = name; this.value = value; this.relative = relative; }

        Type MemberType { get { return prop != null ? prop.PropertyType : fieldInfo.FieldType; } }
        object Get() { return prop != null ? prop.GetValue(target, null) : fieldInfo.GetValue(target); }
        void Set(object v) { if (prop != null) prop.SetValue(target, v, null); else fieldInfo.SetValue(target, v); }

        /// <summary>Finds the member on the target; false (with a warning, as HOTween gives) when there is none.</summary>
        internal bool Bind(object target)
        {
            this.target = target;
            if (target == null) return false;
            for (Type t = target.GetType(); t != null && prop == null && fieldInfo == null; t = t.BaseType)
            {
                prop = t.GetProperty(name, Flags | BindingFlags.DeclaredOnly);
                if (prop == null) fieldInfo = t.GetField(name, Flags | BindingFlags.DeclaredOnly);
            }
            if (prop == null && fieldInfo == null)
            {
                Debug.LogWarning("HOTween: " + target.GetType().Name + " has no field or property '" + name + "'");
                return false;
            }
            euler = MemberType == typeof(Quaternion) && value is Vector3;
            return true;
        }

        /// <summary>A fresh plug for one tween (the same TweenParms may start several).</summary>
        internal PropertyPlug Copy() { return new PropertyPlug(name, value, relative); }

        object Current() { return euler ? (object)((Quaternion)Get()).eulerAngles : Get(); }

        object Target(object from)
        {
            object v = euler ? value : Convert(value, MemberType);
            return relative ? Lerp(from, v, 1f, true) : v;
        }

        internal void Startup() { start = Current(); end = Target(start); }

        internal void StartFrom()
        {
            end = Current();
            start = Target(end);
            Apply(0f);
        }

        internal void Apply(float t)
        {
            object v = Lerp(start, end, t, false);
            Set(euler ? Quaternion.Euler((Vector3)v) : v);
        }

        static object Convert(object v, Type type)
        {
            if (v.GetType() == type) return v;
            if (type == typeof(float) || type == typeof(int) || type == typeof(double) || type == typeof(long))
                return System.Convert.ChangeType(v, type);
            return v;
        }

        /// <summary>a + (b - a) * t, or a + b when add is set.</summary>
        static object Lerp(object a, object b, float t, bool add)
        {
            float k = add ? 1f : t;
            switch (a)
            {
                case float f: return f + (add ? (float)b : (float)b - f) * k;
                case int i: return (int)Math.Round(i + (add ? (int)b : (int)b - i) * k);
                case double d: return d + (add ? (double)b : (double)b - d) * k;
                case Vector2 v: { Vector2 w = (Vector2)b; return new Vector2(L(v.x, w.x, k, add), L(v.y, w.y, k, add)); }
                case Vector3 v: { Vector3 w = (Vector3)b; return new Vector3(L(v.x, w.x, k, add), L(v.y, w.y, k, add), L(v.z, w.z, k, add)); }
                case Vector4 v: { Vector4 w = (Vector4)b; return new Vector4(L(v.x, w.x, k, add), L(v.y, w.y, k, add), L(v.z, w.z, k, add), L(v.w, w.w, k, add)); }
                case Color c: { Color w = (Color)b; return new Color(L(c.r, w.r, k, add), L(c.g, w.g, k, add), L(c.b, w.b, k, add), L(c.a, w.a, k, add)); }
                case Quaternion q:
                    {
                        Quaternion w = add ? q * (Quaternion)b : (Quaternion)b;
                        if (add) return w;
                        if (q.x * w.x + q.y * w.y + q.z * w.z + q.w * w.w < 0) w = new Quaternion(-w.x, -w.y, -w.z, -w.w);
                        Quaternion r = new Quaternion(L(q.x, w.x, k, false), L(q.y, w.y, k, false), L(q.z, w.z, k, false), L(q.w, w.w, k, false));
                        float n = (float)Math.Sqrt(r.x * r.x + r.y * r.y + r.z * r.z + r.w * r.w);
                        return n > 0 ? new Quaternion(r.x / n, r.y / n, r.z / n, r.w / n) : w;
                    }
                // This stub has no case for types such as string or Rect, so they stay at a until
                // t reaches 1 and then jump to b. HOTween tweens these types with its own plugins.
                default: return t < 1f ? a : b;
            }
        }

        static float L(float a, float b, float k, bool add) { return add ? a + b : a + (b - a) * k; }
    }
}
