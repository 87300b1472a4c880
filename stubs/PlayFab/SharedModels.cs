// Stand-in for the PlayFab SDK namespaces that src/PlayFab/PlayFabClientAPI.cs imports without using anything from
// them.
// A namespace exists for another assembly only through a type declared in it, so each imported-only namespace
// holds one internal marker.
namespace PlayFab.SharedModels
{
    internal static class NamespaceMarker
    {
    }
}

namespace PlayFab.Public
{
    internal static class NamespaceMarker
    {
    }
}

namespace PlayFab.Internal
{
    internal static class NamespaceMarker
    {
    }
}

namespace PlayFab.CloudScriptModels
{
    internal static class NamespaceMarker
    {
    }
}

namespace PlayFab.DataModels
{
    internal static class NamespaceMarker
    {
    }
}

namespace PlayFab.ProfilesModels
{
    internal static class NamespaceMarker
    {
    }
}
