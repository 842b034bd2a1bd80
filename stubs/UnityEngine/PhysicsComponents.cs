// Stand-in for Unity's physics components (UnityEngine): Collider, BoxCollider, Rigidbody, CharacterController,
// RigidbodyConstraints, CollisionFlags, Collision and RaycastHit. Shapes are boxes; Physics.Step moves and pairs them.
using System;

namespace UnityEngine
{
    [Flags]
    public enum RigidbodyConstraints
    {
        None = 0,
        FreezePositionX = 2,
        FreezePositionY = 4,
        FreezePositionZ = 8,
        FreezeRotationX = 16,
        FreezeRotationY = 32,
        FreezeRotationZ = 64,
        FreezePosition = 14,
        FreezeRotation = 112,
        FreezeAll = 126
    }

    [Flags]
    public enum CollisionFlags
    {
        None = 0,
        Sides = 1,
        CollidedSides = 1,
        Above = 2,
        CollidedAbove = 2,
        Below = 4,
        CollidedBelow = 4
    }

    /// <summary>Base of all colliders. Its world box is the axis-aligned bounds of its shape.</summary>
    public class Collider : Component
    {
        bool FEnabled = true;
        bool FIsTrigger;
        /// <summary>Counts the times the collider left the world (disabled, or its object deactivated): its
        /// contacts then start over, as a shape Unity removes and adds again meets its neighbours anew.</summary>
        internal int Generation;

        public bool enabled { get { return FEnabled; } set { if (FEnabled && !value) Generation++; FEnabled = value; } }
        public bool isTrigger { get { return FIsTrigger; } set { FIsTrigger = value; } }

        internal override void OnEngineDisable() { Generation++; }

        /// <summary>The Rigidbody on this object or the nearest ancestor that has one.</summary>
        public Rigidbody attachedRigidbody
        {
            get
            {
                for (Transform t = transform; t != null; t = t.parent)
                {
                    Rigidbody rb = t.gameObject.GetComponent<Rigidbody>();
                    if (rb != null) return rb;
                }
                return null;
            }
        }

        /// <summary>World-space axis-aligned box around the collider.</summary>
        public Bounds bounds { get { return WorldBox(); } }

        internal virtual Bounds WorldBox() { return new Bounds(transform.position, Vector3.zero); }

        /// <summary>Bounds of a local box (center, size) carried into world space by the transform.</summary>
        internal Bounds LocalBoxToWorld(Vector3 center, Vector3 size)
        {
            Transform t = transform;
            Vector3 e = size * 0.5f;
            Bounds b = new Bounds(t.TransformPoint(center - e), Vector3.zero);
            for (int i = 1; i < 8; i++)
                b.Encapsulate(t.TransformPoint(center + new Vector3((i & 1) != 0 ? -e.x : e.x, (i & 2) != 0 ? -e.y : e.y, (i & 4) != 0 ? -e.z : e.z)));
            return b;
        }

        /// <summary>Ray against this collider's world box; a ray starting inside does not hit it (as in Unity).</summary>
        public bool Raycast(Ray ray, out RaycastHit hitInfo, float distance)
        {
            hitInfo = new RaycastHit();
            Bounds b = WorldBox();
            float d;
            if (b.Contains(ray.origin) || !b.IntersectRay(ray, out d) || d > distance) return false;
            hitInfo = RaycastHit.Make(this, ray, d, b);
            return true;
        }
    }

    public class BoxCollider : Collider
    {
        Vector3 FCenter = Vector3.zero;
        Vector3 FSize = Vector3.one;

        public Vector3 center { get { return FCenter; } set { FCenter = value; } }
        public Vector3 size { get { return FSize; } set { FSize = value; } }

        internal override Bounds WorldBox() { return LocalBoxToWorld(FCenter, FSize); }
    }

    /// <summary>Moved only by Physics.Step (gravity, velocity); any property change wakes it, as in Unity.</summary>
    public class Rigidbody : Component
    {
        bool FUseGravity = true;
        bool FIsKinematic;
        Vector3 FVelocity = Vector3.zero;
        RigidbodyConstraints FConstraints = RigidbodyConstraints.None;
        float FMass = 1f;
        internal bool Sleeping;

        public bool useGravity { get { return FUseGravity; } set { FUseGravity = value; Sleeping = false; } }
        public bool isKinematic { get { return FIsKinematic; } set { FIsKinematic = value; Sleeping = false; } }
        public Vector3 velocity { get { return FVelocity; } set { FVelocity = value; Sleeping = false; } }
        public RigidbodyConstraints constraints { get { return FConstraints; } set { FConstraints = value; Sleeping = false; } }
        public float mass { get { return FMass; } set { FMass = value; } }
        public Vector3 position { get { return transform.position; } set { transform.position = value; } }

        /// <summary>Stops the body (velocity zero) until WakeUp or a property change.</summary>
        public void Sleep() { Sleeping = true; FVelocity = Vector3.zero; }
        public void WakeUp() { Sleeping = false; }
        public bool IsSleeping() { return Sleeping; }

        internal void SetVelocityQuiet(Vector3 v) { FVelocity = v; }
    }

    /// <summary>A capsule, taken as its box, moved only by Move; Physics.Step does not pair it.</summary>
    public class CharacterController : Collider
    {
        Vector3 FCenter = Vector3.zero;
        float FRadius = 0.5f;
        float FHeight = 2f;
        Vector3 FVelocity = Vector3.zero;

        public Vector3 center { get { return FCenter; } set { FCenter = value; } }
        public float radius { get { return FRadius; } set { FRadius = value; } }
        public float height { get { return FHeight; } set { FHeight = value; } }
        public Vector3 velocity { get { return FVelocity; } }
        public bool isGrounded { get { return false; } }

        /// <summary>Plain translation by motion; nothing blocks it, so no collision flags.</summary>
        public CollisionFlags Move(Vector3 motion)
        {
            transform.position = transform.position + motion;
            FVelocity = Time.deltaTime > 0f ? motion / Time.deltaTime : Vector3.zero;
            return CollisionFlags.None;
        }

        internal override Bounds WorldBox()
        {
            float d = FRadius * 2f;
            return LocalBoxToWorld(FCenter, new Vector3(d, Math.Max(FHeight, d), d));
        }
    }

    /// <summary>What a collision message tells about the other side.</summary>
    public class Collision
    {
        readonly Collider FCollider;
        readonly Rigidbody FRigidbody;
        readonly Vector3 FRelativeVelocity;

        internal Collision(Collider other, Rigidbody otherBody, Vector3 relativeVelocity)
        {
            FCollider = other;
            FRigidbody = otherBody;
            FRelativeVelocity = relativeVelocity;
        }

        public Collider collider { get { return FCollider; } }
        public Rigidbody rigidbody { get { return FRigidbody; } }
        /// <summary>The other side's Rigidbody object if it has one, else its collider's (as in Unity).</summary>
        public GameObject gameObject { get { return FRigidbody != null ? FRigidbody.gameObject : FCollider.gameObject; } }
        public Transform transform { get { return FRigidbody != null ? FRigidbody.transform : FCollider.transform; } }
        public Vector3 relativeVelocity { get { return FRelativeVelocity; } }
    }

    public struct RaycastHit
    {
        Vector3 FPoint;
        Vector3 FNormal;
        float FDistance;
        Collider FCollider;

        public Vector3 point { get { return FPoint; } set { FPoint = value; } }
        public Vector3 normal { get { return FNormal; } set { FNormal = value; } }
        public float distance { get { return FDistance; } set { FDistance = value; } }
        public Collider collider { get { return FCollider; } }
        public Rigidbody rigidbody { get { return FCollider == null ? null : FCollider.attachedRigidbody; } }

        /// <summary>The hit Rigidbody's transform if the collider has one, else the collider's own (as in Unity).</summary>
        public Transform transform
        {
            get
            {
                if (FCollider == null) return null;
                Rigidbody rb = FCollider.attachedRigidbody;
                return rb != null ? rb.transform : FCollider.transform;
            }
        }

        internal static RaycastHit Make(Collider c, Ray ray, float distance, Bounds box)
        {
            RaycastHit h = new RaycastHit();
            h.FCollider = c;
            h.FDistance = distance;
            h.FPoint = ray.GetPoint(distance);
            // The face hit is the one the point lies closest to.
            Vector3 lo = box.min, hi = box.max, p = h.FPoint, n = Vector3.zero;
            float best = float.MaxValue;
            for (int i = 0; i < 3; i++)
            {
                float dl = Math.Abs(p[i] - lo[i]), dh = Math.Abs(p[i] - hi[i]);
                if (dl < best) { best = dl; n = Vector3.zero; n[i] = -1f; }
                if (dh < best) { best = dh; n = Vector3.zero; n[i] = 1f; }
            }
            h.FNormal = n;
            return h;
        }
    }
}
