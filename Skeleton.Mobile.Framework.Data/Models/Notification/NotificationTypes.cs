/*
 * Notification kinds with fixed numeric values; Unknown is zero, which is the enum's default
 * value.
 */
namespace Skeleton.Mobile.Framework.Data.Models.Notification
{
    public enum NotificationTypes {
        Unknown = 0,
        Standard = 1,
        Silent = 2
    }
}
