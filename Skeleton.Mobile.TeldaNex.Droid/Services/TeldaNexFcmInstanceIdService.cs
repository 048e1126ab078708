/*
 * Supplies the app id and the device-registration step for a Firebase token-refresh service. Each
 * new FCM token is first logged as an Info record and then passed to the user manager to refresh
 * this device's registration.
 */
using System;
using Android.App;
using Android.Content;
using Android.Runtime;
using Android.Views;
using Android.Widget;
using Android.OS;
using Firebase.Iid;
using Firebase.Messaging;
using Skeleton.Mobile.Framework.Controls.Droid.PushNotification.Services;
using System.Threading;
using Skeleton.Mobile.Framework.Error.Log;
using Skeleton.Mobile.TeldaNex.Backend.Managers;

namespace Skeleton.Mobile.TeldaNex.Droid.Services
{
    [Service(Exported = false)]
    [IntentFilter(new[] { "com.google.firebase.INSTANCE_ID_EVENT" })]
    class TeldaNexFcmInstanceIdService : FcmInstanceIdService
    {
        protected override string SenderId
        {
            get { return ""; }
        }

        protected override string AppId
        {
            get { return "TeldaNex"; }
        }

        // This method is async void, so its caller cannot await it. The token is logged first, and
        // if logging throws, the registration refresh is never reached. CancellationToken.None
        // means the refresh cannot be cancelled.
        protected override async void RegisterDevice(string appId, string token)
        {
            await ErrorLog.Instance.AddRecord(Framework.Error.Log.ErrorTypes.Info, "FCM Registration Token: " + token, "PushRegistrationService.OnHandleIntent", "Registration Completed");

            await UserManager.Instance.RefreshDeviceRegistration(token, CancellationToken.None);
        }
    }
}
