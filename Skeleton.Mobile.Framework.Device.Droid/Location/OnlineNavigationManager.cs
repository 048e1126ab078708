/*
 * Hands navigation to an external maps app by starting a view Intent with a geo: URI built from
 * the target coordinates, optionally adding a label or a travel mode. No route is computed here.
 * Because none of the methods await anything, each one completes as soon as the Activity start is
 * requested. The held Context starts the Activity and can be replaced through RefreshContext.
 */
using Android.Content;
using Android.Net;
using Skeleton.Mobile.Framework.Device.Droid.ContextTools;
using Skeleton.Mobile.Framework.Device.Location;
using System.Globalization;
using System.Threading.Tasks;

namespace Skeleton.Mobile.Framework.Device.Droid.Location
{
    public class OnlineNavigationManager : IOnlineNavigationManager, IContextTool
    {
        private Context context;

        public OnlineNavigationManager(Context context)
        {
            this.context = context;
        }

        public void RefreshContext(Context context)
        {
            this.context = context;
        }

        /// <summary>
        /// Car gets "d", pedestrian "w" and bicycle "b". Any other value falls back to the car
        /// letter.
        /// </summary>
        private string ConvertTransportType(TransportType preferredTransport)
        {
            switch (preferredTransport)
            {
                case TransportType.Car:
                    return "d";
                case TransportType.Pedestrian:
                    return "w";
                case TransportType.Bicycle:
                    return "b";
                default:
                    return "d";
            }            
        }

        public async Task NavigateFromCurrentLocation(Gps targetLocation, string targetTitle)
        {
            Intent intent = new Intent(Intent.ActionView);

            // A NumberFormatInfo with "." as the decimal separator keeps a coordinate such as
            // 50.08 from being written as 50,08 under a comma locale.
            NumberFormatInfo nfi = new NumberFormatInfo();
            nfi.NumberDecimalSeparator = ".";

            // For 50.08, 14.42 and the title "Old Town", the URI is
            // geo:0,0?q=50.08,14.42(Old%20Town), since EscapeDataString encodes the space.
            string geoUri = "geo:0,0?q=" + targetLocation.Latitude.ToString(nfi) + "," + targetLocation.Longitude.ToString(nfi) + "(" + System.Uri.EscapeDataString(targetTitle) + ")";
            intent.SetData(Uri.Parse(geoUri));
            // StartActivity throws ActivityNotFoundException when no installed app handles geo:
            // URIs.
            context.StartActivity(intent);
        }


        public async Task NavigateFromCurrentLocation(Gps targetLocation, string targetTitle, string myLocationTitle)
        {
            // myLocationTitle is ignored, and the two-argument form does all the work.
            NavigateFromCurrentLocation(targetLocation, targetTitle);
        }

        public async Task NavigateFromCurrentLocation(Gps targetLocation)
        {
            Intent intent = new Intent(Intent.ActionView);

            NumberFormatInfo nfi = new NumberFormatInfo();
            nfi.NumberDecimalSeparator = ".";

            string geoUri = "geo:0,0?q=" + targetLocation.Latitude.ToString(nfi) + "," + targetLocation.Longitude.ToString(nfi);
            intent.SetData(Uri.Parse(geoUri));
            context.StartActivity(intent);            
        }

        public async Task NavigateFromCurrentLocation(Gps targetLocation, TransportType preferredTransport)
        {
            // odkazuje se na maps app, aktuálně se z aplíkace nedostanu na gps polohu

            Intent intent = new Intent(Intent.ActionView);

            NumberFormatInfo nfi = new NumberFormatInfo();
            nfi.NumberDecimalSeparator = ".";

            // The mode follows the coordinates, e.g. geo:0,0?q=50.08,14.42&mode=w for a
            // pedestrian.
            string geoUri = "geo:0,0?q=" + targetLocation.Latitude.ToString(nfi) + "," + targetLocation.Longitude.ToString(nfi) + "&mode=" + ConvertTransportType(preferredTransport);
            intent.SetData(Uri.Parse(geoUri));
            context.StartActivity(intent);            
        }
    }
}
