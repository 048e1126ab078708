/*
 * Registers the device's push token with the notification service, removes it, and confirms that
 * a notification arrived. Each call opens the SOAP client on the configured notification endpoint
 * and closes it afterwards. The result is the service's answer; errors go through HandleException
 * and give false.
 */
using System;
using System.Threading;
using System.Threading.Tasks;
using Skeleton.Mobile.Framework.Data.Configuration;
using Skeleton.Mobile.Framework.Data.Manager;

namespace Skeleton.Mobile.Framework.Data.SF.Notification
{
    public class SkeletonDeviceTokenManager : AbsManager
    {
        private readonly AbsConfigurationFactory configurationFactory;

        public SkeletonDeviceTokenManager(AbsConfigurationFactory configurationFactory)
        {
            this.configurationFactory = configurationFactory;
        }

        /// <summary>
        /// oldToken (when not null) is the token this one replaces.
        /// </summary>
        public Task<bool> SubscribeDevice(string appId, int platformId, string userId, string token, CancellationToken cancellationToken, string oldToken = null)
        {
            return Call(repository => repository.SubscribeDevice(appId, platformId, userId, token, oldToken, cancellationToken));
        }

        public Task<bool> UnsubscribeDevice(string userId, string token, string appId, CancellationToken cancellationToken)
        {
            return Call(repository => repository.UnsubscribeDevice(userId, token, appId, cancellationToken));
        }

        public Task<bool> ConfirmNotificationReceived(int notificationId)
        {
            return Call(repository => repository.ConfirmNotificationReceived(notificationId));
        }

        private async Task<bool> Call(Func<NotificationWebRepository, Task<bool>> operation)
        {
            try
            {
                using (var repository = new NotificationWebRepository(configurationFactory.NotificationServiceConfiguration))
                {
                    return await operation(repository);
                }
            }
            catch (Exception ex)
            {
                await HandleException(ex);
                return false;
            }
        }
    }
}
