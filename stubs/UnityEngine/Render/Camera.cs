// Stand-in for Unity's Camera (UnityEngine.CoreModule): a 2D orthographic camera; draws nothing, converts points with real orthographic math.
namespace UnityEngine
{
    public sealed class Camera : Behaviour
    {
        public bool orthographic = true;
        public float orthographicSize = 5f;
        float m_Aspect = -1f;

        // The first active, enabled camera tagged "MainCamera".
        public static Camera main
        {
            get
            {
                foreach (var cam in FindObjectsOfType<Camera>())
                    if (cam != null && cam.isActiveAndEnabled && cam.gameObject.tag == "MainCamera") return cam;
                return null;
            }
        }

        void OnEnable() { RendererVisibility.Ensure(); }

        // The world-space rectangle this camera sees.
        internal bool Sees(Bounds b)
        {
            // The view is an axis-aligned box that ignores the camera's rotation, z and
            // orthographic flag, unlike Unity, which culls against the camera's real frustum.
            Vector3 c = transform.position, bc = b.center, be = b.size;
            float hw = orthographicSize * aspect, hh = orthographicSize;
            return bc.x + be.x * 0.5f >= c.x - hw && bc.x - be.x * 0.5f <= c.x + hw
                && bc.y + be.y * 0.5f >= c.y - hh && bc.y - be.y * 0.5f <= c.y + hh;
        }

        public float aspect
        {
            get { return m_Aspect > 0f ? m_Aspect : (Screen.height > 0 ? (float)Screen.width / Screen.height : 1f); }
            set { m_Aspect = value; }
        }
        public int pixelWidth { get { return Screen.width; } }
        public int pixelHeight { get { return Screen.height; } }

        public Vector3 ViewportToWorldPoint(Vector3 position)
        {
            // The math is orthographic even when orthographic is false, and it ignores rotation
            // and adds z to the camera's z, unlike Unity, which projects through a perspective
            // camera and treats z as a distance along the view direction.
            Vector3 c = transform.position;
            return new Vector3(c.x + (position.x - 0.5f) * 2f * orthographicSize * aspect,
                               c.y + (position.y - 0.5f) * 2f * orthographicSize, c.z + position.z);
        }
        public Vector3 ScreenToWorldPoint(Vector3 position)
        {
            return ViewportToWorldPoint(new Vector3(position.x / pixelWidth, position.y / pixelHeight, position.z));
        }
    }

    // Sends OnBecameVisible / OnBecameInvisible to a renderer's object when it enters or leaves every enabled camera's view (checked after
    // LateUpdate-time movement, once per frame, from a hidden object).
    internal sealed class RendererVisibility : MonoBehaviour
    {
        static RendererVisibility s_Instance;
        readonly System.Collections.Generic.HashSet<Renderer> m_Visible = new System.Collections.Generic.HashSet<Renderer>();

        internal static void Ensure()
        {
            if (s_Instance != null) return;
            var go = new GameObject("[RendererVisibility]");
            DontDestroyOnLoad(go);
            s_Instance = go.AddComponent<RendererVisibility>();
        }

        void LateUpdate()
        {
            var cams = System.Array.FindAll(FindObjectsOfType<Camera>(), c => c != null && c.isActiveAndEnabled);
            var now = new System.Collections.Generic.HashSet<Renderer>();
            foreach (var r in FindObjectsOfType<Renderer>())
            {
                if (r == null || !r.enabled) continue;
                Bounds b = r.bounds;
                foreach (var c in cams) if (c.Sees(b)) { now.Add(r); break; }
            }
            // Deactivated or destroyed renderers are not found any more: they become invisible too.
            foreach (var r in new System.Collections.Generic.List<Renderer>(m_Visible))
                if (!now.Contains(r)) { m_Visible.Remove(r); Send(r, "OnBecameInvisible"); }
            foreach (var r in now)
                if (m_Visible.Add(r)) Send(r, "OnBecameVisible");
        }

        static void Send(Renderer r, string message)
        {
            if (r.gameObject == null) return;
            const System.Reflection.BindingFlags flags = System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.Public
                | System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.DeclaredOnly;
            foreach (var mb in r.gameObject.GetComponents<MonoBehaviour>())
                for (var t = mb.GetType(); t != null && t != typeof(MonoBehaviour); t = t.BaseType)
                {
                    var mi = t.GetMethod(message, flags, null, System.Type.EmptyTypes, null);
                    if (mi != null) { mi.Invoke(mb, null); break; }
                }
        }
    }
}
