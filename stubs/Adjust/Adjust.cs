// Stand-in for the Adjust SDK (com.adjust.sdk): events are logged and kept in Adjust.TrackedEvents.
using System.Collections.Generic;
using UnityEngine;

namespace com.adjust.sdk
{
    public class AdjustEvent
    {
        public AdjustEvent(string eventToken)
        {
            this.eventToken = eventToken;
        }

        public string eventToken { get; private set; }
        public double? revenue { get; private set; }
        public string currency { get; private set; }

        public void setRevenue(double amount, string currency)
        {
            revenue = amount;
            this.currency = currency;
        }
    }

    public static class Adjust
    {
        public static readonly List<AdjustEvent> TrackedEvents = new List<AdjustEvent>();

        public static void trackEvent(AdjustEvent adjustEvent)
        {
            TrackedEvents.Add(adjustEvent);
            Debug.Log("Adjust: event " + adjustEvent.eventToken
                + (adjustEvent.revenue.HasValue ? " revenue " + adjustEvent.revenue + " " + adjustEvent.currency : ""));
        }
    }
}
