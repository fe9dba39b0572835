using System;

namespace Alvario.Modules.Notifications
{
    /// <summary>
    /// A local notification: its text, the button text, when it fires (UTC) and the app badge
    /// number it sets.
    /// </summary>
    public class AlvarioNotification
    {
        public string ActionButtonText { get; set; }
        public string NotificationText { get; set; }
        public DateTime FireDateTime { get; set; }
        public int badgeNumber;
    }
}
