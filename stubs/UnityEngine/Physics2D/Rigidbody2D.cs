// Stand-in for Unity's Rigidbody2D (UnityEngine.Physics2DModule): dynamic/kinematic/static body integrated by Physics2D.Simulate.
using System;

namespace UnityEngine
{
    public enum ForceMode2D { Impulse = 1 }
    public enum RigidbodyType2D { Dynamic = 0, Kinematic = 1, Static = 2 }
    [Flags]
    public enum RigidbodyConstraints2D { FreezePositionX = 1, FreezePositionY = 2, FreezeRotation = 4 }

    public sealed class Rigidbody2D : Component
    {
        Vector2 m_Force;
        bool m_HasMove;
        Vector2 m_MoveTarget;
        // Normals toward the non-dynamic colliders this body was pushed out of last step: a dynamic MovePosition does not move into them.
        internal readonly System.Collections.Generic.List<Vector2> m_Blocked = new System.Collections.Generic.List<Vector2>();

        public Rigidbody2D() { Physics2D.Register(this); }

        public Vector2 velocity { get; set; }
        public float angularVelocity { get; set; }
        public float mass { get; set; } = 1f;
        public float drag { get; set; }
        public float angularDrag { get; set; } = 0.05f;
        public float gravityScale { get; set; } = 1f;
        public RigidbodyType2D bodyType { get; set; } = RigidbodyType2D.Dynamic;
        public bool simulated { get; set; } = true;
        public RigidbodyConstraints2D constraints { get; set; }

        public bool freezeRotation
        {
            get => (constraints & RigidbodyConstraints2D.FreezeRotation) != 0;
            set => constraints = value ? constraints | RigidbodyConstraints2D.FreezeRotation : constraints & ~RigidbodyConstraints2D.FreezeRotation;
        }

        public Vector2 position
        {
            get => transform.position;
            set { Vector3 p = transform.position; transform.position = new Vector3(value.x, value.y, p.z); m_HasMove = false; }
        }

        public void MovePosition(Vector2 position) { m_HasMove = true; m_MoveTarget = position; }

        public void AddForce(Vector2 force, ForceMode2D mode)
        {
            if (bodyType != RigidbodyType2D.Dynamic) return;
            if (mode == ForceMode2D.Impulse) velocity += force / InvMassDenominator();
            else m_Force += force;
        }

        float InvMassDenominator() => mass > 0f ? mass : 1f;

        internal bool IsLive => this != null && simulated && gameObject != null && !gameObject.isAsset && gameObject.activeInHierarchy;

        internal void Integrate(float h, Vector2 gravity)
        {
            Transform t = transform;
            if (bodyType == RigidbodyType2D.Static) { m_Force = Vector2.zero; m_HasMove = false; return; }
            Vector2 v = velocity;
            if (bodyType == RigidbodyType2D.Dynamic)
            {
                v += (gravity * gravityScale + m_Force / InvMassDenominator()) * h;
                v *= 1f / (1f + h * Math.Max(0f, drag));
                angularVelocity *= 1f / (1f + h * Math.Max(0f, angularDrag));
            }
            m_Force = Vector2.zero;
            if ((constraints & RigidbodyConstraints2D.FreezePositionX) != 0) v.x = 0f;
            if ((constraints & RigidbodyConstraints2D.FreezePositionY) != 0) v.y = 0f;
            if (freezeRotation) angularVelocity = 0f;
            velocity = v;

            Vector3 p = t.position;
            Vector2 np = m_HasMove ? m_MoveTarget : (Vector2)p + v * h;
            if (m_HasMove && bodyType == RigidbodyType2D.Dynamic)
                foreach (var n in m_Blocked) { float dn = Vector2.Dot(np - (Vector2)p, n); if (dn > 0f) np -= n * dn; }
            m_Blocked.Clear();
            m_HasMove = false;
            if (np.x != p.x || np.y != p.y) t.position = new Vector3(np.x, np.y, p.z);

            if (angularVelocity != 0f)
            {
                // The transform turns about its own pivot, unlike Unity's body, which spins about
                // its centre of mass.
                t.rotation = Quaternion.AngleAxis(angularVelocity * h, Vector3.forward) * t.rotation;
            }
        }
    }
}
