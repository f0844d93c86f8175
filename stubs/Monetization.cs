// Stand-in for the Unity Ads monetization service (UnityEngine.Monetization): no ad is shown and nothing
// is bought; no placement is ready before Initialize; a placement's Show calls back at once with
// Finished, or with the result the host set for the next ad.
using System.Collections.Generic;

namespace UnityEngine.Monetization
{
    public enum ShowResult
    {
        Failed,
        Skipped,
        Finished
    }

    public delegate void ShowAdFinishCallback(ShowResult finishState);

    public class ShowAdCallbacks
    {
        public ShowAdFinishCallback finishCallback;
    }

    public class PlacementContent
    {
        public string placementId { get; internal set; }
    }

    public class ShowAdPlacementContent : PlacementContent
    {
        public void Show(ShowAdCallbacks showAdCallbacks)
        {
            Show(showAdCallbacks?.finishCallback);
        }

        public void Show(ShowAdFinishCallback finishCallback)
        {
            ShowResult result = Monetization.NextResult ?? ShowResult.Finished;
            Monetization.NextResult = null;
            Monetization.Shown.Add((placementId, result));
            finishCallback?.Invoke(result);
        }
    }

    public static class Monetization
    {
        public static bool isSupported
        {
            get { return true; }
        }

        /// <summary>Host: the result of the next ad shown (then back to Finished).</summary>
        public static ShowResult? NextResult;

        /// <summary>Every ad shown, in order, with its result.</summary>
        public static readonly List<(string placementId, ShowResult result)> Shown = new List<(string placementId, ShowResult result)>();

        static bool initialized;

        public static void Initialize(string gameId, bool testMode)
        {
            initialized = true;
        }

        public static PlacementContent GetPlacementContent(string placementId)
        {
            return initialized ? new ShowAdPlacementContent { placementId = placementId } : null;
        }

        internal static void ResetStatics()
        {
            initialized = false;
            NextResult = null;
            Shown.Clear();
        }
    }
}
