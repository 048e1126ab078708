/*
 * Opens the phone's dialer or messaging app for a number through implicit intents. When no app can
 * handle the intent, a long toast is shown instead. An errorMessageId of 0 selects the framework's
 * DeviceNotSupportedAction string.
 */
using System;
using Android.Content;
using Android.Net;

namespace Skeleton.Mobile.Framework.Device.Droid.OtherApp
{
    public static class PhoneNumber
    {
        public static void MakeCall(Android.Content.Context context, string number, int errorMessageId = 0)
        {
            Android.Net.Uri uri = Android.Net.Uri.Parse("tel:" + number);
            // ActionDial only fills the number into the dialer and the user still places the call,
            // so no call permission is needed.
            Intent intent = new Intent(Intent.ActionDial, uri);
            try
            {
                context.StartActivity(intent);
            }
            catch(Android.Content.ActivityNotFoundException)
            {
                if (errorMessageId == 0)
                    errorMessageId = Resource.String.DeviceNotSupportedAction;
                Android.Widget.Toast.MakeText(context, errorMessageId, Android.Widget.ToastLength.Long).Show();
            }
        }

        public static void SendSms(Android.Content.Context context, string number, int errorMessageId = 0)
        {
            Intent intent = new Intent(Intent.ActionView);
            // The number travels in the "address" extra together with the SMS MIME type, not in a
            // data URI.
            intent.SetType("vnd.android-dir/mms-sms");
            intent.PutExtra("address", number);
            try
            {
                context.StartActivity(intent);
            }
            catch (Android.Content.ActivityNotFoundException)
            {
                if (errorMessageId == 0)
                    errorMessageId = Resource.String.DeviceNotSupportedAction;
                Android.Widget.Toast.MakeText(context, errorMessageId, Android.Widget.ToastLength.Long).Show();
            }
        }
    }
}
