// Stand-in for Unity's Physics (UnityEngine): Raycast against collider boxes, and the per-frame step that
// integrates gravity and sends OnTrigger*/OnCollision* Enter and Exit for overlapping boxes.
using System;
using System.Collections.Generic;
using System.Runtime.CompilerServices;

namespace UnityEngine
{
    public static class Physics
    {
        public const int IgnoreRaycastLayer = 1 << 2;
        public const int DefaultRaycastLayers = ~IgnoreRaycastLayer;
        public const int AllLayers = ~0;

        static Vector3 s_Gravity = new Vector3(0f, -9.81f, 0f);
        public static Vector3 gravity { get { return s_Gravity; } set { s_Gravity = value; } }

        /// <summary>Boxes closer than this count as touching, so a body resting on a tile stays in contact.</summary>
        const float Touch = 1e-4f;

        /// <summary>Pairs in contact after the last step, in the order they were found.</summary>
        static Dictionary<Pair, Contact> s_Contacts = new Dictionary<Pair, Contact>();

        struct Contact
        {
            public bool Trigger;
            /// <summary>Sum of both colliders' generations; it grows when either left the world meanwhile.</summary>
            public long Generations;
            public bool Same(Contact o) { return Trigger == o.Trigger && Generations == o.Generations; }
        }

        struct Pair : IEquatable<Pair>
        {
            public readonly Collider A, B;
            public Pair(Collider a, Collider b) { A = a; B = b; }
            public bool Equals(Pair o) { return (ReferenceEquals(A, o.A) && ReferenceEquals(B, o.B)) || (ReferenceEquals(A, o.B) && ReferenceEquals(B, o.A)); }
            public override bool Equals(object o) { return o is Pair && Equals((Pair)o); }
            public override int GetHashCode() { return RuntimeHelpers.GetHashCode(A) ^ RuntimeHelpers.GetHashCode(B); }
        }

        // ---- raycasts

        public static bool Raycast(Ray ray, float distance = Mathf.Infinity, int layerMask = DefaultRaycastLayers)
        {
            RaycastHit hit;
            return Raycast(ray, out hit, distance, layerMask);
        }

        /// <summary>Nearest hit on the world boxes of enabled colliders (triggers too) of active objects on the
        /// mask's layers. A collider the ray starts inside is not hit, as in Unity.</summary>
        public static bool Raycast(Ray ray, out RaycastHit hitInfo, float distance = Mathf.Infinity, int layerMask = DefaultRaycastLayers)
        {
            hitInfo = new RaycastHit();
            bool found = false;
            float best = float.MaxValue;
            foreach (GameObject go in GameObject.LiveActive)
            {
                if ((layerMask & (1 << go.layer)) == 0) continue;
                foreach (Component c in go.Components)
                {
                    Collider col = c as Collider;
                    if (col == null || col.IsDestroyed || !col.enabled) continue;
                    Bounds b = col.WorldBox();
                    float d;
                    if (b.Contains(ray.origin) || !b.IntersectRay(ray, out d) || d > distance || d >= best) continue;
                    best = d;
                    hitInfo = RaycastHit.Make(col, ray, d, b);
                    found = true;
                }
            }
            return found;
        }

        public static bool Raycast(Vector3 origin, Vector3 direction, float distance = Mathf.Infinity, int layerMask = DefaultRaycastLayers)
        {
            return Raycast(new Ray(origin, direction), distance, layerMask);
        }

        public static bool Raycast(Vector3 origin, Vector3 direction, out RaycastHit hitInfo, float distance = Mathf.Infinity, int layerMask = DefaultRaycastLayers)
        {
            return Raycast(new Ray(origin, direction), out hitInfo, distance, layerMask);
        }

        // ---- the step

        /// <summary>Forgets all contacts (a fresh world; no Exit messages).</summary>
        internal static void Reset() { s_Contacts = new Dictionary<Pair, Contact>(); }

        /// <summary>One physics step, called by the frame loop once per frame: moves awake, non-kinematic bodies
        /// by gravity and velocity (a falling body stops on top of the first solid box below it), then pairs
        /// overlapping boxes and sends, in this order, OnTriggerExit, OnTriggerEnter, OnCollisionExit and
        /// OnCollisionEnter to both sides. A collider switched off and on again since the last step gets Exit
        /// and Enter again for contacts it still has.</summary>
        internal static void Step()
        {
            List<Collider> cols = new List<Collider>();
            List<Rigidbody> bodies = new List<Rigidbody>();
            foreach (GameObject go in GameObject.LiveActive)
                foreach (Component c in go.Components)
                {
                    if (c.IsDestroyed) continue;
                    Collider col = c as Collider;
                    if (col != null && col.enabled && !(col is CharacterController)) cols.Add(col);
                    else if (c is Rigidbody) bodies.Add((Rigidbody)c);
                }

            int n = cols.Count;
            Bounds[] box = new Bounds[n];
            Rigidbody[] body = new Rigidbody[n];
            for (int i = 0; i < n; i++)
            {
                box[i] = cols[i].WorldBox();
                body[i] = BodyOf(cols[i]);
            }

            float dt = Time.deltaTime;
            foreach (Rigidbody rb in bodies)
            {
                if (rb.isKinematic || rb.Sleeping) continue;
                Vector3 v = rb.velocity;
                if (rb.useGravity) v += s_Gravity * dt;
                RigidbodyConstraints k = rb.constraints;
                if ((k & RigidbodyConstraints.FreezePositionX) != 0) v.x = 0f;
                if ((k & RigidbodyConstraints.FreezePositionY) != 0) v.y = 0f;
                if ((k & RigidbodyConstraints.FreezePositionZ) != 0) v.z = 0f;
                Vector3 delta = v * dt;
                if (delta.y < 0f && Land(rb, cols, box, body, ref delta)) v = Vector3.zero;
                rb.SetVelocityQuiet(v);
                if (delta.x == 0f && delta.y == 0f && delta.z == 0f) continue;
                rb.transform.position = rb.transform.position + delta;
                // Its boxes now cover where they were and where they are, so nothing passed through is missed.
                for (int i = 0; i < n; i++)
                    if (ReferenceEquals(body[i], rb))
                    {
                        Bounds moved = box[i];
                        moved.center += delta;
                        box[i].Encapsulate(moved);
                    }
            }

            Dictionary<Pair, Contact> now = FindPairs(cols, box, body);

            List<Pair> trigExit = new List<Pair>(), trigEnter = new List<Pair>(), colExit = new List<Pair>(), colEnter = new List<Pair>();
            foreach (KeyValuePair<Pair, Contact> p in s_Contacts)
            {
                Contact c;
                if (!now.TryGetValue(p.Key, out c) || !c.Same(p.Value)) (p.Value.Trigger ? trigExit : colExit).Add(p.Key);
            }
            foreach (KeyValuePair<Pair, Contact> p in now)
            {
                Contact c;
                if (!s_Contacts.TryGetValue(p.Key, out c) || !c.Same(p.Value)) (p.Value.Trigger ? trigEnter : colEnter).Add(p.Key);
            }
            s_Contacts = now;

            foreach (Pair p in trigExit) Both(p, "OnTriggerExit", true);
            foreach (Pair p in trigEnter) Both(p, "OnTriggerEnter", true);
            foreach (Pair p in colExit) Both(p, "OnCollisionExit", false);
            foreach (Pair p in colEnter) Both(p, "OnCollisionEnter", false);
        }

        /// <summary>The Rigidbody a collider moves with, if that body's object is live and active.</summary>
        static Rigidbody BodyOf(Collider c)
        {
            Rigidbody rb = c.attachedRigidbody;
            if (rb == null || rb.gameObject == null || rb.gameObject.IsDestroyed || !rb.gameObject.active) return null;
            return rb;
        }

        /// <summary>Shortens a downward move so the body's solid boxes rest on the highest solid box top they would
        /// reach (one under the body's middle, overlapping it across X and Z).</summary>
        static bool Land(Rigidbody rb, List<Collider> cols, Bounds[] box, Rigidbody[] body, ref Vector3 delta)
        {
            bool any = false;
            Bounds me = new Bounds();
            for (int i = 0; i < cols.Count; i++)
            {
                if (!ReferenceEquals(body[i], rb) || cols[i].isTrigger) continue;
                if (any) me.Encapsulate(box[i]); else me = box[i];
                any = true;
            }
            if (!any) return false;
            Vector3 lo = me.min, hi = me.max;
            float bottom = lo.y, top = float.NegativeInfinity;
            for (int i = 0; i < cols.Count; i++)
            {
                if (ReferenceEquals(body[i], rb) || cols[i].isTrigger) continue;
                Bounds b = box[i];
                Vector3 blo = b.min, bhi = b.max;
                if (blo.x >= hi.x - Touch || bhi.x <= lo.x + Touch || blo.z >= hi.z - Touch || bhi.z <= lo.z + Touch) continue;
                if (bhi.y > me.center.y || bhi.y < bottom + delta.y - Touch) continue;
                if (bhi.y > top) top = bhi.y;
            }
            if (float.IsNegativeInfinity(top)) return false;
            delta.y = top - bottom;
            return true;
        }

        /// <summary>Overlapping (or touching) boxes that form a pair, found by a sweep along X.</summary>
        static Dictionary<Pair, Contact> FindPairs(List<Collider> cols, Bounds[] box, Rigidbody[] body)
        {
            int n = cols.Count;
            int[] order = new int[n];
            float[] minX = new float[n];
            for (int i = 0; i < n; i++) { order[i] = i; minX[i] = box[i].min.x; }
            Array.Sort(order, (a, b) => minX[a] != minX[b] ? minX[a].CompareTo(minX[b]) : a.CompareTo(b));

            Dictionary<Pair, Contact> found = new Dictionary<Pair, Contact>();
            for (int oi = 0; oi < n; oi++)
            {
                int i = order[oi];
                Vector3 alo = box[i].min, ahi = box[i].max;
                for (int oj = oi + 1; oj < n; oj++)
                {
                    int j = order[oj];
                    if (minX[j] > ahi.x + Touch) break;
                    Rigidbody ra = body[i], rb = body[j];
                    if (ra == null && rb == null) continue;
                    if (ReferenceEquals(ra, rb)) continue;
                    Vector3 blo = box[j].min, bhi = box[j].max;
                    if (alo.y > bhi.y + Touch || ahi.y < blo.y - Touch || alo.z > bhi.z + Touch || ahi.z < blo.z - Touch) continue;
                    bool trigger = cols[i].isTrigger || cols[j].isTrigger;
                    // As in Unity, solid contacts need a body that is not kinematic.
                    if (!trigger && (ra == null || ra.isKinematic) && (rb == null || rb.isKinematic)) continue;
                    Contact c = new Contact { Trigger = trigger, Generations = (long)cols[i].Generation + cols[j].Generation };
                    found[new Pair(cols[i], cols[j])] = c;
                }
            }
            return found;
        }

        static void Both(Pair p, string message, bool trigger)
        {
            Deliver(p.A, p.B, message, trigger);
            Deliver(p.B, p.A, message, trigger);
        }

        /// <summary>The message goes to the collider's object and, when the body sits elsewhere, to the body's object.</summary>
        static void Deliver(Collider self, Collider other, string message, bool trigger)
        {
            object arg = other;
            if (!trigger)
            {
                Rigidbody ob = BodyOf(other), sb = BodyOf(self);
                Vector3 rel = (ob == null ? Vector3.zero : ob.velocity) - (sb == null ? Vector3.zero : sb.velocity);
                arg = new Collision(other, ob, rel);
            }
            GameObject go = self.gameObject;
            SendTo(go, message, arg);
            Rigidbody mine = BodyOf(self);
            if (mine != null && !ReferenceEquals(mine.gameObject, go)) SendTo(mine.gameObject, message, arg);
        }

        /// <summary>To every MonoBehaviour of a live, active object, enabled or not (as Unity does for physics messages).</summary>
        static void SendTo(GameObject go, string message, object arg)
        {
            if (go == null || go.IsDestroyed || !go.active) return;
            foreach (Component c in go.Components.ToArray())
                if (!c.IsDestroyed && c is MonoBehaviour && go.active) World.Send(c, message, arg, true);
        }
    }
}
