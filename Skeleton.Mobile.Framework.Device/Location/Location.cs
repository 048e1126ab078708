/*
 * Location contracts: the position types, the location manager the platform implements, the
 * geocoder and online navigation.
 */
using System;
using System.Threading;
using System.Threading.Tasks;

namespace Skeleton.Mobile.Framework.Device.Location
{
    /// <summary>
    /// The source a position came from, carried on each Gps in Provider.
    /// </summary>
    public enum LocationProvider { Gps, Network, LastKnown }

    /// <summary>
    /// Unknown is the only member, and as the first it is also the Result of a newly built
    /// LocationOutput.
    /// </summary>
    public enum LocationResult { Unknown }

    /// <summary>
    /// Chosen through the NavigateFromCurrentLocation overload that takes a preferred transport.
    /// </summary>
    public enum TransportType { Car, Pedestrian, Bicycle }

    /// <summary>
    /// Latitude and Longitude are degrees, as ValidateLocation keeps only values within ±90 and
    /// ±180.
    /// </summary>
    public class Gps
    {
        public double Latitude { get; set; }
        public double Longitude { get; set; }
        public LocationProvider Provider { get; set; }
    }

    public class Address
    {
        public string Country { get; set; }
        public string Postcode { get; set; }
        public string City { get; set; }
        public string Street { get; set; }
        public string StreetNumber { get; set; }
    }

    public class LocationOutput
    {
        public Gps Data { get; set; }
        public LocationResult Result { get; set; }
    }

    /// <summary>
    /// Platform subclasses supply every location call; ValidateLocation is the one shared step they
    /// can run on a reading to turn an impossible one into null.
    /// </summary>
    public abstract class AbsLocationManager : IDisposable
    {
        public abstract Task<Gps> GetCurrentLocation(CancellationToken token, int milisecondsTimeout = 0);
        public abstract Task<Gps> GetCurrentNetworkLocation(CancellationToken token, int milisecondsTimeout = 0);
        public abstract Task<Gps> GetCurrentGpsLocation(CancellationToken token, int milisecondsTimeout = 0);
        public abstract Task<Gps> GetFusedLocation(CancellationToken token, int milisecondsTimeout = 0);
        public abstract float DistanceBetweenPoints(Gps pointOne, Gps pointTwo);
        public abstract void Dispose();
        public abstract bool GpsLocationEnabled { get; }
        public abstract bool NetworkLocationEnabled { get; }
        /// <summary>
        /// Returns the position together with a LocationResult in one LocationOutput rather than a
        /// bare Gps.
        /// </summary>
        public abstract Task<LocationOutput> GetCurrentLocationOutput(CancellationToken token, int milisecondsTimeout = 0);

        /// <summary>
        /// A position outside the valid ranges, or exactly 0,0, counts as no position.
        /// </summary>
        protected Gps ValidateLocation(Gps location)
        {
            // Examples: latitude 91 or longitude -180.5 gives null, and so does 0,0; 45.5,0 is
            // kept, as only both coordinates being zero counts. A null location is tested first,
            // so its properties are never read.
            if (location == null || Math.Abs(location.Latitude) > 90 || Math.Abs(location.Longitude) > 180
                || (location.Latitude == 0 && location.Longitude == 0))
            {
                return null;
            }
            return location;
        }
    }

    public abstract class AbsGeocoderManager
    {
        public abstract Task<Address> GetAddressesForPosition(Gps position);
        public abstract Task<string> GetCountryForPosition(Gps position);
    }

    public interface IOnlineNavigationManager
    {
        Task NavigateFromCurrentLocation(Gps targetLocation, string targetTitle);
        Task NavigateFromCurrentLocation(Gps targetLocation, string targetTitle, string myLocationTitle);
        Task NavigateFromCurrentLocation(Gps targetLocation);
        Task NavigateFromCurrentLocation(Gps targetLocation, TransportType preferredTransport);
    }
}
