// Stand-in for outside libraries that the game only names in a `using` and takes nothing from:
// DG.Tweening (tweening library) and TMPro (text rendering). A namespace reaches the game from this
// library only through a type in it, hence the markers.
namespace DG.Tweening
{
    internal static class NamespaceMarker
    {
    }
}

namespace TMPro
{
    internal static class NamespaceMarker
    {
    }
}
