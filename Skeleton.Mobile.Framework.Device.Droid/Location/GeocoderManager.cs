/*
 * Turns a GPS position into the framework's Address through Android's Geocoder, copying country,
 * postcode, locality and street from a single match. When the street line starts with a number,
 * that number becomes StreetNumber and the rest becomes Street. The country lookup reuses the
 * address lookup, so both depend on the context, which RefreshContext can replace after
 * construction.
 */
using System;
using System.Linq;
using System.Threading.Tasks;

using Skeleton.Mobile.Framework.Device.Location;


namespace Skeleton.Mobile.Framework.Device.Droid.Location
{
    public class GeocoderManager : AbsGeocoderManager, ContextTools.IContextTool
    {
        Android.Content.Context context;
        public const int SUCCESS_RESULT = 0;
        public const int FAILURE_RESULT = 1;
        /// <summary>
        /// Only the first geocoder match is read, so one result is all that is requested.
        /// </summary>
        private const int MAX_RESULTS = 1;
        public const string PACKAGE_NAME =
            "com.google.android.gms.location.sample.locationaddress";
        public const string RECEIVER = PACKAGE_NAME + ".RECEIVER";
        public const string RESULT_DATA_KEY = PACKAGE_NAME +
            ".RESULT_DATA_KEY";
        public const string LOCATION_DATA_EXTRA = PACKAGE_NAME + ".LOCATION_DATA_EXTRA";

        public GeocoderManager(Android.Content.Context context)
        {
            this.context = context;
        }
        public void RefreshContext(Android.Content.Context context)
        {
            this.context = context;
        }

        

        public override async Task<Address> GetAddressesForPosition(Gps position)
        {
            // A new Geocoder is built from the current context on each call, so a context set
            // through RefreshContext is used by the next lookup.
            var list = await new Android.Locations.Geocoder(context).GetFromLocationAsync(position.Latitude, position.Longitude, MAX_RESULTS);

            if (list != null && list.Count > 0)
            {
                Android.Locations.Address result = list[0];

                Address address = new Address() { Country = result.CountryName, Postcode = result.PostalCode, City = result.Locality, Street = result.Thoroughfare, StreetNumber= result.SubThoroughfare };

                // Example: Thoroughfare "12 Main Street" gives StreetNumber "12" and Street "Main
                // Street". "12" alone sets only StreetNumber and leaves Street as "12". "Main
                // Street" keeps the SubThoroughfare number. Parsing normalises, so "012" becomes
                // "12".
                if (!String.IsNullOrEmpty(result.Thoroughfare))
                {
                    var parts = result.Thoroughfare.Split(' ');
                    int number;
                    if(int.TryParse(parts[0],out number))
                    {
                        address.StreetNumber = number.ToString();
                        if(parts.Length > 1)
                        {
                            string[] outparts = new string[parts.Length - 1];
                            Array.Copy(parts, 1, outparts, 0, outparts.Length);
                            address.Street = string.Join(" ", outparts);
                        }
                    }
                    
                }


                return address;
            }
            // A null list or no match yields null, not an empty Address.
            return null;
            
        }

        public override async Task<String> GetCountryForPosition(Gps position)
        {
            var result = await GetAddressesForPosition(position);
            if (result != null)
                return result.Country;
            return null;
        }
    }
}
