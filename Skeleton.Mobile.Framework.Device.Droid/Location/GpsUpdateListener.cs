/*
 * Passes every location Android delivers to the subscribers of LocationChanged, which suits
 * continuous tracking rather than a single reading. Provider and status callbacks are ignored.
 */
using System;
using Android.Locations;
using Android.Runtime;

namespace Skeleton.Mobile.Framework.Device.Droid.Location
{
    class GpsUpdateListener : Android.App.Activity, ILocationListener
    {
        public event EventHandler<Android.Locations.Location> LocationChanged;
        private void CallLocationChanged(Android.Locations.Location e)
        {
            // With no subscribers the location is dropped.
            LocationChanged?.Invoke(this, e);
        }

        public GpsUpdateListener()
            : base()
        {
        }
        public void OnLocationChanged(global::Android.Locations.Location location)
        {
            CallLocationChanged(location);           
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
