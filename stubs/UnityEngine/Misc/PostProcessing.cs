// Stand-in for Post Processing Stack v1's PostProcessingProfile (UnityEngine.PostProcessing): an empty asset holder.
namespace UnityEngine.PostProcessing
{
    public class PostProcessingProfile : ScriptableObject
    {
    }
}
