using System;

namespace Alvario.Modules.Notifications
{
    /// <summary>
    /// Event data of INotificationModule.ErrorHandler.
    /// </summary>
    public class NotificationModuleEventArgs : EventArgs
    {
    }
}
