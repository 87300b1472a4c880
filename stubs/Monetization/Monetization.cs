// Stand-in for Unity Monetization (UnityEngine.Monetization, the Unity Ads placement API) and the
// UnityEngine.Advertisements namespace the game imports.
using UnityEngine.StandIn;

namespace UnityEngine.Monetization
{
    public enum ShowResult
    {
        Finished
    }

    public delegate void ShowAdFinishCallback(ShowResult finishState);

    /// <summary>
    /// Ads for the game's placements. After Initialize, on a later frame, every placement is ready and a shown ad
    /// is watched to the end.
    /// </summary>
    public static class Monetization
    {
        private static bool _isReady;

        public static void Initialize(string gameId, bool testMode)
        {
            Engine.Post(() => _isReady = true);
        }

        internal static void Unload()
        {
            _isReady = false;
        }

        public static bool IsReady(string placementId)
        {
            return _isReady;
        }

        /// <summary>
        /// The ad content of a ready placement, or null before the placements are ready.
        /// </summary>
        public static PlacementContent GetPlacementContent(string placementId)
        {
            return _isReady ? new ShowAdPlacementContent() : null;
        }
    }

    public class PlacementContent
    {
    }

    /// <summary>
    /// A video ad of a placement.
    /// </summary>
    public class ShowAdPlacementContent : PlacementContent
    {
        internal ShowAdPlacementContent()
        {
        }

        /// <summary>
        /// Shows the ad; it finishes on a later frame.
        /// </summary>
        public void Show(ShowAdFinishCallback finishCallback)
        {
            Engine.Post(() =>
            {
                if (finishCallback != null)
                {
                    finishCallback(ShowResult.Finished);
                }
            });
        }
    }
}

namespace UnityEngine.Advertisements
{
    // Imported by PlayerData; nothing from it is used. A namespace exists for another assembly only through a type
    // declared in it.
    internal static class NamespaceMarker
    {
    }
}
