// Stand-in for Unity's Sprite (UnityEngine.CoreModule): a blank placeholder with its rect, pivot (pixels) and pixels per unit.
namespace UnityEngine
{
    public sealed class Sprite : Object
    {
        public Texture2D texture;
        public Rect rect = new Rect(0f, 0f, 100f, 100f);
        public Vector2 pivot = new Vector2(50f, 50f);
        public float pixelsPerUnit = 100f;

        public Rect textureRect { get { return rect; } }
        public Bounds bounds
        {
            get
            {
                var b = new Bounds();
                b.center = new Vector3((rect.width * 0.5f - pivot.x) / pixelsPerUnit, (rect.height * 0.5f - pivot.y) / pixelsPerUnit, 0f);
                b.size = new Vector3(rect.width / pixelsPerUnit, rect.height / pixelsPerUnit, 0f);
                return b;
            }
        }
    }
}
