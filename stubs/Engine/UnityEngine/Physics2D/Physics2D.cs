// Stand-in for the Unity engine: 2D physics queries and contact messages, without forces.
// Raycast/RaycastNonAlloc test a ray against the enabled colliders on active objects whose layer is
// in the mask (exact ray-vs-box and ray-vs-circle maths). As in Unity's default settings, a ray hits
// trigger colliders too, and a ray that starts inside a collider hits it at its origin (distance 0,
// normal opposite to the ray); the Overlap queries count a touching edge. Each physics step
// (Engine.PhysicsStep) moves the rigid bodies by their velocity, finds the overlapping pairs of
// colliders and sends OnTriggerEnter2D/Stay2D/Exit2D (at least one side a trigger) or
// OnCollisionEnter2D/Stay2D/Exit2D (neither a trigger, at least one side with a Rigidbody2D) to
// both sides: the collider's object and, when different, its attached rigid body's object.
using System;
using System.Collections.Generic;
using System.Runtime.CompilerServices;

namespace UnityEngine
{
    public struct ContactPoint2D
    {
        internal Vector2 m_Point, m_Normal;
        public Vector2 point => m_Point;
        /// <summary>Points from the other collider towards this one.</summary>
        public Vector2 normal => m_Normal;
    }

    public class Collision2D
    {
        internal Collider2D m_Collider, m_OtherCollider;
        internal ContactPoint2D[] m_Contacts;

        /// <summary>The incoming (other) collider.</summary>
        public Collider2D collider => m_Collider;
        /// <summary>This object's own collider.</summary>
        public Collider2D otherCollider => m_OtherCollider;
        public Rigidbody2D rigidbody => m_Collider != null ? m_Collider.attachedRigidbody : null;
        /// <summary>The other side's rigid body object if it has one, else its collider's object.</summary>
        public GameObject gameObject { get { Rigidbody2D rb = rigidbody; return rb != null ? rb.gameObject : m_Collider != null ? m_Collider.gameObject : null; } }
        public Transform transform { get { GameObject go = gameObject; return go != null ? go.transform : null; } }
        public ContactPoint2D[] contacts => m_Contacts;
    }

    public struct RaycastHit2D
    {
        internal Vector2 m_Point, m_Normal;
        internal float m_Distance, m_Fraction;
        internal Collider2D m_Collider;

        public Vector2 point => m_Point;
        public Vector2 normal => m_Normal;
        public float distance => m_Distance;
        public float fraction => m_Fraction;
        public Collider2D collider => m_Collider;
        public Rigidbody2D rigidbody => m_Collider != null ? m_Collider.attachedRigidbody : null;
        /// <summary>The hit rigid body's transform if the collider has one, else the collider's.</summary>
        public Transform transform
        {
            get
            {
                Rigidbody2D rb = rigidbody;
                if (rb != null) return rb.transform;
                return m_Collider != null ? m_Collider.transform : null;
            }
        }

        /// <summary>True when the ray hit something.</summary>
        public static implicit operator bool(RaycastHit2D hit) => hit.m_Collider != null;
    }

    public static class Physics2D
    {
        public const int AllLayers = -1;
        public const int DefaultRaycastLayers = ~(1 << 2);

        class Contact
        {
            public Collider2D a, b;
            public bool trigger;
            public Vector2 point, normal;   // normal points from b towards a
        }

        static Dictionary<(int, int), Contact> s_Contacts = new Dictionary<(int, int), Contact>();

#pragma warning disable CA2255
        [ModuleInitializer]
        internal static void Register() { Engine.PhysicsStep += Step; }
#pragma warning restore CA2255

        // ---------------------------------------------------------------- queries

        public static RaycastHit2D Raycast(Vector2 origin, Vector2 direction, float distance = float.PositiveInfinity, int layerMask = DefaultRaycastLayers)
        {
            List<RaycastHit2D> hits = RayHits(origin, direction, distance, layerMask);
            return hits.Count > 0 ? hits[0] : default(RaycastHit2D);
        }

        /// <summary>Fills results with the nearest hits first; returns how many were written.</summary>
        public static int RaycastNonAlloc(Vector2 origin, Vector2 direction, RaycastHit2D[] results, float distance = float.PositiveInfinity, int layerMask = DefaultRaycastLayers)
        {
            List<RaycastHit2D> hits = RayHits(origin, direction, distance, layerMask);
            int n = Math.Min(hits.Count, results.Length);
            for (int i = 0; i < n; i++) results[i] = hits[i];
            return n;
        }

        /// <summary>Every hit along the ray, nearest first.</summary>
        public static RaycastHit2D[] RaycastAll(Vector2 origin, Vector2 direction, float distance = float.PositiveInfinity, int layerMask = DefaultRaycastLayers) =>
            RayHits(origin, direction, distance, layerMask).ToArray();

        /// <summary>The nearest hit on the segment from start to end.</summary>
        public static RaycastHit2D Linecast(Vector2 start, Vector2 end, int layerMask = DefaultRaycastLayers)
        {
            Vector2 d = end - start;
            return Raycast(start, d, d.magnitude, layerMask);
        }

        public static Collider2D OverlapPoint(Vector2 point, int layerMask = DefaultRaycastLayers) =>
            Colliders(layerMask).Find(c => c.OverlapPoint(point));

        public static Collider2D OverlapCircle(Vector2 point, float radius, int layerMask = DefaultRaycastLayers)
        {
            Collider2D[] all = OverlapCircleAll(point, radius, layerMask);
            return all.Length > 0 ? all[0] : null;
        }

        /// <summary>The colliders that touch the circle (a touching edge counts).</summary>
        public static Collider2D[] OverlapCircleAll(Vector2 point, float radius, int layerMask = DefaultRaycastLayers) =>
            Colliders(layerMask).FindAll(c => c is CircleCollider2D cc
                ? (c.WorldCenter - point).magnitude <= cc.WorldRadius + radius
                : Touches(point, radius, c.WorldCenter, c.WorldExtents)).ToArray();

        /// <summary>The first collider that touches an axis-aligned box; the angle is ignored, as colliders are axis-aligned here.</summary>
        public static Collider2D OverlapBox(Vector2 point, Vector2 size, float angle, int layerMask = DefaultRaycastLayers)
        {
            Vector2 e = new Vector2(Math.Abs(size.x), Math.Abs(size.y)) * 0.5f;
            return Colliders(layerMask).Find(c => c is CircleCollider2D cc
                ? Touches(c.WorldCenter, cc.WorldRadius, point, e)
                : Math.Abs(c.WorldCenter.x - point.x) <= c.WorldExtents.x + e.x && Math.Abs(c.WorldCenter.y - point.y) <= c.WorldExtents.y + e.y);
        }

        /// <summary>Whether a circle touches a box (centre, half size).</summary>
        static bool Touches(Vector2 center, float radius, Vector2 bc, Vector2 e)
        {
            Vector2 q = new Vector2(Mathf.Clamp(center.x, bc.x - e.x, bc.x + e.x), Mathf.Clamp(center.y, bc.y - e.y, bc.y + e.y));
            return (center - q).magnitude <= radius;
        }

        static List<Collider2D> Colliders(int layerMask) =>
            Collider2D.LiveColliders().FindAll(c => (layerMask & (1 << c.gameObject.layer)) != 0);

        static List<RaycastHit2D> RayHits(Vector2 origin, Vector2 direction, float distance, int layerMask)
        {
            Vector2 d = direction.normalized;
            var hits = new List<RaycastHit2D>();
            if (distance < 0) return hits;
            foreach (Collider2D c in Colliders(layerMask))
            {
                if (!RayTest(c, origin, d, out float t, out Vector2 n) || t > distance) continue;
                hits.Add(new RaycastHit2D
                {
                    m_Point = origin + d * t,
                    m_Normal = n,
                    m_Distance = t,
                    m_Fraction = float.IsInfinity(distance) || distance <= 0 ? 0 : t / distance,
                    m_Collider = c,
                });
            }
            // a stable sort: equal distances keep the colliders' creation order
            var order = new List<int>();
            for (int i = 0; i < hits.Count; i++) order.Add(i);
            order.Sort((x, y) => hits[x].m_Distance != hits[y].m_Distance ? hits[x].m_Distance.CompareTo(hits[y].m_Distance) : x.CompareTo(y));
            return order.ConvertAll(i => hits[i]);
        }

        /// <summary>Where a ray (unit direction d) first meets the collider: t along the ray and the surface normal.</summary>
        static bool RayTest(Collider2D c, Vector2 o, Vector2 d, out float t, out Vector2 normal)
        {
            t = 0; normal = Vector2.zero;
            Vector2 center = c.WorldCenter;
            if (c is CircleCollider2D circle)
            {
                float r = circle.WorldRadius;
                Vector2 oc = o - center;
                float cc = oc.sqrMagnitude - r * r;
                if (cc < 0) { normal = -d; return true; }          // starts inside
                float b = Vector2.Dot(oc, d);
                if (b > 0) return false;                           // pointing away
                float disc = b * b - cc;
                if (disc < 0) return false;
                t = -b - (float)Math.Sqrt(disc);
                Vector2 p = o + d * t;
                normal = r > 0 ? (p - center) / r : -d;
                return true;
            }

            Vector2 e = c.WorldExtents;
            Vector2 min = center - e, max = center + e;
            float tNear = float.NegativeInfinity, tFar = float.PositiveInfinity;
            int axis = -1;
            for (int i = 0; i < 2; i++)
            {
                if (Math.Abs(d[i]) < 1e-9f)
                {
                    if (o[i] < min[i] || o[i] > max[i]) return false;
                    continue;
                }
                float t1 = (min[i] - o[i]) / d[i], t2 = (max[i] - o[i]) / d[i];
                if (t1 > t2) { float s = t1; t1 = t2; t2 = s; }
                if (t1 > tNear) { tNear = t1; axis = i; }
                if (t2 < tFar) tFar = t2;
            }
            if (tNear > tFar || tFar <= 0) return false;
            if (tNear < 0) { normal = -d; return true; }          // starts inside
            t = tNear;
            normal = axis == 0 ? new Vector2(d.x > 0 ? -1 : 1, 0) : new Vector2(0, d.y > 0 ? -1 : 1);
            return true;
        }

        // ---------------------------------------------------------------- contacts

        /// <summary>Whether two colliders overlap; the contact point and the normal from b towards a.</summary>
        static bool Overlap(Collider2D a, Collider2D b, out Vector2 point, out Vector2 normal)
        {
            var ca = a as CircleCollider2D;
            var cb = b as CircleCollider2D;
            if (ca != null && cb != null) return CircleCircle(a.WorldCenter, ca.WorldRadius, b.WorldCenter, cb.WorldRadius, out point, out normal);
            if (ca != null) return CircleBox(a.WorldCenter, ca.WorldRadius, b.WorldCenter, b.WorldExtents, out point, out normal);
            if (cb != null)
            {
                bool hit = CircleBox(b.WorldCenter, cb.WorldRadius, a.WorldCenter, a.WorldExtents, out point, out normal);
                normal = -normal;
                return hit;
            }
            return BoxBox(a.WorldCenter, a.WorldExtents, b.WorldCenter, b.WorldExtents, out point, out normal);
        }

        static bool CircleCircle(Vector2 pa, float ra, Vector2 pb, float rb, out Vector2 point, out Vector2 normal)
        {
            Vector2 d = pa - pb;
            float dist = d.magnitude;
            normal = dist > 1e-6f ? d / dist : Vector2.up;
            point = ((pa - normal * ra) + (pb + normal * rb)) * 0.5f;
            return dist < ra + rb;
        }

        /// <summary>Box (centre, half size) against box; the normal points from b towards a along the axis of least overlap.</summary>
        static bool BoxBox(Vector2 ca, Vector2 ea, Vector2 cb, Vector2 eb, out Vector2 point, out Vector2 normal)
        {
            Vector2 delta = ca - cb;
            float px = ea.x + eb.x - Math.Abs(delta.x), py = ea.y + eb.y - Math.Abs(delta.y);
            float minX = Math.Max(ca.x - ea.x, cb.x - eb.x), maxX = Math.Min(ca.x + ea.x, cb.x + eb.x);
            float minY = Math.Max(ca.y - ea.y, cb.y - eb.y), maxY = Math.Min(ca.y + ea.y, cb.y + eb.y);
            point = new Vector2((minX + maxX) * 0.5f, (minY + maxY) * 0.5f);
            normal = px < py ? new Vector2(delta.x >= 0 ? 1 : -1, 0) : new Vector2(0, delta.y >= 0 ? 1 : -1);
            return px > 0 && py > 0;
        }

        /// <summary>Circle against box (centre, half size); the normal points from the box towards the circle.</summary>
        static bool CircleBox(Vector2 c, float r, Vector2 bc, Vector2 e, out Vector2 point, out Vector2 normal)
        {
            Vector2 min = bc - e, max = bc + e;
            if (c.x > min.x && c.x < max.x && c.y > min.y && c.y < max.y)
            {
                // centre inside: push out through the nearest face
                float left = c.x - min.x, right = max.x - c.x, down = c.y - min.y, up = max.y - c.y;
                float m = Math.Min(Math.Min(left, right), Math.Min(down, up));
                if (m == left) { normal = Vector2.left; point = new Vector2(min.x, c.y); }
                else if (m == right) { normal = Vector2.right; point = new Vector2(max.x, c.y); }
                else if (m == down) { normal = Vector2.down; point = new Vector2(c.x, min.y); }
                else { normal = Vector2.up; point = new Vector2(c.x, max.y); }
                return true;
            }
            point = new Vector2(Mathf.Clamp(c.x, min.x, max.x), Mathf.Clamp(c.y, min.y, max.y));
            Vector2 d = c - point;
            float dist = d.magnitude;
            normal = dist > 1e-6f ? d / dist : Vector2.up;
            return dist < r;
        }

        static bool BoxesTouch(Collider2D a, Collider2D b)
        {
            Vector2 d = a.WorldCenter - b.WorldCenter, ea = a.WorldExtents, eb = b.WorldExtents;
            return Math.Abs(d.x) < ea.x + eb.x && Math.Abs(d.y) < ea.y + eb.y;
        }

        /// <summary>The physics step: finds the overlapping pairs and sends the enter, stay and exit messages.</summary>
        internal static void Step()
        {
            Rigidbody2D.Integrate(Time.fixedDeltaTime);
            List<Collider2D> live = Collider2D.LiveColliders();
            var bodies = new Dictionary<Collider2D, Rigidbody2D>(ReferenceEqualityComparer.Instance);
            foreach (Collider2D c in live) bodies[c] = c.attachedRigidbody;

            var now = new Dictionary<(int, int), Contact>();
            var found = new List<Contact>();
            for (int i = 0; i < live.Count; i++)
                for (int j = i + 1; j < live.Count; j++)
                {
                    Collider2D a = live[i], b = live[j];
                    if (a.gameObject == b.gameObject) continue;
                    Rigidbody2D ra = bodies[a], rb = bodies[b];
                    if (ra != null && ra == rb) continue;
                    bool trigger = a.isTrigger || b.isTrigger;
                    if (!trigger && ra == null && rb == null) continue;
                    if (!BoxesTouch(a, b) || !Overlap(a, b, out Vector2 p, out Vector2 n)) continue;
                    if (a.GetInstanceID() > b.GetInstanceID()) { Collider2D s = a; a = b; b = s; n = -n; }
                    var contact = new Contact { a = a, b = b, trigger = trigger, point = p, normal = n };
                    now[(a.GetInstanceID(), b.GetInstanceID())] = contact;
                    found.Add(contact);
                }

            Dictionary<(int, int), Contact> before = s_Contacts;
            s_Contacts = now;
            foreach (var pair in before)
                if (!now.TryGetValue(pair.Key, out Contact c) || c.trigger != pair.Value.trigger)
                    Send(pair.Value, "Exit2D", false);
            foreach (Contact c in found)
            {
                bool stay = before.TryGetValue((c.a.GetInstanceID(), c.b.GetInstanceID()), out Contact old) && old.trigger == c.trigger;
                Send(c, stay ? "Stay2D" : "Enter2D", true);
            }
        }

        static void Send(Contact c, string phase, bool touching)
        {
            if (c.trigger)
            {
                Notify(c.a, "OnTrigger" + phase, c.b);
                Notify(c.b, "OnTrigger" + phase, c.a);
                return;
            }
            Notify(c.a, "OnCollision" + phase, MakeCollision(c.a, c.b, c.point, c.normal, touching));
            Notify(c.b, "OnCollision" + phase, MakeCollision(c.b, c.a, c.point, -c.normal, touching));
        }

        static Collision2D MakeCollision(Collider2D self, Collider2D other, Vector2 point, Vector2 normal, bool touching) =>
            new Collision2D
            {
                m_Collider = other,
                m_OtherCollider = self,
                m_Contacts = touching ? new[] { new ContactPoint2D { m_Point = point, m_Normal = normal } } : new ContactPoint2D[0],
            };

        /// <summary>Sends to the collider's object and, when it is another object, to its rigid body's object.</summary>
        static void Notify(Collider2D self, string message, object arg)
        {
            if (self == null) return;   // destroyed: nothing of it is left to tell
            GameObject go = self.gameObject;
            Engine.Send(go, message, arg);
            Rigidbody2D rb = self.attachedRigidbody;
            if (rb != null && rb.gameObject != go) Engine.Send(rb.gameObject, message, arg);
        }
    }
}
