/*
 * Android service that reacts to Firebase instance-ID refresh events by reading the current token,
 * logging it, and handing it with the subclass's AppId to the subclass's RegisterDevice; an empty
 * token or any exception is logged instead of registered.
 */
using Android.App;
using Firebase.Iid;
using Skeleton.Mobile.Framework.Error.Log;
using System;

namespace Skeleton.Mobile.Framework.Controls.Droid.PushNotification.Services
{
    [Service]
    [IntentFilter(new[] { "com.google.firebase.INSTANCE_ID_EVENT" })]
    public abstract class FcmInstanceIdService : FirebaseInstanceIdService
    {
        protected abstract string SenderId { get; }
        protected abstract string AppId{ get; }

        // Being async void, failures cannot reach the caller, so the whole body is wrapped and
        // exceptions go to the error log.
        public override async void OnTokenRefresh()
        {
            try
            {
                var refreshedToken = FirebaseInstanceId.Instance.Token;

                // A null or empty token skips registration and only writes an error record.
                if (!string.IsNullOrEmpty(refreshedToken))
                {
                    await ErrorLog.Instance.AddRecord(Error.Log.ErrorTypes.Debug, "FCM Refreshed Token received", "FcmInstanceIdService.OnTokenRefresh", "Token acquired");
                    
                    RegisterDevice(AppId, refreshedToken);
                }
                else
                    await ErrorLog.Instance.AddRecord(Error.Log.ErrorTypes.Error, "FCM token is empty", false);
            }
            catch(Exception ex)
            {
                await ErrorLog.Instance.AddExceptionRecord(true, ex);
            }
        }
        
        // Subclasses implement how the token and app id are sent for registration.
        protected abstract void RegisterDevice(string appId, string token);
    }
}
