/*
 * Starts the Facebook and AppsFlyer SDKs and forwards custom events to Unity Analytics and
 * Facebook. Awake initializes Facebook, or only reports app activation if it is already
 * initialized. InitCallback activates the app once initialization completes. The static LogEvent
 * always sends to Unity Analytics, but sends to Facebook only after initialization, so earlier
 * events reach Unity Analytics alone.
 */
using System.Collections.Generic;
using Facebook.Unity;
using UnityEngine;
using UnityEngine.Analytics;

namespace SolveTec
{
    public class AnalyticsDispatcher : MonoBehaviour
    {
        private void Awake()
        {
            if (!FB.IsInitialized)
            {
                FB.Init(InitCallback, OnHideUnity);
            }
            else
            {
                FB.ActivateApp();
            }
        }

        private void Start()
        {
            AppsFlyer.setAppsFlyerKey("YOUR_APPSFLYER_DEV_KEY");
            AppsFlyer.setAppID("YOUR_APP_ID");
            AppsFlyer.init("YOUR_APPSFLYER_DEV_KEY", "AppsFlyerTrackerCallbacks");
        }

        private void InitCallback()
        {
            if (FB.IsInitialized)
            {
                FB.ActivateApp();
            }
            else
            {
                Debug.Log("Failed to Initialize the Facebook SDK");
            }
        }

        /// <summary>
        /// Empty, so the game is not paused or resumed when Facebook hides Unity.
        /// </summary>
        private void OnHideUnity(bool isGameShown)
        {
        }

        public static void LogEvent(string key, Dictionary<string, object> parameters, float count = 1)
        {
            Analytics.CustomEvent(key, parameters);
            if (FB.IsInitialized)
            {
                FB.LogAppEvent(key, count, parameters);
            }
        }
    }
}
