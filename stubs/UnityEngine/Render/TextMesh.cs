// Stand-in for Unity's TextMesh (UnityEngine.TextRenderingModule): keeps its text and colour.
namespace UnityEngine
{
    public sealed class TextMesh : Component
    {
        public string text { get; set; } = "";
        public Color color { get; set; } = Color.white;
    }
}
