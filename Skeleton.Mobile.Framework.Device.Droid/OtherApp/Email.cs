using System;
using Android.Content;


namespace Skeleton.Mobile.Framework.Device.Droid.OtherApp
{
    public static class Email
    {
        /// <summary>
        /// Otevře nativní email aplikaci s vyplněným adresátem (nejedná se o hromadne posílání na všechny mailovací adresy)
        /// </summary>
        /// <param name="email">mailova adresa</param>
        public static void OpenEmail(Android.Content.Context context, string email, int errorMessageId = 0)
        {
            Intent intent = new Intent(Intent.ActionSend);
            intent.SetType("message/rfc822");
            intent.PutExtra(Intent.ExtraEmail, new string[] { email });
            try
            {
                context.StartActivity(intent);
            }
            catch(Android.Content.ActivityNotFoundException )
            {
                if (errorMessageId == 0)
                    errorMessageId = Resource.String.DeviceNotSupportedAction;
                Android.Widget.Toast.MakeText(context, errorMessageId, Android.Widget.ToastLength.Long).Show();
            }
        }
    }
}
