// Helper of the package stand-ins (no library counterpart): tells them when the engine world was torn down (EngineLoop.Reset
// destroys every object), so per-world state (pressed buttons, current language) does not leak into the next world.
using UnityEngine;

internal static class PackageWorld
{
    static GameObject sentinel;
    static int generation;

    // Changes whenever the hidden DontDestroyOnLoad sentinel object has been destroyed since the last call.
    internal static int Generation
    {
        get
        {
            if (sentinel == null)
            {
                if (!ReferenceEquals(sentinel, null)) generation++;
                sentinel = new GameObject("[Packages]");
                Object.DontDestroyOnLoad(sentinel);
            }
            return generation;
        }
    }
}
