// Stand-in for Xamarin.Android's Android.Net, Android.Media and Android.Locations: URIs, a settable network state, the notification sound URI, and location/geocoder answers set by the caller or test.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using Android.Content;
using Android.OS;

namespace Android.Net
{
    public sealed class Uri : Java.Lang.Object
    {
        private readonly string text;

        private Uri(string text)
        {
            this.text = text;
        }

        public static Uri Parse(string uriString) => new Uri(uriString);

        public override string ToString() => text;
    }

    public enum ConnectivityType
    {
        Mobile = 0,
        Wifi = 1,
        MobileMms = 2,
        MobileSupl = 3,
        MobileDun = 4,
        MobileHipri = 5,
    }

    public sealed class NetworkInfo : Java.Lang.Object
    {
        public NetworkInfo(ConnectivityType type, bool isConnected)
        {
            Type = type;
            IsConnected = isConnected;
        }

        public ConnectivityType Type { get; }

        public bool IsConnected { get; }
    }

    public sealed class ConnectivityManager : Java.Lang.Object
    {
        public const string ConnectivityAction = "android.net.conn.CONNECTIVITY_CHANGE";

        /// <summary>
        /// Starts as a connected Wi-Fi network and is shared by all instances in this stub; on a
        /// device the answer follows the real network and is null when none is up.
        /// </summary>
        private static NetworkInfo active = new NetworkInfo(ConnectivityType.Wifi, true);

        public NetworkInfo ActiveNetworkInfo => active;

        // Changes the device's network (null = none) and broadcasts CONNECTIVITY_ACTION, as the system does.
        public static void SetActiveNetworkInfo(NetworkInfo info)
        {
            active = info;
            Android.App.Application.Context.SendBroadcast(new Intent(ConnectivityAction));
        }
    }
}

namespace Android.Media
{
    public enum RingtoneType
    {
        Notification = 2,
    }

    public static class RingtoneManager
    {
        /// <summary>
        /// Any type other than Notification gives the ringtone URI in this stub; Android gives the
        /// alarm sound URI for Alarm and null for a type it does not know.
        /// </summary>
        public static Android.Net.Uri GetDefaultUri(RingtoneType type) =>
            Android.Net.Uri.Parse("content://settings/system/" + (type == RingtoneType.Notification ? "notification_sound" : "ringtone"));
    }
}

namespace Android.Locations
{
    public enum Availability
    {
        OutOfService = 0,
        TemporarilyUnavailable = 1,
        Available = 2,
    }

    public class Location : Java.Lang.Object
    {
        public Location(string provider)
        {
            Provider = provider;
        }

        public string Provider { get; }

        public double Latitude { get; set; }

        public double Longitude { get; set; }

        // Metres on the WGS84 ellipsoid (Vincenty's inverse formula), as Android computes it.
        public float DistanceTo(Location dest)
        {
            const double a = 6378137.0, b = 6356752.3142, f = (a - b) / a;
            double l = ToRad(dest.Longitude - Longitude);
            double u1 = Math.Atan((1 - f) * Math.Tan(ToRad(Latitude)));
            double u2 = Math.Atan((1 - f) * Math.Tan(ToRad(dest.Latitude)));
            double sinU1 = Math.Sin(u1), cosU1 = Math.Cos(u1), sinU2 = Math.Sin(u2), cosU2 = Math.Cos(u2);
            double lambda = l, sigma = 0, sinSigma = 0, cosSigma = 1, cos2Alpha = 0, cos2SigmaM = 0;
            for (int i = 0; i < 20; i++)
            {
                double lambdaOld = lambda;
                double sinLambda = Math.Sin(lambda), cosLambda = Math.Cos(lambda);
                double t1 = cosU2 * sinLambda, t2 = cosU1 * sinU2 - sinU1 * cosU2 * cosLambda;
                sinSigma = Math.Sqrt(t1 * t1 + t2 * t2);
                if (sinSigma == 0)
                    return 0;
                cosSigma = sinU1 * sinU2 + cosU1 * cosU2 * cosLambda;
                sigma = Math.Atan2(sinSigma, cosSigma);
                double sinAlpha = cosU1 * cosU2 * sinLambda / sinSigma;
                cos2Alpha = 1 - sinAlpha * sinAlpha;
                cos2SigmaM = cos2Alpha == 0 ? 0 : cosSigma - 2 * sinU1 * sinU2 / cos2Alpha;
                double c = f / 16 * cos2Alpha * (4 + f * (4 - 3 * cos2Alpha));
                lambda = l + (1 - c) * f * sinAlpha * (sigma + c * sinSigma * (cos2SigmaM + c * cosSigma * (-1 + 2 * cos2SigmaM * cos2SigmaM)));
                if (Math.Abs(lambda - lambdaOld) < 1e-12)
                    break;
            }
            double uSq = cos2Alpha * (a * a - b * b) / (b * b);
            double bigA = 1 + uSq / 16384 * (4096 + uSq * (-768 + uSq * (320 - 175 * uSq)));
            double bigB = uSq / 1024 * (256 + uSq * (-128 + uSq * (74 - 47 * uSq)));
            double deltaSigma = bigB * sinSigma * (cos2SigmaM + bigB / 4 * (cosSigma * (-1 + 2 * cos2SigmaM * cos2SigmaM)
                - bigB / 6 * cos2SigmaM * (-3 + 4 * sinSigma * sinSigma) * (-3 + 4 * cos2SigmaM * cos2SigmaM)));
            return (float)(b * bigA * (sigma - deltaSigma));
        }

        private static double ToRad(double degrees) => degrees * Math.PI / 180;
    }

    public interface ILocationListener
    {
        void OnLocationChanged(Location location);

        void OnProviderDisabled(string provider);

        void OnProviderEnabled(string provider);

        void OnStatusChanged(string provider, Availability status, Bundle extras);
    }

    // Providers and fixes are set by the caller/test: SetProviderEnabled, SetLastKnownLocation and
    // SetCurrentLocation (a current fix answers pending and later single-update requests).
    public sealed class LocationManager : Java.Lang.Object
    {
        public const string GpsProvider = "gps";
        public const string NetworkProvider = "network";

        internal static readonly LocationManager Instance = new LocationManager();
        private static readonly object sync = new object();
        private static readonly Dictionary<string, bool> enabled = new Dictionary<string, bool>();
        private static readonly Dictionary<string, Location> lastKnown = new Dictionary<string, Location>();
        private static readonly Dictionary<string, Location> currentFix = new Dictionary<string, Location>();
        private static readonly List<KeyValuePair<string, ILocationListener>> pending = new List<KeyValuePair<string, ILocationListener>>();

        public static void SetProviderEnabled(string provider, bool isEnabled)
        {
            lock (sync)
                enabled[provider] = isEnabled;
        }

        public static void SetLastKnownLocation(string provider, Location location)
        {
            lock (sync)
                lastKnown[provider] = location;
        }

        // The provider's current fix (null = no fix); waiting listeners of that provider get it at once.
        public static void SetCurrentLocation(string provider, Location location)
        {
            List<ILocationListener> waiting;
            lock (sync)
            {
                currentFix[provider] = location;
                if (location == null)
                    return;
                waiting = pending.Where(p => p.Key == provider).Select(p => p.Value).ToList();
                pending.RemoveAll(p => p.Key == provider);
            }
            foreach (var listener in waiting)
                Deliver(provider, listener, location);
        }

        /// <summary>
        /// A provider never passed to SetProviderEnabled counts as enabled in this stub; on a
        /// device the answer follows the location settings.
        /// </summary>
        public bool IsProviderEnabled(string provider)
        {
            lock (sync)
                return !enabled.TryGetValue(provider, out var on) || on;
        }

        public Location GetLastKnownLocation(string provider)
        {
            lock (sync)
                return lastKnown.TryGetValue(provider, out var location) ? location : null;
        }

        public void RequestSingleUpdate(string provider, ILocationListener listener, Looper looper)
        {
            Location fix;
            lock (sync)
            {
                if (!currentFix.TryGetValue(provider, out fix) || fix == null)
                {
                    pending.Add(new KeyValuePair<string, ILocationListener>(provider, listener));
                    return;
                }
            }
            Deliver(provider, listener, fix);
        }

        public void RemoveUpdates(ILocationListener listener)
        {
            lock (sync)
                pending.RemoveAll(p => p.Value == listener);
        }

        private static void Deliver(string provider, ILocationListener listener, Location fix)
        {
            var location = new Location(provider) { Latitude = fix.Latitude, Longitude = fix.Longitude };
            lock (sync)
                lastKnown[provider] = location;
            // The looper argument is ignored: the listener runs on a thread-pool thread, while
            // Android calls it on the given looper's thread.
            ThreadPool.QueueUserWorkItem(_ => listener.OnLocationChanged(location));
        }
    }

    public class Address : Java.Lang.Object
    {
        /// <summary>
        /// The locale is dropped in this stub; Android's Address keeps it and returns it from its
        /// Locale property.
        /// </summary>
        public Address(Java.Util.Locale locale)
        {
        }

        public string CountryName { get; set; }

        public string Locality { get; set; }

        public string PostalCode { get; set; }

        public string SubThoroughfare { get; set; }

        public string Thoroughfare { get; set; }
    }

    public sealed class Geocoder : Java.Lang.Object
    {
        public Geocoder(Context context)
        {
        }

        // The geocoding service: (latitude, longitude) -> addresses; while it is null the service is
        // unavailable and lookups throw IOException, as on a device without one.
        public static Func<double, double, IList<Address>> Service { get; set; }

        /// <summary>
        /// Latitude, longitude and maxResults are not range-checked here; Android's Geocoder throws
        /// IllegalArgumentException for a latitude outside -90 to 90 or a longitude outside -180 to
        /// 180.
        /// </summary>
        public Task<IList<Address>> GetFromLocationAsync(double latitude, double longitude, int maxResults)
        {
            var service = Service;
            return Task.Run<IList<Address>>(() =>
            {
                if (service == null)
                    throw new Java.IO.IOException("Service not Available");
                return (service(latitude, longitude) ?? new List<Address>()).Take(maxResults).ToList();
            });
        }
    }
}
