// Stand-in for Unity Monetization (UnityEngine.Monetization, the Unity Ads placement API) and the
// UnityEngine.Advertisements namespace the game imports.
using UnityEngine.StandIn;

namespace UnityEngine.Monetization
{
    public enum ShowResult
    {
        Skipped,
        Finished
    }

    public delegate void ShowAdFinishCallback(ShowResult finishState);

    /// <summary>
    /// Ads for the game's placements. After Initialize, on a later frame, every placement is ready and a shown ad
    /// is watched to the end, unless a test has set another ending with SetShowResult.
    /// </summary>
    public static class Monetization
    {
        private static bool _isReady;

        internal static ShowResult NextShowResult { get; private set; } = ShowResult.Finished;

        public static void Initialize(string gameId, bool testMode)
        {
            Engine.Post(() => _isReady = true);
        }

        internal static void Unload()
        {
            _isReady = false;
            NextShowResult = ShowResult.Finished;
        }

        /// <summary>
        /// For a test: how the ads shown after it end (Finished, the default).
        /// </summary>
        public static void SetShowResult(ShowResult result)
        {
            NextShowResult = result;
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
        /// Shows the ad; it ends on a later frame, as Monetization.SetShowResult last set.
        /// </summary>
        public void Show(ShowAdFinishCallback finishCallback)
        {
            ShowResult result = Monetization.NextShowResult;
            Engine.Post(() =>
            {
                if (finishCallback != null)
                {
                    finishCallback(result);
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
