using System;
using System.Collections.Generic;
using UnityEngine;

namespace Alvario.Modules.Notifications
{
    /// <summary>
    /// Keeps the scheduled local notifications in a list until they are cancelled. There is no
    /// device notification centre behind it, so nothing is ever shown and nothing fails.
    /// </summary>
    public class NotificationModule : MonoBehaviour, INotificationModule
    {
        public event EventHandler<NotificationModuleEventArgs> ErrorHandler;

        private readonly List<AlvarioNotification> _scheduledNotifications = new List<AlvarioNotification>();

        /// <summary>
        /// A unique notification replaces the scheduled one with the same request code.
        /// </summary>
        public void ScheduleLocalNotification(AlvarioNotification notification)
        {
            UniqueNotification unique = notification as UniqueNotification;
            if (unique != null)
            {
                _scheduledNotifications.RemoveAll(n => n is UniqueNotification && ((UniqueNotification)n).RequestCode == unique.RequestCode);
            }

            _scheduledNotifications.Add(notification);
        }

        public void CancelLocalNotification(AlvarioNotification notification)
        {
            _scheduledNotifications.Remove(notification);
        }

        public void CancelAllLocalNotifications()
        {
            _scheduledNotifications.Clear();
        }

        /// <summary>
        /// Would remove delivered notifications from the device; none are ever delivered here.
        /// </summary>
        public void ClearAllNotifications()
        {
        }

        public void OnRegister()
        {
        }

        public void OnGameInitialized()
        {
        }

        public void Dispose()
        {
            CancelAllLocalNotifications();
        }
    }
}
