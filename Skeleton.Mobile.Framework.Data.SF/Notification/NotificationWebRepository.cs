/*
 * SOAP client of the push-notification service (WCF, BasicHttpBinding, SOAP 1.1). The endpoint
 * comes from NotificationServiceConfiguration; each operation returns the service's bool. A
 * cancelled token aborts the call.
 */
using System;
using System.Runtime.CompilerServices;
using System.ServiceModel;
using System.Threading;
using System.Threading.Tasks;
using Skeleton.Mobile.Framework.Data.WebRepositories.WebService;

namespace Skeleton.Mobile.Framework.Data.SF.Notification
{
    /// <summary>
    /// WCF builds the SOAP action and message namespaces from this contract namespace, so it has to
    /// match the service's; the "Async" suffix is dropped from operation names on the wire.
    /// </summary>
    [ServiceContract(Namespace = "http://www.vendor.example/mobile-framework")]
    internal interface IApplicationWebservice
    {
        [OperationContract]
        Task<bool> SubscribeDeviceAsync(string appId, int platformId, string userId, string token, string oldToken);

        [OperationContract]
        Task<bool> UnsubscribeDeviceAsync(string userId, string token, string appId);

        [OperationContract]
        Task<bool> ConfirmNotificationReceivedAsync(int notificationId);
    }

    internal class ApplicationWebserviceClient : ClientBase<IApplicationWebservice>
    {
        /// <summary>
        /// The repository replaces this address with the configured one.
        /// </summary>
        public ApplicationWebserviceClient() : base(new BasicHttpBinding(), new EndpointAddress("http://localhost/"))
        {
        }

        /// <summary>
        /// Channel is the ClientBase proxy for the contract; exposing it lets the repository call
        /// the operations through service.Service.
        /// </summary>
        public IApplicationWebservice Service => Channel;
    }

    internal class NotificationWebRepository : AbsWebServiceRepository<ApplicationWebserviceClient, ResultValidations, IApplicationWebservice>
    {
        public NotificationWebRepository(WebServiceConfiguration configuration) : base(configuration)
        {
        }

        /// <summary>
        /// oldToken is passed through as given, including null, when there is no earlier token to
        /// replace.
        /// </summary>
        public Task<bool> SubscribeDevice(string appId, int platformId, string userId, string token, string oldToken, CancellationToken cancellationToken)
        {
            return Call($"appId={appId}, platformId={platformId}, userId={userId}, token={token}, oldToken={oldToken}",
                () => service.Service.SubscribeDeviceAsync(appId, platformId, userId, token, oldToken), cancellationToken);
        }

        public Task<bool> UnsubscribeDevice(string userId, string token, string appId, CancellationToken cancellationToken)
        {
            return Call($"userId={userId}, token={token}, appId={appId}",
                () => service.Service.UnsubscribeDeviceAsync(userId, token, appId), cancellationToken);
        }

        /// <summary>
        /// This operation takes no token from the caller, so it uses CancellationToken.None and
        /// cannot be aborted by cancellation.
        /// </summary>
        public Task<bool> ConfirmNotificationReceived(int notificationId)
        {
            return Call($"notificationId={notificationId}",
                () => service.Service.ConfirmNotificationReceivedAsync(notificationId), CancellationToken.None);
        }

        /// <summary>
        /// CallerMemberName fills functionName with the public method's name, e.g.
        /// "SubscribeDevice", so CallWSSafety gets that name and not "Call".
        /// </summary>
        private async Task<bool> Call(string input, Func<Task<bool>> operation, CancellationToken cancellationToken, [CallerMemberName] string functionName = "")
        {
            // A token that is already cancelled throws OperationCanceledException here, before the
            // service is contacted.
            cancellationToken.ThrowIfCancellationRequested();
            // Cancelling during the call aborts the client instead of waiting for the service's
            // answer; the registration is disposed when the using block ends, so a later cancel no
            // longer aborts it.
            using (cancellationToken.Register(service.Abort))
            {
                return await CallWSSafety(input, operation, result => result.ToString(), functionName);
            }
        }

        protected override Task CloseService()
        {
            SoapClient.Close(service);
            return Task.CompletedTask;
        }
    }

    internal static class SoapClient
    {
        /// <summary>
        /// Closes the client, or aborts it when it cannot be closed (faulted, or the close fails).
        /// </summary>
        public static void Close(ICommunicationObject client)
        {
            try
            {
                // In WCF, closing a faulted communication object throws, so a faulted client is
                // aborted straight away.
                if (client.State == CommunicationState.Faulted)
                {
                    client.Abort();
                }
                else
                {
                    client.Close();
                }
            }
            catch (Exception)
            {
                // Close can throw, for example on a timeout or a communication error; the client
                // is then aborted and the exception is not rethrown.
                client.Abort();
            }
        }
    }
}
