/*
 * Defines the notification module contract: scheduling, cancelling or clearing local
 * notifications, with failures raised through the ErrorHandler event.
 */
using System;
using Alvario.Modules.Core;

namespace Alvario.Modules.Notifications
{
    public interface INotificationModule : IModule
    {
        event EventHandler<NotificationModuleEventArgs> ErrorHandler;
        void ScheduleLocalNotification(AlvarioNotification notification);
        void CancelLocalNotification(AlvarioNotification notification);
        void CancelAllLocalNotifications();
        void ClearAllNotifications();
    }
}
