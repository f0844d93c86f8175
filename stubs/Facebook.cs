// Stand-in for the Facebook SDK (Facebook.Unity): FB.Init initialises at once and calls back; logged app
// events are recorded for the host to read.
using System;
using System.Collections.Generic;

namespace Facebook.Unity
{
    public delegate void InitDelegate();

    public delegate void HideUnityDelegate(bool isUnityShown);

    public static class FB
    {
        public static bool IsInitialized { get; private set; }

        /// <summary>Every LogAppEvent in order (parameters copied at the call).</summary>
        public static readonly List<(string name, float? valueToSum, Dictionary<string, object> parameters)> LoggedEvents
            = new List<(string name, float? valueToSum, Dictionary<string, object> parameters)>();

        public static void Init(InitDelegate onInitComplete = null, HideUnityDelegate onHideUnity = null, string authResponse = null)
        {
            IsInitialized = true;
            onInitComplete?.Invoke();
        }

        public static void ActivateApp()
        {
            CheckInitialized();
        }

        public static void LogAppEvent(string logEvent, float? valueToSum = null, Dictionary<string, object> parameters = null)
        {
            CheckInitialized();
            LoggedEvents.Add((logEvent, valueToSum, parameters == null ? null : new Dictionary<string, object>(parameters)));
        }

        // As the SDK does, calls before FB.Init fail.
        static void CheckInitialized()
        {
            if (!IsInitialized)
                throw new InvalidOperationException("Facebook object is not yet loaded. Did you call FB.Init()?");
        }

        internal static void ResetStatics()
        {
            IsInitialized = false;
            LoggedEvents.Clear();
        }
    }
}
