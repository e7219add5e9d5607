// Stand-in for Unity Analytics: each custom event prints one line instead of being sent.
using System.Collections.Generic;
using System.Globalization;
using System.Linq;

namespace UnityEngine.Analytics
{
    /// <summary>
    /// Returns nothing, while Unity's CustomEvent returns an AnalyticsResult. Values print in the
    /// invariant culture.
    /// </summary>
    public static class Analytics
    {
        public static void CustomEvent(string customEventName)
        {
            Engine.Print("analytics: " + customEventName);
        }

        public static void CustomEvent(string customEventName, IDictionary<string, object> eventData)
        {
            string data = eventData == null
                ? "{}"
                : "{" + string.Join(", ", eventData.Select(kv => kv.Key + "=" + Format(kv.Value))) + "}";
            Engine.Print("analytics: " + customEventName + " " + data);
        }

        private static string Format(object value)
        {
            return value == null ? "null" : System.Convert.ToString(value, CultureInfo.InvariantCulture);
        }
    }
}
