// Stand-in for UnityEngine.Analytics.Analytics (Unity Analytics), for running the game without
// Unity. Sends nothing; CustomEvent prints one line.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Text;

namespace UnityEngine.Analytics
{
    public static class Analytics
    {
        public static AnalyticsResult CustomEvent(string customEventName, IDictionary<string, object> eventData)
        {
            StringBuilder line = new StringBuilder("Analytics ").Append(customEventName);
            if (eventData != null)
            {
                foreach (KeyValuePair<string, object> pair in eventData)
                    line.Append(' ').Append(pair.Key).Append('=').Append(Convert.ToString(pair.Value, CultureInfo.InvariantCulture));
            }
            Console.WriteLine(line.ToString());
            return AnalyticsResult.Ok;
        }
    }
}
