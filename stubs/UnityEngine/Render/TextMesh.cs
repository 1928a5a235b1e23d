// Stand-in for Unity's TextMesh (UnityEngine.TextRenderingModule): keeps its text.
namespace UnityEngine
{
    public sealed class TextMesh : Component
    {
        public string text { get; set; } = "";
    }
}
