namespace Skeleton.Mobile.Framework.Device.Notifications
{
    /// <summary>
    /// Removes the app's notifications from the notification area.
    /// </summary>
    public abstract class AbsNotificationsManager
    {
        public abstract void RemoveAllNotifications();
        public abstract void RemoveNotification(string type, int? entityId);
    }
}
