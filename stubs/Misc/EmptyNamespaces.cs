// Stand-in for namespaces that the scripts import without using anything from them (KID camera, MagicaVoxel demos,
// Rewired ControlMapper, spine-unity modules): each needs one type to exist.
namespace KID.HPD.Camera
{
    internal static class PackagesNamespaceAnchor { }
}

namespace BlueprintReality.MagicaVoxel.Demos
{
    internal static class PackagesNamespaceAnchor { }
}

namespace Rewired.UI.ControlMapper
{
    internal static class PackagesNamespaceAnchor { }
}

namespace Spine.Unity.Modules
{
    internal static class PackagesNamespaceAnchor { }
}
