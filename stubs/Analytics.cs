// Stand-in for the analytics service: instead of sending, it writes each event's type and values
// to the log.
using System.Linq;
using UnityEngine;

public static class AnalyticsManager
{
    public static void SendEvent(object analyticsData)
    {
        var type = analyticsData.GetType();
        Debug.Log("analytics: " + type.Name + string.Concat(type.GetFields().Select(field => " " + field.Name + "=" + field.GetValue(analyticsData))));
    }
}
