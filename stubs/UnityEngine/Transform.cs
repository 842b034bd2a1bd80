// Stand-in for Unity's Transform (UnityEngine): parent and children, local and world position,
// rotation (Euler angles in Unity's Z, X, Y order, read back as they were set), scale, LookAt,
// Rotate, Translate, TransformPoint/Direction, InverseTransformPoint, GetChild, Find.
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine
{
    public enum Space { World = 0, Self = 1 }

    /// <summary>
    /// This stub has no SetParent, InverseTransformDirection, local-to-world matrices or sibling
    /// index, all of which Unity's Transform has.
    /// </summary>
    public class Transform : Component, IEnumerable
    {
        Vector3 FLocalPosition = Vector3.zero;
        Quaternion FLocalRotation = Quaternion.identity;
        Vector3 FLocalScale = new Vector3(1f, 1f, 1f);
        Transform FParent;
        internal readonly List<Transform> Children = new List<Transform>();
        // Euler angles as last set, returned while the rotation still matches them.
        Vector3? FEulerSet, FLocalEulerSet;

        public Transform parent
        {
            get { return FParent; }
            set
            {
                // Keeps the world position, rotation and (roughly) scale, as Unity does.
                if (ReferenceEquals(value, FParent)) return;
                Vector3 pos = position;
                Quaternion rot = rotation;
                Vector3 scale = lossyScale;
                SetParentRaw(value);
                position = pos;
                SetWorldRotation(rot);
                Vector3 ps = FParent == null ? new Vector3(1f, 1f, 1f) : FParent.lossyScale;
                FLocalScale = new Vector3(Div(scale.x, ps.x), Div(scale.y, ps.y), Div(scale.z, ps.z));
            }
        }

        /// <summary>Reparents keeping the local values (prefab building, cloning).</summary>
        internal void SetParentRaw(Transform p)
        {
            for (Transform t = p; t != null; t = t.FParent)
                if (ReferenceEquals(t, this)) { Debug.LogError("Cannot make " + name + " a child of itself"); return; }
            if (FParent != null) FParent.Children.Remove(this);
            FParent = p;
            if (p != null) p.Children.Add(this);
        }

        static float Div(float a, float b) { return b == 0f ? a : a / b; }

        public Transform root
        {
            get
            {
                Transform t = this;
                while (t.FParent != null) t = t.FParent;
                return t;
            }
        }

        public int childCount { get { return Children.Count; } }
        public Transform GetChild(int index) { return Children[index]; }
        /// <summary>
        /// Enumerates a copy of the child list, so children reparented or destroyed during a loop
        /// neither skip nor repeat entries; Unity's enumerator walks the live children by index.
        /// </summary>
        public IEnumerator GetEnumerator() { return Children.ToArray().GetEnumerator(); }

        /// <summary>A child by name, or a path "a/b" below this transform.</summary>
        public Transform Find(string name)
        {
            Transform t = this;
            foreach (string part in name.Split('/'))
            {
                Transform next = null;
                foreach (Transform c in t.Children)
                    if (!c.IsDestroyed && c.gameObject.name == part) { next = c; break; }
                if (next == null) return null;
                t = next;
            }
            return t;
        }

        /// <summary>This object and all below it, depth first (parents before children).</summary>
        internal IEnumerable<GameObject> Subtree()
        {
            yield return gameObject;
            foreach (Transform c in Children.ToArray())
                foreach (GameObject g in c.Subtree()) yield return g;
        }

        // ---- position

        public Vector3 localPosition { get { return FLocalPosition; } set { FLocalPosition = value; } }

        public Vector3 position
        {
            get { return FParent == null ? FLocalPosition : FParent.TransformPoint(FLocalPosition); }
            set { FLocalPosition = FParent == null ? value : FParent.InverseTransformPoint(value); }
        }

        // ---- rotation

        public Quaternion localRotation
        {
            get { return FLocalRotation; }
            set { FLocalRotation = value; FEulerSet = null; FLocalEulerSet = null; }
        }

        public Quaternion rotation
        {
            get { return FParent == null ? FLocalRotation : FParent.rotation * FLocalRotation; }
            set { SetWorldRotation(value); FEulerSet = null; }
        }

        void SetWorldRotation(Quaternion q)
        {
            FLocalRotation = FParent == null ? q : Quaternion.Inverse(FParent.rotation) * q;
            FLocalEulerSet = null;
        }

        public Vector3 eulerAngles
        {
            get
            {
                Quaternion q = rotation;
                if (FEulerSet.HasValue && Same(Quaternion.Euler(FEulerSet.Value), q)) return FEulerSet.Value;
                return q.eulerAngles;
            }
            set
            {
                SetWorldRotation(Quaternion.Euler(value));
                FEulerSet = value;
                if (FParent == null) FLocalEulerSet = value;
            }
        }

        public Vector3 localEulerAngles
        {
            get { return FLocalEulerSet.HasValue ? FLocalEulerSet.Value : FLocalRotation.eulerAngles; }
            set
            {
                FLocalRotation = Quaternion.Euler(value);
                FLocalEulerSet = value;
                FEulerSet = FParent == null ? (Vector3?)value : null;
            }
        }

        static bool Same(Quaternion a, Quaternion b)
        {
            float dot = a.x * b.x + a.y * b.y + a.z * b.z + a.w * b.w;
            return System.Math.Abs(dot) > 0.99999f;
        }

        public Vector3 forward { get { return rotation * Vector3.forward; } }
        public Vector3 up { get { return rotation * Vector3.up; } }
        public Vector3 right { get { return rotation * Vector3.right; } }

        public void LookAt(Transform target) { LookAt(target.position, Vector3.up); }
        public void LookAt(Transform target, Vector3 worldUp) { LookAt(target.position, worldUp); }
        public void LookAt(Vector3 worldPosition) { LookAt(worldPosition, Vector3.up); }

        /// <summary>Turns the forward axis to the point; nothing when the point is this position.</summary>
        public void LookAt(Vector3 worldPosition, Vector3 worldUp)
        {
            Vector3 dir = worldPosition - position;
            if (dir.sqrMagnitude < 1e-12f) return;
            rotation = Quaternion.LookRotation(dir, worldUp);
        }

        public void Rotate(Vector3 eulerAngles) { Rotate(eulerAngles, Space.Self); }

        public void Rotate(Vector3 eulerAngles, Space relativeTo)
        {
            Quaternion q = Quaternion.Euler(eulerAngles);
            if (relativeTo == Space.Self) localRotation = FLocalRotation * q;
            else rotation = q * rotation;
        }

        public void Translate(Vector3 translation) { Translate(translation, Space.Self); }

        public void Translate(Vector3 translation, Space relativeTo)
        {
            position += relativeTo == Space.Self ? TransformDirection(translation) : translation;
        }

        // ---- scale and conversions

        public Vector3 localScale { get { return FLocalScale; } set { FLocalScale = value; } }

        public Vector3 lossyScale
        {
            get { return FParent == null ? FLocalScale : Vector3.Scale(FParent.lossyScale, FLocalScale); }
        }

        public Vector3 TransformPoint(Vector3 p)
        {
            Vector3 local = FLocalPosition + FLocalRotation * Vector3.Scale(FLocalScale, p);
            return FParent == null ? local : FParent.TransformPoint(local);
        }

        public Vector3 InverseTransformPoint(Vector3 p)
        {
            Vector3 local = FParent == null ? p : FParent.InverseTransformPoint(p);
            Vector3 v = Quaternion.Inverse(FLocalRotation) * (local - FLocalPosition);
            return new Vector3(Div(v.x, FLocalScale.x), Div(v.y, FLocalScale.y), Div(v.z, FLocalScale.z));
        }

        public Vector3 TransformDirection(Vector3 d) { return rotation * d; }

        internal void CopyLocal(Transform src)
        {
            FLocalPosition = src.FLocalPosition;
            FLocalRotation = src.FLocalRotation;
            FLocalScale = src.FLocalScale;
            FLocalEulerSet = src.FLocalEulerSet;
            FEulerSet = null;
        }
    }
}
