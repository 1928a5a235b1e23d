// Stand-in for Unity's 2D physics geometry (UnityEngine.Physics2DModule internals): rounded convex shapes, contacts, ray casts.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    // A convex core (1 point = circle, 2 points = capsule, 3+ points = polygon, counter-clockwise) grown by a radius.
    internal sealed class Shape2D
    {
        public readonly Vector2[] pts;
        public readonly float radius;
        public readonly Vector2 min, max;

        public Shape2D(Vector2[] points, float radius)
        {
            pts = points;
            this.radius = Math.Max(0f, radius);
            if (pts.Length >= 3 && SignedArea(pts) < 0f) Array.Reverse(pts);
            float x0 = float.MaxValue, y0 = float.MaxValue, x1 = float.MinValue, y1 = float.MinValue;
            foreach (var p in pts) { x0 = Math.Min(x0, p.x); y0 = Math.Min(y0, p.y); x1 = Math.Max(x1, p.x); y1 = Math.Max(y1, p.y); }
            min = new Vector2(x0 - this.radius, y0 - this.radius);
            max = new Vector2(x1 + this.radius, y1 + this.radius);
        }

        public static float SignedArea(IList<Vector2> p)
        {
            float a = 0f;
            for (int i = 0, n = p.Count; i < n; i++) { Vector2 u = p[i], v = p[(i + 1) % n]; a += u.x * v.y - v.x * u.y; }
            return a * 0.5f;
        }

        int EdgeCount => pts.Length >= 3 ? pts.Length : pts.Length == 2 ? 1 : 0;
        Vector2 EdgeA(int i) => pts[i];
        Vector2 EdgeB(int i) => pts[(i + 1) % pts.Length];

        public bool Contains(Vector2 p)
        {
            if (p.x < min.x || p.y < min.y || p.x > max.x || p.y > max.y) return false;
            if (pts.Length >= 3 && InsideCore(p)) return true;
            return Vector2.Distance(p, ClosestOnCore(p)) <= radius;
        }

        bool InsideCore(Vector2 p)
        {
            for (int i = 0; i < pts.Length; i++)
            {
                Vector2 a = EdgeA(i), e = EdgeB(i) - a;
                if (e.x * (p.y - a.y) - e.y * (p.x - a.x) < 0f) return false;
            }
            return true;
        }

        public Vector2 ClosestOnCore(Vector2 p)
        {
            if (pts.Length == 1) return pts[0];
            Vector2 best = pts[0];
            float bestD = float.MaxValue;
            for (int i = 0; i < EdgeCount; i++)
            {
                Vector2 c = ClosestOnSegment(EdgeA(i), EdgeB(i), p);
                float d = (c - p).sqrMagnitude;
                if (d < bestD) { bestD = d; best = c; }
            }
            return best;
        }

        public static Vector2 ClosestOnSegment(Vector2 a, Vector2 b, Vector2 p)
        {
            Vector2 e = b - a;
            float l = e.sqrMagnitude;
            if (l < 1e-12f) return a;
            float t = Mathf.Clamp01(Vector2.Dot(p - a, e) / l);
            return a + e * t;
        }

        void Project(Vector2 axis, out float lo, out float hi)
        {
            lo = float.MaxValue; hi = float.MinValue;
            foreach (var p in pts) { float d = Vector2.Dot(p, axis); if (d < lo) lo = d; if (d > hi) hi = d; }
        }

        void AddAxes(List<Vector2> axes)
        {
            for (int i = 0; i < EdgeCount; i++)
            {
                Vector2 e = EdgeB(i) - EdgeA(i);
                if (e.sqrMagnitude < 1e-12f) continue;
                e = e.normalized;
                axes.Add(new Vector2(e.y, -e.x));
                if (pts.Length == 2) axes.Add(e);
            }
        }

        public Vector2 Centroid()
        {
            Vector2 c = Vector2.zero;
            foreach (var p in pts) c += p;
            return c / pts.Length;
        }

        // Separation between the surfaces (negative when overlapping); normal points from a to b.
        public static bool Collide(Shape2D a, Shape2D b, float maxSeparation, out Vector2 normal, out float separation, out Vector2 point)
        {
            normal = Vector2.up; separation = 0f; point = Vector2.zero;
            if (a.min.x > b.max.x + maxSeparation || b.min.x > a.max.x + maxSeparation || a.min.y > b.max.y + maxSeparation || b.min.y > a.max.y + maxSeparation) return false;
            var axes = new List<Vector2>(8);
            a.AddAxes(axes); b.AddAxes(axes);
            bool coresIntersect = axes.Count > 0;
            float bestOverlap = float.MaxValue;
            foreach (var axis in axes)
            {
                a.Project(axis, out float aLo, out float aHi);
                b.Project(axis, out float bLo, out float bHi);
                if (aHi < bLo || bHi < aLo) { coresIntersect = false; break; }
                float o1 = aHi - bLo, o2 = bHi - aLo;
                if (o1 < bestOverlap) { bestOverlap = o1; normal = axis; }
                if (o2 < bestOverlap) { bestOverlap = o2; normal = -axis; }
            }
            if (coresIntersect)
            {
                separation = -bestOverlap - a.radius - b.radius;
            }
            else
            {
                // Closest points between the disjoint cores: a vertex of one against an edge of the other.
                float best = float.MaxValue;
                Vector2 pa = a.pts[0], pb = b.pts[0];
                foreach (var v in a.pts) { Vector2 c = b.ClosestOnCore(v); float d = (c - v).sqrMagnitude; if (d < best) { best = d; pa = v; pb = c; } }
                foreach (var v in b.pts) { Vector2 c = a.ClosestOnCore(v); float d = (c - v).sqrMagnitude; if (d < best) { best = d; pa = c; pb = v; } }
                float dist = (float)Math.Sqrt(best);
                separation = dist - a.radius - b.radius;
                if (separation > maxSeparation) return false;
                if (dist > 1e-6f) normal = (pb - pa) / dist;
                else { Vector2 d = b.Centroid() - a.Centroid(); normal = d.sqrMagnitude > 1e-12f ? d.normalized : Vector2.up; }
            }
            if (separation > maxSeparation) return false;
            // A single contact point comes back, the middle of the shared span; Unity's 2D physics
            // reports up to two points when polygon faces rest against each other.
            point = ContactPoint(a, b, normal);
            return true;
        }

        // Middle of the touching features: along the normal between both surfaces, along the tangent the middle of the shared span.
        static Vector2 ContactPoint(Shape2D a, Shape2D b, Vector2 n)
        {
            const float eps = 1e-4f;
            Vector2 t = new Vector2(-n.y, n.x);
            a.Project(n, out _, out float aHi);
            b.Project(n, out float bLo, out _);
            float aT0 = float.MaxValue, aT1 = float.MinValue, bT0 = float.MaxValue, bT1 = float.MinValue;
            foreach (var p in a.pts) if (Vector2.Dot(p, n) >= aHi - eps) { float d = Vector2.Dot(p, t); aT0 = Math.Min(aT0, d); aT1 = Math.Max(aT1, d); }
            foreach (var p in b.pts) if (Vector2.Dot(p, n) <= bLo + eps) { float d = Vector2.Dot(p, t); bT0 = Math.Min(bT0, d); bT1 = Math.Max(bT1, d); }
            float lo = Math.Max(aT0, bT0), hi = Math.Min(aT1, bT1);
            float tc = lo <= hi ? (lo + hi) * 0.5f : (Math.Min(aT1, bT1) + Math.Max(aT0, bT0)) * 0.5f;
            float nc = ((aHi + a.radius) + (bLo - b.radius)) * 0.5f;
            return n * nc + t * tc;
        }

        // Ray against the shape (core polygon, edge bands and vertex circles); distance along the unit direction.
        public bool Raycast(Vector2 o, Vector2 d, float maxDistance, out float distance, out Vector2 normal)
        {
            distance = 0f; normal = -d;
            if (Contains(o)) return true;
            float best = float.MaxValue;
            Vector2 bestN = -d;
            if (pts.Length >= 3 && RayConvex(pts, o, d, maxDistance, out float t0, out Vector2 n0) && t0 < best) { best = t0; bestN = n0; }
            if (radius > 0f)
            {
                foreach (var c in pts)
                    if (RayCircle(c, radius, o, d, maxDistance, out float t1) && t1 < best) { best = t1; bestN = (o + d * t1 - c).normalized; }
                for (int i = 0; i < EdgeCount; i++)
                {
                    Vector2 a = EdgeA(i), b = EdgeB(i), e = b - a;
                    if (e.sqrMagnitude < 1e-12f) continue;
                    Vector2 off = new Vector2(e.y, -e.x).normalized * radius;
                    var quad = new[] { a - off, b - off, b + off, a + off };
                    if (SignedArea(quad) < 0f) Array.Reverse(quad);
                    if (RayConvex(quad, o, d, maxDistance, out float t2, out Vector2 n2) && t2 < best) { best = t2; bestN = n2; }
                }
            }
            if (best > maxDistance) return false;
            distance = best; normal = bestN;
            return true;
        }

        static bool RayConvex(Vector2[] poly, Vector2 o, Vector2 d, float maxDistance, out float tHit, out Vector2 nHit)
        {
            float tEnter = float.NegativeInfinity, tExit = maxDistance;
            tHit = 0f; nHit = -d;
            for (int i = 0; i < poly.Length; i++)
            {
                Vector2 a = poly[i], e = poly[(i + 1) % poly.Length] - a;
                if (e.sqrMagnitude < 1e-12f) continue;
                Vector2 n = new Vector2(e.y, -e.x).normalized;
                float num = Vector2.Dot(n, a - o), den = Vector2.Dot(n, d);
                if (Math.Abs(den) < 1e-12f) { if (num < 0f) return false; continue; }
                float t = num / den;
                if (den < 0f) { if (t > tEnter) { tEnter = t; nHit = n; } }
                else if (t < tExit) tExit = t;
                if (tEnter > tExit) return false;
            }
            if (float.IsNegativeInfinity(tEnter) || tExit < 0f || tEnter > maxDistance) return false;
            tHit = Math.Max(0f, tEnter);
            return true;
        }

        static bool RayCircle(Vector2 c, float r, Vector2 o, Vector2 d, float maxDistance, out float t)
        {
            t = 0f;
            Vector2 m = o - c;
            float b = Vector2.Dot(m, d), cc = m.sqrMagnitude - r * r;
            if (cc > 0f && b > 0f) return false;
            float disc = b * b - cc;
            if (disc < 0f) return false;
            t = Math.Max(0f, -b - (float)Math.Sqrt(disc));
            return t <= maxDistance;
        }
    }
}
