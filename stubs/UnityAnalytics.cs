// Stand-in for Unity Analytics (UnityEngine.Analytics): every custom event is recorded for the host to
// read; nothing is sent.
using System.Collections.Generic;

namespace UnityEngine.Analytics
{
    public enum AnalyticsResult
    {
        Ok
    }

    public static class Analytics
    {
        /// <summary>Every CustomEvent in order (parameters copied at the call).</summary>
        public static readonly List<(string name, Dictionary<string, object> parameters)> Events
            = new List<(string name, Dictionary<string, object> parameters)>();

        public static AnalyticsResult CustomEvent(string customEventName, IDictionary<string, object> eventData)
        {
            Events.Add((customEventName, eventData == null ? null : new Dictionary<string, object>(eventData)));
            return AnalyticsResult.Ok;
        }

        internal static void ResetStatics()
        {
            Events.Clear();
        }
    }
}
