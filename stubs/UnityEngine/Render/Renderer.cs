// Stand-in for Unity's Renderer, SpriteRenderer, MeshRenderer and LineRenderer (UnityEngine.CoreModule): draw nothing, keep what is set; bounds come from the transform and the sprite.
using System.Collections.Generic;

namespace UnityEngine
{
    public class Renderer : Component
    {
        bool m_Enabled = true;
        public bool enabled { get { return m_Enabled; } set { m_Enabled = value; } }
        public int sortingOrder { get; set; }
        public string sortingLayerName { get; set; } = "Default";
        public int sortingLayerID
        {
            get
            {
                // Layer ids are handed out by name on first use ("Default" is 0).
                string n = sortingLayerName ?? "Default";
                // Any name becomes a layer here, and ids are list positions, unlike Unity, where
                // layers come from the project settings and their ids are unique numbers, not
                // positions.
                int i = SortingLayers.IndexOf(n);
                if (i < 0) { SortingLayers.Add(n); i = SortingLayers.Count - 1; }
                return i;
            }
            set { sortingLayerName = value >= 0 && value < SortingLayers.Count ? SortingLayers[value] : "Default"; }
        }
        internal static readonly List<string> SortingLayers = new List<string> { "Default" };

        public Material[] sharedMaterials = new Material[0];
        bool m_Instanced;
        protected virtual void Awake() { m_Instanced = false; }
        public Material sharedMaterial
        {
            get { return sharedMaterials.Length > 0 ? sharedMaterials[0] : null; }
            set { if (sharedMaterials.Length == 0) sharedMaterials = new Material[1]; sharedMaterials[0] = value; }
        }
        // Like Unity, reading material/materials gives this renderer its own copies the first time.
        public Material[] materials
        {
            get { Instance(); return sharedMaterials; }
            set { sharedMaterials = value ?? new Material[0]; m_Instanced = true; }
        }
        public Material material
        {
            get { Instance(); if (sharedMaterials.Length == 0) sharedMaterials = new[] { new Material((Shader)null) }; return sharedMaterials[0]; }
            set { sharedMaterial = value; m_Instanced = true; }
        }
        void Instance()
        {
            if (m_Instanced) return;
            m_Instanced = true;
            var copy = new Material[sharedMaterials.Length];
            for (int i = 0; i < copy.Length; i++) copy[i] = sharedMaterials[i] == null ? null : new Material(sharedMaterials[i]);
            sharedMaterials = copy;
        }

        protected virtual Vector3 LocalSize { get { return Vector3.zero; } }
        protected virtual Vector3 LocalCenter { get { return Vector3.zero; } }
        public Bounds bounds
        {
            get
            {
                // Rotation is ignored, and MeshRenderer and LineRenderer always get a zero-size
                // box, unlike Unity, whose bounds enclose the rotated mesh, sprite or line.
                Vector3 s = transform.lossyScale, ls = LocalSize, lc = LocalCenter;
                var b = new Bounds();
                b.center = transform.TransformPoint(lc);
                b.size = new Vector3(System.Math.Abs(ls.x * s.x), System.Math.Abs(ls.y * s.y), System.Math.Abs(ls.z * s.z));
                return b;
            }
        }
    }

    public sealed class SpriteRenderer : Renderer
    {
        public Sprite sprite { get; set; }
        public Color color { get; set; } = Color.white;
        public bool flipX { get; set; }
        public bool flipY { get; set; }
        protected override Vector3 LocalSize { get { return sprite == null ? Vector3.zero : sprite.bounds.size; } }
        protected override Vector3 LocalCenter
        {
            get
            {
                if (sprite == null) return Vector3.zero;
                Vector3 c = sprite.bounds.center;
                return new Vector3(flipX ? -c.x : c.x, flipY ? -c.y : c.y, c.z);
            }
        }
    }

    public class MeshRenderer : Renderer
    {
    }

    public sealed class LineRenderer : Renderer
    {
        public Vector3[] positions = { Vector3.zero, Vector3.zero };
        protected override void Awake() { base.Awake(); positions = (Vector3[])positions.Clone(); }
        public float widthMultiplier { get; set; } = 1f;
        public void SetPosition(int index, Vector3 position) { positions[index] = position; }
    }
}
