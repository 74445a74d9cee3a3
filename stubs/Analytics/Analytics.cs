// Stand-in for Unity Analytics (UnityEngine.Analytics.Analytics): no analytics server; custom events are
// recorded in memory, and FlushEvents marks them sent (see README.md).
using System.Collections.Generic;

namespace UnityEngine.Analytics
{
    public enum AnalyticsResult
    {
        Ok,
        InvalidData
    }

    public static class Analytics
    {
        internal static readonly List<KeyValuePair<string, IDictionary<string, object>>> events = new List<KeyValuePair<string, IDictionary<string, object>>>();
        internal static int sent;

        internal static void ResetStandIn()
        {
            events.Clear();
            sent = 0;
        }

        public static AnalyticsResult CustomEvent(string customEventName) => CustomEvent(customEventName, null);

        public static AnalyticsResult CustomEvent(string customEventName, IDictionary<string, object> eventData)
        {
            if (string.IsNullOrEmpty(customEventName))
            {
                return AnalyticsResult.InvalidData;
            }
            events.Add(new KeyValuePair<string, IDictionary<string, object>>(customEventName,
                eventData == null ? new Dictionary<string, object>() : new Dictionary<string, object>(eventData)));
            return AnalyticsResult.Ok;
        }

        public static AnalyticsResult FlushEvents()
        {
            sent = events.Count;
            return AnalyticsResult.Ok;
        }
    }
}
