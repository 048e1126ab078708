/*
 * Google Play services' fused location provider, which LocationManager looks up by this name: it
 * answers while Google Play services are installed, with the current location within the timeout
 * (none when it passes or the token is cancelled).
 */
using System;
using System.Threading;
using System.Threading.Tasks;
using Android.Content;
using Android.Gms.Common;
using Android.Gms.Location;
using Skeleton.Mobile.Framework.Device.Droid.Location;
using Gps = Skeleton.Mobile.Framework.Device.Location.Gps;

namespace Skeleton.Mobile.Framework.Device.Droid
{
    public class FusedLocation : IFusedLocation
    {
        public bool IsGooglePlayServicesInstalled(Context context)
        {
            return GoogleApiAvailability.Instance.IsGooglePlayServicesAvailable(context) == ConnectionResult.Success;
        }

        public async Task<Gps> GetLocation(Context context, CancellationToken token, int timeout)
        {
            using (var source = CancellationTokenSource.CreateLinkedTokenSource(token))
            {
                if (timeout > 0)
                    source.CancelAfter(timeout);
                try
                {
                    var location = await LocationServices.GetFusedLocationProviderClient(context).GetCurrentLocationAsync(LocationRequest.PriorityHighAccuracy, source.Token);
                    return location == null ? null : new Gps { Latitude = location.Latitude, Longitude = location.Longitude };
                }
                catch (OperationCanceledException)
                {
                    return null;
                }
            }
        }
    }
}
