// Stand-in for the Google Play services bindings (Android.Gms.Common, Android.Gms.Location): they count as installed
// unless the device folder holds gms/missing; the fused provider answers with the first fix of the stand-in's GPS or
// network provider.
using System.IO;
using System.Threading;
using System.Threading.Tasks;
using Android.App;
using Android.Content;
using Android.Locations;
using Android.OS;

namespace Android.Gms.Common
{
    public sealed class ConnectionResult : Java.Lang.Object
    {
        public const int Success = 0;
        public const int ServiceMissing = 1;
    }

    public sealed class GoogleApiAvailability : Java.Lang.Object
    {
        public static GoogleApiAvailability Instance { get; } = new GoogleApiAvailability();

        public int IsGooglePlayServicesAvailable(Context context)
        {
            // Only two results come back here, Success or ServiceMissing depending on whether
            // gms/missing exists; the real call can also report other codes, such as an update
            // being required or the service being disabled.
            return File.Exists(Path.Combine(Application.DevicePath("gms"), "missing")) ? ConnectionResult.ServiceMissing : ConnectionResult.Success;
        }
    }
}

namespace Android.Gms.Location
{
    public static class LocationServices
    {
        public static FusedLocationProviderClient GetFusedLocationProviderClient(Context context)
        {
            return new FusedLocationProviderClient();
        }
    }

    public sealed class LocationRequest : Java.Lang.Object
    {
        public const int PriorityHighAccuracy = 100;
    }

    public sealed class FusedLocationProviderClient : Java.Lang.Object
    {
        // The first fix of an enabled provider, as provider "fused"; cancelled with the token.
        public Task<Android.Locations.Location> GetCurrentLocationAsync(int priority, CancellationToken token)
        {
            // The priority argument is ignored; the first fix from either the GPS or the network
            // provider is used, whatever accuracy was asked for.
            var fix = new TaskCompletionSource<Android.Locations.Location>(TaskCreationOptions.RunContinuationsAsynchronously);
            var listener = new FirstFix(fix);
            var manager = LocationManager.Instance;
            foreach (var provider in new[] { LocationManager.GpsProvider, LocationManager.NetworkProvider })
            {
                if (manager.IsProviderEnabled(provider))
                    manager.RequestSingleUpdate(provider, listener, null);
            }
            token.Register(() => fix.TrySetCanceled(token));
            fix.Task.ContinueWith(_ => manager.RemoveUpdates(listener));
            return fix.Task;
        }

        private sealed class FirstFix : Java.Lang.Object, ILocationListener
        {
            private readonly TaskCompletionSource<Android.Locations.Location> fix;

            public FirstFix(TaskCompletionSource<Android.Locations.Location> fix)
            {
                this.fix = fix;
            }

            public void OnLocationChanged(Android.Locations.Location location)
            {
                fix.TrySetResult(new Android.Locations.Location("fused") { Latitude = location.Latitude, Longitude = location.Longitude });
            }

            public void OnProviderDisabled(string provider)
            {
            }

            public void OnProviderEnabled(string provider)
            {
            }

            public void OnStatusChanged(string provider, Availability status, Bundle extras)
            {
            }
        }
    }
}
