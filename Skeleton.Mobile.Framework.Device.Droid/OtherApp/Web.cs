using System;
using Android.Content;
using Android.Net;

namespace Skeleton.Mobile.Framework.Device.Droid.OtherApp
{
    public static class Web
    {
        /// <summary>
        /// Otevře zadanou stránku v prohlížeči
        /// </summary>
        /// <param name="url">Adresa WWW stránky, která se má otevřít (včetně protokolu)</param>
        public static void ShowPage(Context context, string url)
        {
            Intent intent = new Intent(Intent.ActionView);
            intent.SetData(Android.Net.Uri.Parse(url));
            context.StartActivity(intent);
        }

    }
}
