// Stands in for install tracking: it records the setup, the player and the measured sessions and
// events, and sends nothing anywhere.
using System.Collections.Generic;

namespace TuneSDK
{
    /// <summary>
    /// Install and event tracking. Keeps what it is told; nothing leaves the device.
    /// </summary>
    public static class Tune
    {
        private static string advertiserId;
        private static string conversionKey;
        private static string userId;
        private static int sessions;
        private static readonly List<TuneEvent> events = new List<TuneEvent>();

        public static void Init(string advertiserId, string conversionKey)
        {
            Tune.advertiserId = advertiserId;
            Tune.conversionKey = conversionKey;
        }

        public static void SetUserId(string userId)
        {
            Tune.userId = userId;
        }

        /// <summary>Counts an app session.</summary>
        public static void MeasureSession()
        {
            sessions++;
        }

        /// <summary>Records an event.</summary>
        public static void MeasureEvent(TuneEvent tuneEvent)
        {
            events.Add(tuneEvent);
        }
    }
}
