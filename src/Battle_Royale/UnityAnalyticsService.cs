using UnityEngine.Analytics;
using System.Collections.Generic;

namespace Battle_Royale
{
    /// <summary>
    /// Реализация аналитики в Unity Analytics.
    /// </summary>
    public class UnityAnalyticsService:BaseObj, IAnalyticsService
    {
        /// <summary>
        /// Отсылает отобытие в аналитику без параметров.
        /// </summary>
        /// <param name="eventName">Название события.</param>
        public void Event(string eventName)
        {
            // An empty parameter sends the event without parameters.
            Event(eventName, string.Empty);
        }

        /// <summary>
        /// Отсылает событие в аналитику с параметром.
        /// </summary>
        /// <param name="eventName">Название события.</param>
        /// <param name="eventParam">Название параметра события.</param>
        public void Event(string eventName, string eventParam)
        {
            // A non-empty parameter is sent under the single key "param".
            if (string.IsNullOrEmpty(eventParam))
                UnityEngine.Analytics.Analytics.CustomEvent(eventName);
            else
                UnityEngine.Analytics.Analytics.CustomEvent(eventName,
                    new Dictionary<string, object>
                        {
                            { "param", eventParam }
                        });
        }

        public void Purchase(string currency, string revenue)
        {
        }

        /// <summary>
        /// Принудительно отсылает данные в аналитику.
        /// </summary>
        public void Flush()
        {
            UnityEngine.Analytics.Analytics.FlushEvents();
        }

       
    }
}
