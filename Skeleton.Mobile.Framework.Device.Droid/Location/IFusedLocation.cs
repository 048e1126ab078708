/*
 * Declares the Android location contract. One member checks whether Google Play Services is
 * installed, and the other asynchronously returns a Gps value, taking a cancellation token and a
 * timeout.
 */
using Android.Content;

namespace Skeleton.Mobile.Framework.Device.Droid.Location
{
    using System.Threading.Tasks;
    using Android.Locations;
    using System.Threading;

    using Android.OS;
    using Android.Content;

    using Gps = Skeleton.Mobile.Framework.Device.Location.Gps;

    public interface IFusedLocation
    {

        bool IsGooglePlayServicesInstalled (Android.Content.Context context);

        Task<Gps> GetLocation (Context context, CancellationToken token, int timeout);

    }
}
