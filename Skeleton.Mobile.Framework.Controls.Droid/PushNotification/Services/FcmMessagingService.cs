/*
 * Turns an incoming cloud message into a typed notification, lets the subclass process it, and may
 * show it as a system notification and confirm receipt to the backend. OnMessageReceived drives
 * the whole path: it parses the payload with LoadNotificationData, calls ProcessNotification, then
 * picks an app or browser intent for ShowNotification. ShowNotification fills the intent extras,
 * builds the notification for the running API level, posts it, and briefly wakes the screen if it
 * is off. Subclasses supply the activity, the default icons, the display rule and the
 * configuration.
 */
using System;
using System.Linq;
using System.Threading.Tasks;
using Android.App;
using Android.Content;
using Android.Graphics;
using Android.Media;
using Android.OS;
using Firebase.Messaging;
using Skeleton.Mobile.Framework.Data;
using Skeleton.Mobile.Framework.Data.Configuration;
using Skeleton.Mobile.Framework.Data.Models.Notification;
using Skeleton.Mobile.Framework.Data.SF.Notification;
using Skeleton.Mobile.Framework.Device;
using Skeleton.Mobile.Framework.Device.Droid;
using Skeleton.Mobile.Framework.Error.Log;

namespace Skeleton.Mobile.Framework.Controls.Droid.PushNotification.Services
{
    [IntentFilter(new[] { "com.google.firebase.MESSAGING_EVENT" })]
    [Service]
    public abstract class FcmMessagingService<T> : FirebaseMessagingService where T : NotificationData
    {
        public const string DefaultNotificationFlagKey = "SFM_FcmMessagingService_UrlKey";

        protected abstract Type MainActivityType { get; }

        protected abstract int DefaultNotificationSmallIconResource { get; }
        protected abstract int DefaultNotificationLargeIconResource { get; }

        // Checked only after ProcessNotification has run, so a false result hides the notification
        // without skipping processing or confirmation.
        protected abstract bool CanShowNotification(T data);

        protected abstract AbsConfigurationFactory ConfigurationFactory { get; }

        protected virtual bool ConfirmNotification(T data)
        {
            return true;
        }

        // Any failure, including a missing "ID" key, a type T without a public parameterless
        // constructor or an unparsable Color, is logged and yields null, so the message is
        // dropped.
        protected virtual async Task<T> LoadNotificationData(RemoteMessage data)
        {
            try
            {
                var notification = (T)Activator.CreateInstance(typeof(T));

                // A non-integer ID such as "abc" fails TryParse and takes the logged null branch
                // instead of throwing.
                if (int.TryParse(data.Data["ID"], out var id))
                {
                    notification.Id = id;
                    notification.Title = data.Data.ContainsKey("Title") ? data.Data["Title"] : "";
                    notification.Message = data.Data.ContainsKey("Message") ? data.Data["Message"] : "";
                    notification.Url = data.Data.ContainsKey("Url") ? data.Data["Url"] : "";
                    notification.ChannelId = data.Data.ContainsKey("ChannelId") ? data.Data["ChannelId"] : "";
                    // SentTime is milliseconds since the Unix epoch; for example 0 becomes
                    // 1970-01-01 00:00 UTC and is then shown in local time.
                    notification.Date = new DateTime(1970, 1, 1, 0, 0, 0, DateTimeKind.Utc).AddMilliseconds(data.SentTime).ToLocalTime();

                    // ParseColor accepts strings such as "#FF0000" and throws on bad input, which
                    // the catch below turns into a null result.
                    if (data.Data.ContainsKey("Color")) notification.Color = Color.ParseColor(data.Data["Color"]).ToArgb();
                    if (data.Data.ContainsKey("SmallIcon")) notification.SmallIcon = data.Data["SmallIcon"];
                    if (data.Data.ContainsKey("LargeIcon")) notification.LargeIcon = data.Data["LargeIcon"];
                    if (data.Data.ContainsKey("sound")) notification.Sound = data.Data["sound"];

                    return notification;
                }
                else
                {
                    await ErrorLog.Instance.AddExceptionRecord(true, string.Empty, "ID is not integer", "Bad notification format exception");
                    return null;
                }
            }
            catch (Exception e)
            {
                await ErrorLog.Instance.AddExceptionRecord(true, "Bad notification format exception", e);
                return null;
            }
        }

        protected virtual Intent AddDataToIntent(Intent intent, T data)
        {
            // Extras reuse the incoming payload's keys, with ID as a string, so the launched
            // activity can read the notification back.
            intent.PutExtra(DefaultNotificationFlagKey, true);
            intent.PutExtra("ID", data.Id.ToString());
            intent.PutExtra("Title", data.Title);
            intent.PutExtra("Message", data.Message);
            intent.PutExtra("Url", data.Url);
            intent.PutExtra("ChannelId", data.ChannelId);
            return intent;
        }

        protected abstract Task ProcessNotification(T data);

        protected virtual string GetTag(T notification)
        {
            return notification.Id.ToString();
        }

        // Order: make sure the device singleton exists, log, parse, process, optionally show, then
        // optionally confirm. Confirmation is sent whether or not the notification was shown.
        public override async void OnMessageReceived(RemoteMessage message)
        {
            base.OnMessageReceived(message);

            // The service can run in a process where the singleton was never set, so it is created
            // here with this service as context.
            if (!Device.Device.IsDeviceInitialized)
                Device.Device.Instance = new Device.Droid.Device(this, MainActivityType.Assembly);

            await ErrorLog.Instance.AddRecord(ErrorTypes.Debug, "Push notification recieved");
            await ErrorLog.Instance.AddRecord(ErrorTypes.Debug, "From: " + message.From + ", ID = " + (message.Data.ContainsKey("ID") ? message.Data["ID"] : "none"), nameof(FcmMessagingService<T>) + ".OnMessageReceived", "Recieve new notification");

            var notification = await LoadNotificationData(message);

            if (notification != null)
            {
                await ProcessNotification(notification);

                if (CanShowNotification(notification))
                {
                    Intent intent = null;
                    // An empty Url opens the app, and any other value is handed to a browser-style
                    // view intent.
                    if (string.IsNullOrEmpty(notification.Url))
                        intent = CreateAppIntent(notification);
                    else
                        intent = CreateUrlIntent(notification);

                    ShowNotification(notification, intent);
                }
                else
                {
                    await ErrorLog.Instance.AddRecord(ErrorTypes.Debug, "Notification was not displayed, because CanShowNotification return false");
                }

                if (ConfirmNotification(notification))
                {
                    await new SkeletonDeviceTokenManager(ConfigurationFactory).ConfirmNotificationReceived(notification.Id);
                }
            }
        }

        private Intent CreateUrlIntent(T notification)
        {
            // Open url with default browser
            Intent intent = new Intent(Intent.ActionView);
            intent.SetData(Android.Net.Uri.Parse(notification.Url));
            return intent;
        }

        private Intent CreateAppIntent(T notification)
        {
            // Open application
            Intent intent = new Intent(this, MainActivityType);
            // If the activity is already on the stack, the activities above it are cleared so it
            // comes to the front.
            intent.AddFlags(ActivityFlags.ClearTop);
            return intent;
        }

        private void ShowNotification(T notification, Intent intent)
        {
            intent = AddDataToIntent(intent, notification);

            // The request code is the notification Id, so a later notification with the same Id
            // reuses this PendingIntent and UpdateCurrent replaces its extras.
            PendingIntent pendingIntent = PendingIntent.GetActivity(this, notification.Id, intent, PendingIntentFlags.UpdateCurrent);

            Notification.Builder builder;

            // Below API 26 sound, vibration and priority are set on the builder. From 26 on, only
            // the channel id is passed, and the channel's own settings apply.
            if (global::Android.OS.Build.VERSION.SdkInt < global::Android.OS.BuildVersionCodes.O)
            {
                builder = new Notification.Builder(this)
                    .SetVibrate(new long[] { 50, 0, 50, 0 })
                    .SetDefaults(NotificationDefaults.Vibrate)
                    .SetPriority((int)NotificationPriority.Default)
                    .SetSound(string.IsNullOrEmpty(notification.Sound) || notification.Sound == "default" ? RingtoneManager.GetDefaultUri(RingtoneType.Notification) : Android.Net.Uri.Parse("android.resource://" + PackageName + "/raw/" + notification.Sound));
            }
            else
            {
                // Without a channel in the payload the first one the app created is used, as
                // nothing is posted on a channel that does not exist.
                builder = new Notification.Builder(this, string.IsNullOrEmpty(notification.ChannelId)
                    ? ((NotificationManager)GetSystemService(Context.NotificationService)).NotificationChannels.FirstOrDefault()?.Id
                    : notification.ChannelId);
            }

            builder
                .SetContentTitle(notification.Title)
                .SetContentText(notification.Message)
                .SetAutoCancel(true)
                .SetContentIntent(pendingIntent);

            if (notification.Color != null)
            {
                // Accent color needs API 21, and colorizing the whole notification needs API 26.
                if (global::Android.OS.Build.VERSION.SdkInt >= global::Android.OS.BuildVersionCodes.Lollipop)
                {
                    builder.SetColor(notification.Color.Value);
                }
                if (global::Android.OS.Build.VERSION.SdkInt >= global::Android.OS.BuildVersionCodes.O)
                {
                    builder.SetColorized(true);
                }
            }

            int drawableResourceId = 0;
            // GetIdentifier returns 0 for an unknown mipmap name, so the check below falls back to
            // the default small icon.
            if (!string.IsNullOrEmpty(notification.SmallIcon))
                drawableResourceId = this.Resources.GetIdentifier(notification.SmallIcon, "mipmap", this.ApplicationContext.PackageName);

            builder.SetSmallIcon(drawableResourceId > 0 ? drawableResourceId : DefaultNotificationSmallIconResource);

            Bitmap bitmap = null;
            if (!string.IsNullOrEmpty(notification.LargeIcon))
            {
                int largeIconResourceId = this.Resources.GetIdentifier(notification.LargeIcon, "mipmap", this.ApplicationContext.PackageName);

                if (largeIconResourceId > 0)
                    bitmap = global::Android.Graphics.BitmapFactory.DecodeResource(this.Resources, largeIconResourceId);
            }
            // A bitmap is still null when no large icon was given or the name was not found, so
            // the default resource is used.
            if (bitmap == null)
                bitmap = global::Android.Graphics.BitmapFactory.DecodeResource(this.Resources, DefaultNotificationLargeIconResource);

            builder.SetLargeIcon(bitmap);

            var notificationManager = (NotificationManager)GetSystemService(Context.NotificationService);
            // The posting id comes from the clock: day 5 at 14:03:27 gives "05140327", which
            // parses to 5140327. Two posts with the same tag in the same second share an id, and
            // the later one replaces the earlier.
            var id = int.Parse(DateTime.Now.ToString("ddHHmmss"));

            notificationManager.Notify(GetTag(notification), id, builder.Build());

            var powerManager = (PowerManager)GetSystemService(Context.PowerService);

            var screenIsOff = false;
            // Older APIs only offer IsScreenOn, and from API 20 IsInteractive is used. In both
            // cases the flag is true when the screen is off.
            if (global::Android.OS.Build.VERSION.SdkInt < global::Android.OS.BuildVersionCodes.KitkatWatch)
            {
                screenIsOff = !powerManager.IsScreenOn;
            }
            else
            {
                screenIsOff = !powerManager.IsInteractive;
            }

            if (screenIsOff)
            {
                // AcquireCausesWakeup turns the screen on when the lock is taken, and
                // OnAfterRelease keeps it lit briefly after the release that follows straight
                // away.
                PowerManager.WakeLock wakeLock = powerManager.NewWakeLock((WakeLockFlags.ScreenBright | WakeLockFlags.AcquireCausesWakeup | WakeLockFlags.OnAfterRelease), "MyLock");
                wakeLock.Acquire(10000);
                wakeLock.Release();
            }
        }

    }
}
