// Stand-in for Unity's Collider2D and its shapes (UnityEngine.Physics2DModule): Box, Circle, Capsule and Polygon colliders in world space.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public enum CapsuleDirection2D { Vertical = 0, Horizontal = 1 }

    public class Collider2D : Behaviour
    {
        public Collider2D() { Physics2D.Register(this); }

        public bool isTrigger { get; set; }
        public Vector2 offset { get; set; }

        public Rigidbody2D attachedRigidbody => gameObject != null ? gameObject.GetComponentInParent<Rigidbody2D>() : null;

        public Bounds bounds
        {
            get
            {
                var shapes = WorldShapes();
                float z = transform != null ? transform.position.z : 0f;
                if (shapes.Count == 0) return new Bounds(transform != null ? transform.position : Vector3.zero, Vector3.zero);
                Vector2 lo = shapes[0].min, hi = shapes[0].max;
                foreach (var s in shapes) { lo = Vector2.Min(lo, s.min); hi = Vector2.Max(hi, s.max); }
                var b = new Bounds();
                b.SetMinMax(new Vector3(lo.x, lo.y, z), new Vector3(hi.x, hi.y, z));
                return b;
            }
        }

        public bool OverlapPoint(Vector2 point)
        {
            foreach (var s in WorldShapes()) if (s.Contains(point)) return true;
            return false;
        }
        public bool IsTouching(Collider2D collider) => Physics2D.IsTouching(this, collider);
        public bool IsTouchingLayers() => IsTouchingLayers(Physics2D.AllLayers);
        public bool IsTouchingLayers(int layerMask) => Physics2D.IsTouchingLayers(this, layerMask);
        public int OverlapCollider(ContactFilter2D contactFilter, Collider2D[] results) => Physics2D.OverlapCollider(this, contactFilter, results);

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

    public class CapsuleCollider2D : Collider2D
    {
        public Vector2 size { get; set; } = new Vector2(0.5f, 1f);
        public CapsuleDirection2D direction { get; set; } = CapsuleDirection2D.Vertical;

        internal override List<Shape2D> WorldShapes()
        {
            Vector3 s = transform.lossyScale;
            float w = Math.Abs(size.x * s.x), h = Math.Abs(size.y * s.y);
            bool vertical = direction == CapsuleDirection2D.Vertical;
            float r = (vertical ? w : h) * 0.5f;
            float half = Math.Max(0f, (vertical ? h : w) * 0.5f - r);
            Vector2 c = WorldPoint(offset.x, offset.y);
            if (half <= 0f) return new List<Shape2D> { new Shape2D(new[] { c }, r) };
            Vector2 axis = transform.rotation * (vertical ? Vector3.up : Vector3.right);
            return new List<Shape2D> { new Shape2D(new[] { c - axis * half, c + axis * half }, r) };
        }
    }

    public class PolygonCollider2D : Collider2D
    {
        Vector2[][] m_Paths = { new[] { new Vector2(-0.5f, -0.5f), new Vector2(0.5f, -0.5f), new Vector2(0.5f, 0.5f), new Vector2(-0.5f, 0.5f) } };

        public Vector2[] points
        {
            get => m_Paths.Length > 0 ? (Vector2[])m_Paths[0].Clone() : new Vector2[0];
            set { if (m_Paths.Length == 0) m_Paths = new Vector2[1][]; SetPath(0, value); }
        }
        public int pathCount
        {
            get => m_Paths.Length;
            set
            {
                var p = new Vector2[Math.Max(0, value)][];
                for (int i = 0; i < p.Length; i++) p[i] = i < m_Paths.Length ? m_Paths[i] : new Vector2[0];
                m_Paths = p;
            }
        }
        public Vector2[] GetPath(int index) => (Vector2[])m_Paths[index].Clone();
        public void SetPath(int index, Vector2[] points)
        {
            var p = (Vector2[][])m_Paths.Clone();
            p[index] = points != null ? (Vector2[])points.Clone() : new Vector2[0];
            m_Paths = p;
        }

        internal override List<Shape2D> WorldShapes()
        {
            var list = new List<Shape2D>();
            foreach (var path in m_Paths)
            {
                if (path == null || path.Length == 0) continue;
                var world = new Vector2[path.Length];
                for (int i = 0; i < path.Length; i++) world[i] = WorldPoint(path[i].x + offset.x, path[i].y + offset.y);
                foreach (var piece in Shape2D.Decompose(world)) list.Add(new Shape2D(piece, 0f));
            }
            return list;
        }
    }
}
