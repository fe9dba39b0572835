namespace Alvario.Modules.Notifications
{
    /// <summary>
    /// A local notification with its own request code, so a later one with the same code replaces
    /// it instead of adding a second.
    /// </summary>
    public class UniqueNotification : AlvarioNotification
    {
        public uint RequestCode { get; set; }
    }
}
