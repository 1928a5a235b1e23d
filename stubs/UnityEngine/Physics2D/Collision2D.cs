// Stand-in for Unity's 2D contact types (UnityEngine.Physics2DModule): Collision2D, ContactPoint2D, ContactFilter2D, RaycastHit2D.
namespace UnityEngine
{
    public class Collision2D
    {
        internal ContactPoint2D[] m_Contacts;

        public Collider2D collider { get; internal set; }
        public Rigidbody2D rigidbody { get; internal set; }
        // As in Unity: the other body's object when it has one, else the other collider's object.
        public GameObject gameObject => rigidbody != null ? rigidbody.gameObject : collider != null ? collider.gameObject : null;
        public int GetContacts(ContactPoint2D[] contacts)
        {
            int n = System.Math.Min(contacts.Length, m_Contacts.Length);
            for (int i = 0; i < n; i++) contacts[i] = m_Contacts[i];
            return n;
        }
    }

    /// <summary>
    /// Only the point is carried, and each Collision2D holds one contact; Unity's contacts also
    /// give normal, separation and colliders, and can number two per collision.
    /// </summary>
    public struct ContactPoint2D
    {
        public Vector2 point { get; internal set; }
    }

    public struct ContactFilter2D
    {
        public bool useTriggers;
        public bool useLayerMask;
        public LayerMask layerMask;

        public void SetLayerMask(LayerMask layerMask) { this.layerMask = layerMask; useLayerMask = true; }
        public bool IsFilteringTrigger(Collider2D collider) => !useTriggers && collider.isTrigger;
        public bool IsFilteringLayerMask(GameObject obj) => useLayerMask && (layerMask & (1 << obj.layer)) == 0;
    }

    public struct RaycastHit2D
    {
        public Vector2 point { get; internal set; }
        public Vector2 normal { get; internal set; }
        public float distance { get; internal set; }
        public Collider2D collider { get; internal set; }

        public static implicit operator bool(RaycastHit2D hit) => hit.collider != null;
    }
}
