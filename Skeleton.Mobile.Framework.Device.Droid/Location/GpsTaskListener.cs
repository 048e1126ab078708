/*
 * Completes a waiting TaskCompletionSource with the first location Android reports, so a
 * callback-style location listener can be awaited as a single Gps value. The source has to be
 * handed in through SetSource before updates arrive. After one result the source is cleared, and
 * any later callback only adds a log record.
 */
using Android.Locations;
using Android.Runtime;
using Skeleton.Mobile.Framework.Device.Location;
using Skeleton.Mobile.Framework.Error.Log;

namespace Skeleton.Mobile.Framework.Device.Droid.Location
{
    class GpsTaskListener : Android.App.Activity, ILocationListener
    {
        System.Threading.Tasks.TaskCompletionSource<Gps> source;
        public GpsTaskListener()
            : base()
        {
        }

        public void SetSource(System.Threading.Tasks.TaskCompletionSource<Gps> source)
        {
            this.source = source;
        }

        public void OnLocationChanged(global::Android.Locations.Location location)
        {
            // Guards against completing the same source twice, which SetResult would reject with
            // an exception.
            if (source != null && source.Task != null && !source.Task.IsCompleted && !source.Task.IsFaulted)
            {
                source.SetResult(new Gps() { Latitude = location.Latitude, Longitude = location.Longitude });
                source = null;
            }
            else
            {
                ErrorLog.Instance.StartAddRecord(Error.Log.ErrorTypes.Message, "GpsTaskListener - OnLocationChanged() se pravděpodobně zavolal více než jednou", false);
            }
        }

        public void OnProviderDisabled(string provider)
        {
        }

        public void OnProviderEnabled(string provider)
        {
        }

        public void OnStatusChanged(string provider, Availability status, Android.OS.Bundle extras)
        {
        }


    }
}
