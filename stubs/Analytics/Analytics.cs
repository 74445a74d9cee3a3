// Stand-in for Unity Analytics (UnityEngine.Analytics.Analytics): no analytics server; a custom event with a
// name is accepted (Ok) and goes nowhere; FlushEvents answers Ok (see README.md).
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
        public static AnalyticsResult CustomEvent(string customEventName) => CustomEvent(customEventName, null);

        public static AnalyticsResult CustomEvent(string customEventName, IDictionary<string, object> eventData)
        {
            if (string.IsNullOrEmpty(customEventName))
            {
                return AnalyticsResult.InvalidData;
            }
            return AnalyticsResult.Ok;
        }

        public static AnalyticsResult FlushEvents() => AnalyticsResult.Ok;
    }
}
