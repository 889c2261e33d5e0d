// Stand-in for the Unity engine: Transform (hierarchy and local/world position, rotation, scale).
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine.StandIn;

namespace UnityEngine
{
    public enum Space { World = 0, Self = 1 }

    public class Transform : Component, IEnumerable
    {
        internal readonly List<Transform> children = new List<Transform>();
        Transform parentValue;
        Vector3 lp = Vector3.zero, ls = Vector3.one;
        Quaternion lr = Quaternion.identity;

        public Vector3 localPosition { get => lp; set => lp = value; }
        public Quaternion localRotation { get => lr; set => lr = value; }
        public Vector3 localScale { get => ls; set => ls = value; }

        public Vector3 position
        {
            get => parentValue == null ? lp : parentValue.TransformPoint(lp);
            set => localPosition = parentValue == null ? value : parentValue.InverseTransformPoint(value);
        }
        public Quaternion rotation
        {
            get => parentValue == null ? lr : parentValue.rotation * lr;
            set => localRotation = parentValue == null ? value : Quaternion.Inverse(parentValue.rotation) * value;
        }
        public Vector3 eulerAngles { get => rotation.eulerAngles; set => rotation = Quaternion.Euler(value); }
        public Vector3 localEulerAngles { get => lr.eulerAngles; set => localRotation = Quaternion.Euler(value); }
        public Vector3 lossyScale => parentValue == null ? ls : Vector3.Scale(parentValue.lossyScale, ls);
        public Vector3 right => rotation * Vector3.right;
        public Vector3 up => rotation * Vector3.up;
        public Vector3 forward { get => rotation * Vector3.forward; set => rotation = Quaternion.LookRotation(value); }
        public Vector3 TransformPoint(Vector3 p)
        {
            Vector3 v = lp + lr * Vector3.Scale(ls, p);
            return parentValue == null ? v : parentValue.TransformPoint(v);
        }
        public Vector3 TransformPoint(float x, float y, float z) => TransformPoint(new Vector3(x, y, z));
        public Vector3 InverseTransformPoint(Vector3 p)
        {
            Vector3 v = parentValue == null ? p : parentValue.InverseTransformPoint(p);
            v = Quaternion.Inverse(lr) * (v - lp);
            return new Vector3(ls.x == 0 ? 0 : v.x / ls.x, ls.y == 0 ? 0 : v.y / ls.y, ls.z == 0 ? 0 : v.z / ls.z);
        }
        public Vector3 TransformDirection(Vector3 d) => rotation * d;
        public Vector3 InverseTransformDirection(Vector3 d) => Quaternion.Inverse(rotation) * d;

        public void Translate(Vector3 t) => Translate(t, Space.Self);
        public void Translate(Vector3 t, Space relativeTo) => position += relativeTo == Space.World ? t : TransformDirection(t);
        public void Rotate(Vector3 euler) => Rotate(euler, Space.Self);
        public void Rotate(Vector3 euler, Space relativeTo)
        {
            Quaternion q = Quaternion.Euler(euler);
            if (relativeTo == Space.Self) localRotation = lr * q;
            else rotation = q * rotation;
        }
        public void Rotate(float x, float y, float z) => Rotate(new Vector3(x, y, z), Space.Self);
        public void Rotate(Vector3 axis, float angle) => Rotate(axis, angle, Space.Self);
        public void Rotate(Vector3 axis, float angle, Space relativeTo)
        {
            if (relativeTo == Space.Self) localRotation = lr * Quaternion.AngleAxis(angle, axis);
            else rotation = Quaternion.AngleAxis(angle, axis) * rotation;
        }
        public void LookAt(Transform target) { if (target != null) LookAt(target.position, Vector3.up); }
        public void LookAt(Transform target, Vector3 worldUp) { if (target != null) LookAt(target.position, worldUp); }
        public void LookAt(Vector3 worldPosition) => LookAt(worldPosition, Vector3.up);
        public void LookAt(Vector3 worldPosition, Vector3 worldUp) { Vector3 d = worldPosition - position; if (d.sqrMagnitude > 0f) rotation = Quaternion.LookRotation(d, worldUp); }

        // hierarchy
        public Transform parent { get => parentValue; set => SetParent(value, true); }
        public void SetParent(Transform p) => SetParent(p, true);
        public void SetParent(Transform p, bool worldPositionStays)
        {
            if (ReferenceEquals(p, this) || ReferenceEquals(p, parentValue)) return;
            for (Transform t = p; t != null; t = t.parentValue) if (t == this) return;
            bool wasActive = !owner.isAsset && owner.activeInHierarchy;
            Vector3 wp = position; Quaternion wr = rotation; Vector3 wsc = lossyScale;
            parentValue?.children.Remove(this);
            parentValue = p;
            p?.children.Add(this);
            if (worldPositionStays)
            {
                position = wp; rotation = wr;
                if (p != null) { Vector3 ps = p.lossyScale; ls = new Vector3(ps.x == 0 ? 0 : wsc.x / ps.x, ps.y == 0 ? 0 : wsc.y / ps.y, ps.z == 0 ? 0 : wsc.z / ps.z); }
                else ls = wsc;
            }
            if (p != null && p.owner.isAsset && !owner.isAsset)
            {
                if (wasActive) PlayerLoop.RunDeactivation(owner);
                PlayerLoop.MoveToScene(owner, false);
                return;
            }
            if (p != null && owner.isAsset && !p.owner.isAsset) PlayerLoop.MoveToScene(owner, true);
            PlayerLoop.ActivationChanged(owner, wasActive);
        }
        public Transform root { get { Transform t = this; while (t.parentValue != null) t = t.parentValue; return t; } }
        public int childCount => children.Count;
        public Transform GetChild(int index) => children[index];
        public void DetachChildren() { foreach (Transform c in children.ToArray()) c.SetParent(null, true); }
        internal void LinkParent(Transform p)
        {
            parentValue?.children.Remove(this);
            parentValue = p;
            p?.children.Add(this);
        }
        public IEnumerator GetEnumerator() => children.ToArray().GetEnumerator();

        // Find by path; on a placeholder a child that is looked up comes into being.
        public Transform Find(string path)
        {
            Transform t = FindExisting(path);
            // Unity's Find returns null for a missing child; only here does a placeholder owner
            // create one.
            if (t == null && owner.placeholder && !destroyed && !string.IsNullOrEmpty(path)) t = Placeholders.MakeChildPath(this, path);
            return t;
        }
        public Transform FindChild(string path) => Find(path);
        internal Transform FindExisting(string path)
        {
            if (path == null) return null;
            Transform cur = this;
            foreach (string part in path.Split('/'))
            {
                if (part.Length == 0) continue;
                Transform next = null;
                if (part == "..") next = cur.parentValue;
                else foreach (Transform c in cur.children) if (c.name == part) { next = c; break; }
                if (next == null) return null;
                cur = next;
            }
            return cur;
        }
    }
}
