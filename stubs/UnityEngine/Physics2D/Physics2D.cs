// Stand-in for Unity's Physics2D (UnityEngine.Physics2DModule): layer matrix, shape queries and the fixed-step simulation with its messages.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.CompilerServices;

namespace UnityEngine
{
    public class Physics2D
    {
        public const int IgnoreRaycastLayer = 1 << 2;
        public const int DefaultRaycastLayers = ~IgnoreRaycastLayer;

        // The project's 2D physics settings: a top-down game, so no gravity (DropObject fakes its own fall).
        public static Vector2 gravity { get; set; } = Vector2.zero;
        public static bool queriesHitTriggers { get; set; } = true;
        public static bool queriesStartInColliders { get; set; } = true;
        public static float defaultContactOffset { get; set; } = 0.01f;

        static readonly int[] s_Matrix = Enumerable.Repeat(-1, 32).ToArray();
        static readonly List<Collider2D> s_Colliders = new List<Collider2D>();
        static readonly List<Rigidbody2D> s_Bodies = new List<Rigidbody2D>();
        static Dictionary<Pair, PairInfo> s_Triggers = new Dictionary<Pair, PairInfo>();
        static Dictionary<Pair, PairInfo> s_Collisions = new Dictionary<Pair, PairInfo>();

        // The project's collision matrix: the camera's screen-edge fence (layer Camera) does not hold enemies, which chase
        // in from off screen (the enemy radar points at them there); damage passes over floor triggers on Ignore Raycast (webs).
        static Physics2D()
        {
            IgnoreLayerCollision(LayerMask.NameToLayer("Camera"), LayerMask.NameToLayer("Enemy"));
            IgnoreLayerCollision(LayerMask.NameToLayer("Damage"), LayerMask.NameToLayer("Ignore Raycast"));
        }

        internal static void Register(Collider2D c) { s_Colliders.Add(c); }
        internal static void Register(Rigidbody2D b) { s_Bodies.Add(b); }

        // ---- layer collision matrix ----
        public static void IgnoreLayerCollision(int layer1, int layer2) => IgnoreLayerCollision(layer1, layer2, true);
        public static void IgnoreLayerCollision(int layer1, int layer2, bool ignore)
        {
            CheckLayer(layer1); CheckLayer(layer2);
            if (ignore) { s_Matrix[layer1] &= ~(1 << layer2); s_Matrix[layer2] &= ~(1 << layer1); }
            else { s_Matrix[layer1] |= 1 << layer2; s_Matrix[layer2] |= 1 << layer1; }
        }
        public static int GetLayerCollisionMask(int layer) { CheckLayer(layer); return s_Matrix[layer]; }
        static void CheckLayer(int layer) { if (layer < 0 || layer > 31) throw new ArgumentOutOfRangeException(nameof(layer), "Layer numbers must be in the range 0 to 31."); }
        static bool LayersCollide(int a, int b) => (s_Matrix[a] & (1 << b)) != 0;

        // ---- live colliders ----
        sealed class Entry
        {
            public Collider2D col;
            public Rigidbody2D body;
            public List<Shape2D> shapes;
            public Vector2 min, max;
            public int layer;
            public bool IsDynamic;
            public bool HasBody => (object)body != null;
            public void Refresh()
            {
                IsDynamic = (object)body != null && body.bodyType == RigidbodyType2D.Dynamic;
                shapes = col.WorldShapes();
                min = new Vector2(float.MaxValue, float.MaxValue); max = new Vector2(float.MinValue, float.MinValue);
                foreach (var s in shapes) { min = Vector2.Min(min, s.min); max = Vector2.Max(max, s.max); }
            }
        }

        static bool IsLive(Collider2D c) => c != null && c.isActiveAndEnabled && !c.gameObject.isAsset;

        static List<Entry> Snapshot()
        {
            s_Colliders.RemoveAll(c => c == null);
            var list = new List<Entry>();
            foreach (var c in s_Colliders)
            {
                if (!IsLive(c)) continue;
                var body = c.attachedRigidbody;
                if (body != null && !body.simulated) continue;
                var e = new Entry { col = c, body = body, layer = c.gameObject.layer };
                e.Refresh();
                if (e.shapes.Count > 0) list.Add(e);
            }
            return list;
        }

        static Entry EntryFor(Collider2D c)
        {
            if (!IsLive(c)) return null;
            var e = new Entry { col = c, body = c.attachedRigidbody, layer = c.gameObject.layer };
            if (e.body != null && !e.body.simulated) return null;
            e.Refresh();
            return e;
        }

        static bool Contact(Entry a, Entry b, float maxSeparation, out Vector2 normal, out float separation, out Vector2 point)
        {
            normal = Vector2.up; separation = float.MaxValue; point = Vector2.zero;
            if (a.min.x > b.max.x + maxSeparation || b.min.x > a.max.x + maxSeparation || a.min.y > b.max.y + maxSeparation || b.min.y > a.max.y + maxSeparation) return false;
            bool any = false;
            foreach (var sa in a.shapes)
                foreach (var sb in b.shapes)
                    if (Shape2D.Collide(sa, sb, maxSeparation, out Vector2 n, out float s, out Vector2 p) && s < separation)
                    { any = true; normal = n; separation = s; point = p; }
            return any;
        }

        static bool Accept(Entry e, int layerMask) => (layerMask & (1 << e.layer)) != 0 && (queriesHitTriggers || !e.col.isTrigger);

        // ---- queries ----
        public static Collider2D OverlapPoint(Vector2 point, int layerMask) { var all = OverlapPointAll(point, layerMask); return all.Length > 0 ? all[0] : null; }
        public static Collider2D[] OverlapPointAll(Vector2 point, int layerMask)
        {
            var result = new List<Collider2D>();
            foreach (var e in Snapshot())
                if (Accept(e, layerMask) && e.shapes.Any(s => s.Contains(point))) result.Add(e.col);
            return result.ToArray();
        }

        public static Collider2D OverlapCircle(Vector2 point, float radius, int layerMask) { var all = OverlapCircleAll(point, radius, layerMask); return all.Length > 0 ? all[0] : null; }
        public static Collider2D[] OverlapCircleAll(Vector2 point, float radius) => OverlapCircleAll(point, radius, DefaultRaycastLayers);
        public static Collider2D[] OverlapCircleAll(Vector2 point, float radius, int layerMask)
        {
            var circle = new Shape2D(new[] { point }, radius);
            var hits = new List<(Collider2D col, float sep)>();
            foreach (var e in Snapshot())
            {
                if (!Accept(e, layerMask)) continue;
                float best = float.MaxValue;
                foreach (var s in e.shapes)
                    if (Shape2D.Collide(s, circle, 0f, out _, out float sep, out _) && sep < best) best = sep;
                if (best <= 0f) hits.Add((e.col, best));
            }
            return hits.OrderBy(h => h.sep).Select(h => h.col).ToArray();
        }

        public static int OverlapCollider(Collider2D collider, ContactFilter2D contactFilter, Collider2D[] results)
        {
            var self = collider != null ? EntryFor(collider) : null;
            if (self == null || results == null) return 0;
            int count = 0;
            foreach (var e in Snapshot())
            {
                if (count >= results.Length) break;
                if (ReferenceEquals(e.col, collider) || (self.body != null && ReferenceEquals(e.body, self.body))) continue;
                if (contactFilter.IsFilteringTrigger(e.col) || contactFilter.IsFilteringLayerMask(e.col.gameObject)) continue;
                if (Contact(self, e, 0f, out _, out float sep, out _) && sep <= 0f) results[count++] = e.col;
            }
            return count;
        }

        public static RaycastHit2D Raycast(Vector2 origin, Vector2 direction, float distance, int layerMask)
        {
            var all = RaycastAll(origin, direction, distance, layerMask);
            return all.Length > 0 ? all[0] : new RaycastHit2D();
        }
        public static RaycastHit2D[] RaycastAll(Vector2 origin, Vector2 direction, float distance, int layerMask)
        {
            Vector2 d = direction.normalized;
            if (d == Vector2.zero) return new RaycastHit2D[0];
            if (distance < 0f || float.IsNaN(distance)) distance = float.PositiveInfinity;
            var hits = new List<RaycastHit2D>();
            foreach (var e in Snapshot())
            {
                if (!Accept(e, layerMask)) continue;
                float best = float.MaxValue; Vector2 bestN = Vector2.zero; bool inside = false;
                foreach (var s in e.shapes)
                {
                    if (!s.Raycast(origin, d, distance, out float t, out Vector2 n)) continue;
                    if (t == 0f && s.Contains(origin)) inside = true;
                    if (t < best) { best = t; bestN = n; }
                }
                if (best == float.MaxValue || (inside && !queriesStartInColliders)) continue;
                Vector2 p = origin + d * best;
                hits.Add(new RaycastHit2D
                {
                    collider = e.col, point = p, normal = bestN, distance = best,
                });
            }
            return hits.OrderBy(h => h.distance).ToArray();
        }

        public static RaycastHit2D Linecast(Vector2 start, Vector2 end, int layerMask)
        {
            Vector2 d = end - start;
            float len = d.magnitude;
            if (len < 1e-6f)
            {
                var c = OverlapPoint(start, layerMask);
                return c != null ? new RaycastHit2D { collider = c, point = start, normal = Vector2.zero } : new RaycastHit2D();
            }
            return Raycast(start, d, len, layerMask);
        }

        // ---- simulation ----
        public static bool Simulate(float step)
        {
            if (step <= 0f) return false;
            s_Bodies.RemoveAll(b => b == null);
            foreach (var b in s_Bodies.ToArray()) if (b.IsLive) b.Integrate(step, gravity);

            var entries = Snapshot();
            Resolve(entries);
            SendMessages(entries);
            return true;
        }

        static bool CollisionAllowed(Entry a, Entry b)
        {
            if (a.col.isTrigger || b.col.isTrigger) return false;
            if (!a.IsDynamic && !b.IsDynamic) return false;
            if (a.HasBody && ReferenceEquals(a.body, b.body)) return false;
            return LayersCollide(a.layer, b.layer);
        }

        // Pushes dynamic bodies out of the solid colliders they overlap and removes the velocity into the contact.
        static void Resolve(List<Entry> entries)
        {
            var byBody = new Dictionary<Rigidbody2D, List<Entry>>();
            foreach (var e in entries)
                if (e.body != null) { if (!byBody.TryGetValue(e.body, out var l)) byBody[e.body] = l = new List<Entry>(); l.Add(e); }
            for (int iter = 0; iter < 4; iter++)
            {
                bool moved = false;
                var solid = entries.Where(e => !e.col.isTrigger).OrderBy(e => e.min.x).ToList();
                for (int i = 0; i < solid.Count; i++)
                    for (int j = i + 1; j < solid.Count; j++)
                    {
                        Entry a = solid[i], b = solid[j];
                        if (b.min.x > a.max.x) break;
                        if (!CollisionAllowed(a, b)) continue;
                        if (!Contact(a, b, 0f, out Vector2 n, out float sep, out _) || sep >= 0f) continue;
                        float wa = a.IsDynamic ? 1f / Math.Max(1e-4f, a.body.mass) : 0f;
                        float wb = b.IsDynamic ? 1f / Math.Max(1e-4f, b.body.mass) : 0f;
                        float depth = -sep;
                        if (wa > 0f) { Push(a.body, -n * (depth * wa / (wa + wb)), n, byBody); if (wb == 0f) a.body.m_Blocked.Add(n); }
                        if (wb > 0f) { Push(b.body, n * (depth * wb / (wa + wb)), -n, byBody); if (wa == 0f) b.body.m_Blocked.Add(-n); }
                        moved = true;
                    }
                if (!moved) break;
            }
        }

        static void Push(Rigidbody2D body, Vector2 delta, Vector2 towardOther, Dictionary<Rigidbody2D, List<Entry>> byBody)
        {
            Transform t = body.transform;
            Vector3 p = t.position;
            t.position = new Vector3(p.x + delta.x, p.y + delta.y, p.z);
            Vector2 v = body.velocity;
            float vn = Vector2.Dot(v, towardOther);
            // Only the velocity into the contact is removed, so there is no friction or bounce
            // here, unlike Unity, which applies them from the colliders' PhysicsMaterial2D.
            if (vn > 0f) body.velocity = v - towardOther * vn;
            if (byBody.TryGetValue(body, out var list)) foreach (var e in list) e.Refresh();
        }

        readonly struct Pair : IEquatable<Pair>
        {
            public readonly Collider2D a, b;
            public Pair(Collider2D a, Collider2D b) { this.a = a; this.b = b; }
            public bool Equals(Pair o) => (ReferenceEquals(a, o.a) && ReferenceEquals(b, o.b)) || (ReferenceEquals(a, o.b) && ReferenceEquals(b, o.a));
            public override bool Equals(object o) => o is Pair p && Equals(p);
            public override int GetHashCode() => RuntimeHelpers.GetHashCode(a) ^ RuntimeHelpers.GetHashCode(b);
        }

        sealed class PairInfo
        {
            public Collider2D a, b;
            public Rigidbody2D ra, rb;
            public Vector2 point;
        }

        static void SendMessages(List<Entry> entries)
        {
            entries = entries.OrderBy(e => e.min.x).ToList();
            var triggers = new Dictionary<Pair, PairInfo>();
            var collisions = new Dictionary<Pair, PairInfo>();
            float offset = defaultContactOffset;
            for (int i = 0; i < entries.Count; i++)
                for (int j = i + 1; j < entries.Count; j++)
                {
                    Entry a = entries[i], b = entries[j];
                    if (b.min.x > a.max.x + offset) break;
                    if (a.HasBody && ReferenceEquals(a.body, b.body)) continue;
                    if (!LayersCollide(a.layer, b.layer)) continue;
                    if (a.col.isTrigger || b.col.isTrigger)
                    {
                        if (!a.HasBody && !b.HasBody) continue;
                        if (Contact(a, b, 0f, out _, out float sep, out Vector2 p) && sep <= 0f)
                            triggers[new Pair(a.col, b.col)] = new PairInfo { a = a.col, b = b.col, ra = a.body, rb = b.body, point = p };
                    }
                    else if (CollisionAllowed(a, b))
                    {
                        if (Contact(a, b, offset, out _, out _, out Vector2 p))
                            collisions[new Pair(a.col, b.col)] = new PairInfo { a = a.col, b = b.col, ra = a.body, rb = b.body, point = p };
                    }
                }

            var events = new List<Action>();
            foreach (var kv in triggers)
            {
                var info = kv.Value;
                string msg = s_Triggers.ContainsKey(kv.Key) ? "OnTriggerStay2D" : "OnTriggerEnter2D";
                events.Add(() => { Send(info.a, info.ra, msg, info.b); Send(info.b, info.rb, msg, info.a); });
            }
            foreach (var kv in s_Triggers)
            {
                if (triggers.ContainsKey(kv.Key)) continue;
                var info = kv.Value;
                events.Add(() => { Send(info.a, info.ra, "OnTriggerExit2D", info.b); Send(info.b, info.rb, "OnTriggerExit2D", info.a); });
            }
            // Solid contacts only ever get OnCollisionEnter2D here: no OnCollisionStay2D or
            // OnCollisionExit2D is sent, unlike Unity, which sends both while a contact lasts and
            // when it ends.
            foreach (var kv in collisions)
            {
                if (s_Collisions.ContainsKey(kv.Key)) continue;
                var info = kv.Value;
                events.Add(() =>
                {
                    Send(info.a, info.ra, "OnCollisionEnter2D", MakeCollision(info.b, info.rb, info));
                    Send(info.b, info.rb, "OnCollisionEnter2D", MakeCollision(info.a, info.ra, info));
                });
            }
            s_Triggers = triggers;
            s_Collisions = collisions;
            foreach (var ev in events)
            {
                try { ev(); }
                catch (Exception e) { Debug.LogException(e); }
            }
        }

        static Collision2D MakeCollision(Collider2D other, Rigidbody2D otherBody, PairInfo info)
        {
            return new Collision2D
            {
                collider = other, rigidbody = otherBody, m_Contacts = new[] { new ContactPoint2D { point = info.point } },
            };
        }

        // The message goes to the collider's object and, when the body sits on another object, to the body's object too.
        static void Send(Collider2D self, Rigidbody2D body, string message, object arg)
        {
            if ((object)self == null || self.destroyed) return;
            GameObject go = self.gameObject;
            if (go != null) go.SendMessage(message, arg, SendMessageOptions.DontRequireReceiver);
            if (body != null && body.gameObject != null && !ReferenceEquals(body.gameObject, go))
                body.gameObject.SendMessage(message, arg, SendMessageOptions.DontRequireReceiver);
        }
    }
}
