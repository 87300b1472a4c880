// Stand-in for the PlayFab SDK's PlayFab.SharedModels (the common bases of requests and results) and for the
// SDK namespaces that src/PlayFab/PlayFabClientAPI.cs imports without using anything from them.
namespace PlayFab.SharedModels
{
    /// <summary>
    /// Base of every request model.
    /// </summary>
    public class PlayFabRequestCommon
    {
    }

    /// <summary>
    /// Base of every result model.
    /// </summary>
    public class PlayFabResultCommon
    {
    }
}

// A namespace exists for another assembly only through a type declared in it, so each imported-only namespace
// holds one internal marker.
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
