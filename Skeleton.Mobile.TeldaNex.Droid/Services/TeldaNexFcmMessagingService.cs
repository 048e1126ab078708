/*
 * Turns incoming FCM messages into app notification data and hands them to App.NotificationCenter,
 * which decides whether they are shown and processes them. LoadNotificationData reads MessageType
 * and ObjectId from the message payload, and AddDataToIntent writes them onto the intent it is
 * given as string extras.
 */
using Firebase.Messaging;
using Android.App;
using Android.Content;
using Skeleton.Mobile.Framework.Controls.Droid.PushNotification.Services;
using System.Threading.Tasks;
using System;
using Skeleton.Mobile.Framework.Error.Log;
using Skeleton.Mobile.Framework.Data.Configuration;
using Skeleton.Mobile.TeldaNex.Tools.Notifications;
using Skeleton.Mobile.TeldaNex.Backend.Configuration;
using Skeleton.Mobile.TeldaNex.Backend.Models;

namespace Skeleton.Mobile.TeldaNex.Droid.Services
{
    [Service]
    [IntentFilter(new[] { "com.google.firebase.MESSAGING_EVENT" })]
    public class TeldaNexFcmMessagingService : FcmMessagingService<TeldaNexNotificationData>
    {
        protected override System.Type MainActivityType
        {
            get { return typeof(MainActivity); }
        }

        protected override int DefaultNotificationSmallIconResource
        {
            get { return Resource.Mipmap.notification_icon; }
        }

        protected override int DefaultNotificationLargeIconResource
        {
            get { return Resource.Mipmap.icon; }
        }

        // A new factory object is created on every read of this property.
        protected override AbsConfigurationFactory ConfigurationFactory
        {
            get { return new TeldaNexConfigurationFactory(); }
        }

        protected override bool CanShowNotification(TeldaNexNotificationData data)
        {
            return App.NotificationCenter.CanShowNotification(data);
        }

        // The method contains no await, so it runs synchronously and returns a task that is
        // already complete.
        protected async override Task ProcessNotification(TeldaNexNotificationData data)
        {
            App.NotificationCenter.ProcessNotification(data);
        }

        protected override Intent AddDataToIntent(Intent intent, TeldaNexNotificationData data)
        {
            var iNewIntent = base.AddDataToIntent(intent, data);

            iNewIntent.PutExtra("MessageType", data.MessageType.ToString());

            // ObjectId is written only when an entity id exists, so 42 becomes the extra "42", and
            // with no id the extra is left out.
            if (data.EntityId.HasValue)
                iNewIntent.PutExtra("ObjectId", data.EntityId.Value.ToString());

            return iNewIntent;
        }

        protected async override Task<TeldaNexNotificationData> LoadNotificationData(RemoteMessage data)
        {
            var iNotificationData = await base.LoadNotificationData(data);
            if (iNotificationData == null)
                return null;
            int entityId;

            // A message without a known MessageType is logged and dropped, like one without an ID.
            try
            {
                iNotificationData.MessageType = NotificationFactory.ParseMessageType(data.Data["MessageType"]);
            }
            catch (Exception e)
            {
                await ErrorLog.Instance.AddExceptionRecord(true, "Bad notification format exception", e);
                return null;
            }

            // ObjectId is optional: "42" gives EntityId 42, while a missing key or a value such as
            // "abc" gives null.
            if (data.Data.ContainsKey("ObjectId") && int.TryParse(data.Data["ObjectId"], out entityId))
                iNotificationData.EntityId = entityId;
            else
                iNotificationData.EntityId = null;

            return iNotificationData;
        }


    }
}
