/*
 * Android helpers for activities and other contexts.
 */
using Android.App;
using Android.Content;
using Android.OS;

namespace Skeleton.Mobile.Framework.Tools.Droid.Extensions
{
    public static class ContextExtensions
    {
        /// <summary>
        /// Creates the notification channel (default importance) that notifications name from API 26
        /// on; below 26 there are no channels and nothing is done.
        /// </summary>
        public static void CreateNotificationChannel(this Context context, string id, string name, string description)
        {
            if (Build.VERSION.SdkInt < BuildVersionCodes.O)
            {
                return;
            }
            var channel = new NotificationChannel(id, name, NotificationImportance.Default) { Description = description };
            ((NotificationManager)context.GetSystemService(Context.NotificationService)).CreateNotificationChannel(channel);
        }
    }
}
