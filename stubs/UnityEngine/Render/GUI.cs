// Stand-in for Unity's immediate-mode GUI and Gizmos (UnityEngine.IMGUIModule / CoreModule): nothing is drawn; GUI records the draw calls.
using System.Collections.Generic;

namespace UnityEngine
{
    public class GUI
    {
        public struct DrawCall
        {
            public Rect position;
            public Texture image;
            public Color color;
            public int depth;
            public int frame;
        }
        public static Color color { get; set; } = Color.white;
        public static int depth { get; set; }
        // The most recent texture draws (kept up to 256).
        public static readonly List<DrawCall> drawCalls = new List<DrawCall>();
        public static void DrawTexture(Rect position, Texture image)
        {
            if (drawCalls.Count >= 256) drawCalls.RemoveAt(0);
            drawCalls.Add(new DrawCall { position = position, image = image, color = color, depth = depth, frame = Time.frameCount });
        }
    }

    public static class Gizmos
    {
        public static Color color { get; set; } = Color.white;
        public static void DrawCube(Vector3 center, Vector3 size) { }
        public static void DrawSphere(Vector3 center, float radius) { }
    }
}
