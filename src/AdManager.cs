/*
 * Shows rewarded video ads through Unity Monetization and reports each outcome to callbacks
 * supplied by the caller. Start initializes the SDK when the platform supports it. ShowRewarded
 * stores the three callbacks in shared fields, then either shows the placement or reports failure
 * at once. HandleShowResult routes the result to the matching stored field, so a later
 * ShowRewarded call replaces the callbacks of one still pending.
 */
using System;
using UnityEngine;
using UnityEngine.Monetization;

namespace SolveTec
{
    public class AdManager : Singleton<AdManager>
    {
        public Action onAdFinished;
        public Action onAdSkipped;
        public Action onAdFailed;

        public string rewardedId = "rewardedVideo";

        private string gameId = "YOUR_UNITY_GAME_ID";

        private void Start()
        {
            if (Monetization.isSupported)
            {
                // The second argument enables test mode.
                Monetization.Initialize(gameId, true);
            }
        }


        public void ShowRewarded(Action onFinished, Action onSkipped, Action onFailed)
        {
            // Kept in fields because HandleShowResult, passed as the finish callback, reads them
            // only when the ad ends.
            onAdFinished = onFinished;
            onAdSkipped = onSkipped;
            onAdFailed = onFailed;

            var options = new ShowAdCallbacks();
            options.finishCallback = HandleShowResult;

            // The as cast gives null when the placement content is not a show-ad type.
            ShowAdPlacementContent ad = Monetization.GetPlacementContent(rewardedId) as ShowAdPlacementContent;
            // A placement that is not ready yet reaches the failed callback.
            if (ad != null)
                ad.Show(options);
            else
                HandleShowResult(ShowResult.Failed);
        }

        private void HandleShowResult(ShowResult result)
        {
            switch (result)
            {
                case ShowResult.Finished:
                    Debug.Log("The ad was successfully shown.");
                    onAdFinished();
                    break;
                case ShowResult.Skipped:
                    Debug.Log("The ad was skipped before reaching the end.");
                    onAdSkipped();
                    break;
                case ShowResult.Failed:
                    Debug.LogError("The ad failed to be shown.");
                    onAdFailed();
                    break;
            }
        }
    }
}
