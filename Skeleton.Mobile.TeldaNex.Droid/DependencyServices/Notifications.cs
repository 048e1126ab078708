/*
 * Android side of the notification service: permission is always reported as granted, and
 * registering triggers a token refresh only when notifications are enabled.
 */
using Xamarin.Forms;
using Android.Content;
using Android.OS;
using Firebase.Iid;
using System.Threading.Tasks;
using Skeleton.Mobile.TeldaNex.DependencyServices;
using Xamarin.Forms.Internals;
using Skeleton.Mobile.TeldaNex.Droid.Services;
using Skeleton.Mobile.TeldaNex.Backend.Configuration;
[assembly: Dependency(typeof(Skeleton.Mobile.TeldaNex.Droid.DependencyServices.Notifications))]

namespace Skeleton.Mobile.TeldaNex.Droid.DependencyServices
{
    public class Notifications : INotifications
    {
        public Task<bool> RequestPermission()
        {
            // Nothing to do for android

            return Task.FromResult(true);
        }

        public async Task RegisterToPushNotificationNews()
        {
            if (BackendConfigurationFactory.IsNotificationsEnabled)
            {
                // The service object is created directly instead of through Android. The method
                // has no await, so its task completes synchronously.
                var instanceIdService = new TeldaNexFcmInstanceIdService();
                instanceIdService.OnTokenRefresh();
            }
        }
    }
}
