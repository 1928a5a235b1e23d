// Stand-in for Unity's Collider2D and its shapes (UnityEngine.Physics2DModule): Box and Circle colliders in world space.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public class Collider2D : Behaviour
    {
        /// <summary>
        /// Every instance registers itself with Physics2D when constructed; Unity adds a collider
        /// to the physics world only when its component is enabled on an active GameObject.
        /// </summary>
        public Collider2D() { Physics2D.Register(this); }

        public bool isTrigger { get; set; }
        public Vector2 offset { get; set; }

        public Rigidbody2D attachedRigidbody => gameObject != null ? gameObject.GetComponentInParent<Rigidbody2D>() : null;

        // World-space convex pieces of this collider.
        internal virtual List<Shape2D> WorldShapes() => new List<Shape2D>();

        internal Vector2 WorldPoint(float x, float y) => transform.TransformPoint(new Vector3(x, y, 0f));
        internal float WorldScale()
        {
            Vector3 s = transform.lossyScale;
            return Math.Max(Math.Abs(s.x), Math.Abs(s.y));
        }
        internal Shape2D WorldPolygon(IList<Vector2> local, float radius)
        {
            var pts = new Vector2[local.Count];
            for (int i = 0; i < pts.Length; i++) pts[i] = WorldPoint(local[i].x + offset.x, local[i].y + offset.y);
            return new Shape2D(pts, radius);
        }
    }

    public class BoxCollider2D : Collider2D
    {
        public Vector2 size { get; set; } = Vector2.one;
        public float edgeRadius { get; set; }

        internal override List<Shape2D> WorldShapes()
        {
            float hx = size.x * 0.5f, hy = size.y * 0.5f;
            var corners = new[] { new Vector2(-hx, -hy), new Vector2(hx, -hy), new Vector2(hx, hy), new Vector2(-hx, hy) };
            return new List<Shape2D> { WorldPolygon(corners, edgeRadius * WorldScale()) };
        }
    }

    public class CircleCollider2D : Collider2D
    {
        public float radius { get; set; } = 0.5f;

        internal override List<Shape2D> WorldShapes()
            => new List<Shape2D> { new Shape2D(new[] { WorldPoint(offset.x, offset.y) }, Math.Abs(radius) * WorldScale()) };
    }
}
