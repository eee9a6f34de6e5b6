// Stand-in for the Unity engine: 2D colliders and the 2D rigid body. A BoxCollider2D is an
// axis-aligned box (size and offset scaled by the transform's lossyScale, rotation ignored); a
// CircleCollider2D is a circle whose radius is scaled by the larger of |lossyScale.x|, |lossyScale.y|.
// No forces are simulated: a Rigidbody2D only marks which colliders belong to a body (for the
// collision messages and for RaycastHit2D/Collision2D.transform).
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public enum RigidbodyType2D { Dynamic = 0, Kinematic = 1, Static = 2 }

    /// <summary>Marks a body; no forces or gravity. Its velocity moves it each physics step.</summary>
    public class Rigidbody2D : Component
    {
        static readonly List<Rigidbody2D> s_All = new List<Rigidbody2D>();

        public RigidbodyType2D bodyType = RigidbodyType2D.Dynamic;
        public float gravityScale = 1f;
        public Vector2 velocity;

        public Rigidbody2D() { s_All.Add(this); }

        public bool isKinematic
        {
            get { return bodyType == RigidbodyType2D.Kinematic; }
            set { bodyType = value ? RigidbodyType2D.Kinematic : RigidbodyType2D.Dynamic; }
        }

        public Vector2 position
        {
            get { return transform.position; }
            set { transform.position = new Vector3(value.x, value.y, transform.position.z); }
        }

        public void MovePosition(Vector2 p) { position = p; }

        /// <summary>Moves each active, non-static body by its velocity for one step.</summary>
        internal static void Integrate(float dt)
        {
            s_All.RemoveAll(b => b.m_Destroyed || (b.gameObject != null && b.gameObject.m_Destroyed));
            foreach (Rigidbody2D b in s_All.ToArray())
                if (b.bodyType != RigidbodyType2D.Static && b.velocity != Vector2.zero && b.gameObject != null && b.gameObject.activeInHierarchy)
                    b.position += b.velocity * dt;
        }
    }

    public abstract class Collider2D : Behaviour
    {
        /// <summary>Every collider made so far (destroyed ones are dropped as they are met).</summary>
        static readonly List<Collider2D> s_All = new List<Collider2D>();

        public bool isTrigger;
        [SerializeField] Vector2 m_Offset;

        protected Collider2D() { s_All.Add(this); }

        public Vector2 offset { get { return m_Offset; } set { m_Offset = value; } }

        /// <summary>The Rigidbody2D on this object or the nearest parent that has one.</summary>
        public Rigidbody2D attachedRigidbody
        {
            get { return gameObject != null ? gameObject.GetComponentInParent<Rigidbody2D>() : null; }
        }

        /// <summary>The world-space box around the collider (z is the transform's z, depth 0).</summary>
        public Bounds bounds
        {
            get
            {
                Vector2 c = WorldCenter, e = WorldExtents;
                return new Bounds(new Vector3(c.x, c.y, transform.position.z), new Vector3(e.x * 2, e.y * 2, 0));
            }
        }

        /// <summary>Whether a world point lies inside the collider.</summary>
        public bool OverlapPoint(Vector2 point)
        {
            Vector2 c = WorldCenter;
            if (this is CircleCollider2D circle) return (point - c).sqrMagnitude <= circle.WorldRadius * circle.WorldRadius;
            Vector2 e = WorldExtents;
            return Math.Abs(point.x - c.x) <= e.x && Math.Abs(point.y - c.y) <= e.y;
        }

        /// <summary>Enabled, on an active object that is not destroyed.</summary>
        internal bool Live => !m_Destroyed && enabled && gameObject != null && gameObject.activeInHierarchy;

        internal static List<Collider2D> LiveColliders()
        {
            s_All.RemoveAll(c => c.m_Destroyed || (c.gameObject != null && c.gameObject.m_Destroyed));
            var live = new List<Collider2D>();
            foreach (Collider2D c in s_All) if (c.Live) live.Add(c);
            return live;
        }

        internal Vector2 WorldCenter
        {
            get
            {
                Vector3 p = transform.position, s = transform.lossyScale;
                return new Vector2(p.x + m_Offset.x * s.x, p.y + m_Offset.y * s.y);
            }
        }

        /// <summary>Half the width and height of the world-space box around the shape.</summary>
        internal abstract Vector2 WorldExtents { get; }
    }

    public class BoxCollider2D : Collider2D
    {
        [SerializeField] Vector2 m_Size = Vector2.one;

        public Vector2 size { get { return m_Size; } set { m_Size = value; } }

        internal override Vector2 WorldExtents
        {
            get
            {
                Vector3 s = transform.lossyScale;
                return new Vector2(Math.Abs(m_Size.x * s.x) * 0.5f, Math.Abs(m_Size.y * s.y) * 0.5f);
            }
        }
    }

    public class CircleCollider2D : Collider2D
    {
        [SerializeField] float m_Radius = 0.5f;

        public float radius { get { return m_Radius; } set { m_Radius = value; } }

        internal float WorldRadius
        {
            get
            {
                Vector3 s = transform.lossyScale;
                return Math.Abs(m_Radius) * Math.Max(Math.Abs(s.x), Math.Abs(s.y));
            }
        }

        internal override Vector2 WorldExtents { get { float r = WorldRadius; return new Vector2(r, r); } }
    }
}
