/*
 * Platform contract for asking the user for notification permission and for subscribing to news
 * push notifications.
 */
using System.Threading.Tasks;

namespace Skeleton.Mobile.TeldaNex.DependencyServices
{
    public interface INotifications
    {
        /// <summary>
        /// Vyžádá práva pro notifikace
        /// </summary>
        Task<bool> RequestPermission();

        /// <summary>
        /// Registrace pro push notifikace o aktualitách
        /// </summary>
        Task RegisterToPushNotificationNews();
    }
}
