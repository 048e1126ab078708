/*
 * Gets the device position on Android. When Google Play services are present it asks a fused
 * provider tool; otherwise it asks the platform LocationManager's GPS and network providers for
 * one update each. Each platform request turns the listener callback into a task through a
 * TaskCompletionSource, which the cancellation token or an optional timeout can end. When neither
 * provider answers, the last known fix is used, GPS before network. The held Context supplies the
 * system service and can be swapped through RefreshContext.
 */
using Android.Content;
using Android.OS;
using Skeleton.Mobile.Framework.Device.Droid.ContextTools;
using Skeleton.Mobile.Framework.Device.Location;
using Skeleton.Mobile.Framework.Error.Log;
using Skeleton.Mobile.Framework.Tools.Async;
using System.Threading;
using System.Threading.Tasks;

namespace Skeleton.Mobile.Framework.Device.Droid.Location
{
    public class LocationManager : AbsLocationManager, IContextTool
    {
        private Context context;

        public LocationManager(Context context)
        {
            this.context = context;
        }

        public void RefreshContext(Context context)
        {
            this.context = context;
        }

        public override async Task<Gps> GetCurrentLocation(CancellationToken token, int milisecondsTimeout = 0)
        {                   
            // The fused provider is looked up through Device.FindTool by interface and a name
            // string on every call. The cast and the call below assume the lookup found it.
            IFusedLocation fusedLocation = (IFusedLocation)Device.FindTool(typeof(IFusedLocation), "Skeleton.Mobile.Framework.Device.Droid.FusedLocation");            
				
            Gps location;
            // Pokud mám nainstalován Google play, použiju pro lokalizaci Google API
            if (fusedLocation.IsGooglePlayServicesInstalled(context))
            {
                // Only this branch logs whether the fused result was null. The Location Services
                // path logs inside its own helpers.
                location = await fusedLocation.GetLocation(context, token, milisecondsTimeout);
                string resultMsg = location == null ? "Gps output is null" : "Gps output is not null";
                await ErrorLog.Instance.AddRecord(ErrorTypes.Info, resultMsg, "Google API fused provider finished");
            }
            else // Jinak použiju natvánní Location Services
            {
                location = await GetLocationFromLocationServices(token, milisecondsTimeout);                    
            }
            // ValidateLocation here also covers a last known fix, which the helpers return without
            // validating it.
            return ValidateLocation(location);
        }

        public override async Task<Gps> GetCurrentNetworkLocation(CancellationToken token, int milisecondsTimeout = 0)
        {
            Gps point = null;
            // The looper is chosen on the calling thread, so the update callback runs on that
            // thread's looper or on the main one.
            Looper looper = GetLooper();
            var locationManager = GetLocationManager();
            if (locationManager != null)
            {
                // Jen doplní typ providera

                point = await GetCurrentLocationFromProvider(locationManager, Android.Locations.LocationManager.NetworkProvider, looper, token, milisecondsTimeout);

                if (point != null)
                {
                    // Provider is set here because the shared helper does not record which
                    // provider answered.
                    point.Provider = LocationProvider.Network;
                }                    
            }
            return point;
        }

        public override async Task<Gps> GetCurrentGpsLocation(CancellationToken token, int milisecondsTimeout = 0)
        {
            Gps point = null;
            Looper looper = GetLooper();
            var locationManager = GetLocationManager();
            if (locationManager != null)
            {
                // Jen doplní typ providera
                point = await GetCurrentLocationFromProvider(locationManager, Android.Locations.LocationManager.GpsProvider, looper, token, milisecondsTimeout);
                if (point != null)
                {
                    point.Provider = LocationProvider.Gps;
                }            
            }
            return point;
        }

        public override async Task<Gps> GetFusedLocation(CancellationToken token, int milisecondsTimeout = 0)
        {
            // There is no fallback here. Without Play services, the result is ValidateLocation of
            // null.
            Gps location = null;
            IFusedLocation fusedLocation = (IFusedLocation)Device.FindTool(typeof(IFusedLocation), "Skeleton.Mobile.Framework.Device.Droid.FusedLocation");

            // Pokud mám nainstalován Google play, použiju pro lokalizaci Google API
            if (fusedLocation.IsGooglePlayServicesInstalled(context))
            {
                location = await fusedLocation.GetLocation(context, token, milisecondsTimeout);
                string resultMsg = location == null ? "Gps output is null" : "Gps output is not null";
                await ErrorLog.Instance.AddRecord(ErrorTypes.Info, resultMsg, "Google API fused provider finished");
            }
            return ValidateLocation(location);
        }      

        /// <summary>
        /// Builds two platform Location objects holding only latitude and longitude, and returns
        /// Android's distance between them in metres.
        /// </summary>
        public override float DistanceBetweenPoints(Gps pointOne, Gps pointTwo)
        {
            Android.Locations.Location one = CreatePoint(pointOne);
            Android.Locations.Location two = CreatePoint(pointTwo);
            return one.DistanceTo(two);
        }

        /// <summary>
        /// Nothing is released here, because the Context is only held and not created by this
        /// class.
        /// </summary>
        public override void Dispose()
        {
        }

        // PRIVATE
        #region

        private async Task<Gps> GetLocationFromLocationServices(CancellationToken token, int milisecondsTimeout = 0)
        {
            Gps point = null;
            Looper looper = GetLooper();
            var locationManager = GetLocationManager();

            if (locationManager != null)
            {
                // Vytvoření tasků
                Task<Gps> fromGpsProvider = GetCurrentLocationFromProvider(locationManager, Android.Locations.LocationManager.GpsProvider, looper, token, milisecondsTimeout);
                // Both requests start at once and share the token and timeout. The total wait is
                // therefore the slower of the two, not their sum.
                Task<Gps> fromNetworkProvider = GetCurrentLocationFromProvider(locationManager, Android.Locations.LocationManager.NetworkProvider, looper, token, milisecondsTimeout);

                // Počkám na dokončení obou tasků
                await Task.WhenAny(Task.WhenAll(fromGpsProvider, fromNetworkProvider)); // a cancelled one is not thrown here, see IsCanceled below

                // Přiřazení výstupu, první je iniciován GPS poskytovatel
                if (!fromGpsProvider.IsCanceled && fromGpsProvider.Result != null)
                {
                    // Both tasks have finished by this point, so Result does not block. GPS wins
                    // when both answered, and network is used only when GPS was cancelled or gave
                    // null.
                    point = fromGpsProvider.Result;
                    point.Provider = LocationProvider.Gps;
                    await ErrorLog.Instance.AddRecord(ErrorTypes.Info, "GPS provider finished");
                }
                else if (!fromNetworkProvider.IsCanceled && fromNetworkProvider.Result != null)
                {
                    point = fromNetworkProvider.Result;
                    point.Provider = LocationProvider.Network;
                    await ErrorLog.Instance.AddRecord(ErrorTypes.Info, "Network provider finished");
                }                        
                else
                {
                    // This also runs after cancellation, but the token check below then discards
                    // its result.
                    point = GetLastKnownLocation(locationManager);
                }
            }
            // A cancelled request returns null even when a provider had already answered.
            if (token.IsCancellationRequested)
            {
                return null;
            }
            return point;
        }

        private Android.Locations.Location CreatePoint(Gps inputPoint)
        {
            // The name "local" only labels this point for DistanceTo; no real provider is queried.
            return new Android.Locations.Location("local")
            {
                Latitude = inputPoint.Latitude,
                Longitude = inputPoint.Longitude
            };
        }

        /// <summary>
        /// Only latitude and longitude are copied into the result, marked LastKnown, so callers
        /// cannot tell how old the fix is.
        /// </summary>
        private Gps GetLastKnownLocation(Android.Locations.LocationManager locationManager)
        {
            // Zjišrtění poslední známé located
            Android.Locations.Location location = locationManager.GetLastKnownLocation(Android.Locations.LocationManager.GpsProvider);
            if (location == null)
            {
                location = locationManager.GetLastKnownLocation(Android.Locations.LocationManager.NetworkProvider);
                // StartAddRecord is called without await here, unlike AddRecord elsewhere, so this
                // method stays synchronous.
                ErrorLog.Instance.StartAddRecord(ErrorTypes.Info, "Network last known location");
            }
            else
            {
                ErrorLog.Instance.StartAddRecord(ErrorTypes.Info, "GPS last known location");
            }
            if (location != null)
            {
                return new Gps()
                {
                    Latitude = location.Latitude,
                    Longitude = location.Longitude,
                    Provider = LocationProvider.LastKnown
                };
            }
            return null;
        }

        /// <summary>
        /// Asks one provider for a single update. A disabled provider gives null at once without
        /// registering a listener. With a timeout above zero the wait is bounded, and on expiry the
        /// listener is removed and null results. With zero the wait ends only on a fix or on
        /// cancellation, and a cancelled task throws TaskCanceledException from the await, which
        /// the caller sees as IsCanceled.
        /// </summary>
        private async Task<Gps> GetCurrentLocationFromProvider(Android.Locations.LocationManager locationManager, string provider, Looper looper, CancellationToken token, int milisecondsTimeout = 0)
        {
            Gps point = null;

            if (IsProviderEnabled(provider))
            {
                TaskCompletionSource<Gps> tcs = new TaskCompletionSource<Gps>();
                // Cancelling the token cancels the task. TrySetCanceled has no effect if a result
                // was already set.
                token.Register(() => tcs.TrySetCanceled());
                var gpsListener = new GpsTaskListener();

                gpsListener.SetSource(tcs);

                // The listener's callback is delivered on the given looper's thread.
                locationManager.RequestSingleUpdate(provider, gpsListener, looper);
           

                if (milisecondsTimeout > 0)
                {
                    // Even when okResult is true, a cancelled or faulted end is skipped so that
                    // Result is read only after a success.
                    bool okResult = await tcs.Task.AwaitWithTimeout(milisecondsTimeout);

                    if (okResult)
                    {
                        if (!tcs.Task.IsCanceled && !tcs.Task.IsFaulted)
                        {
                            point = tcs.Task.Result;             
                        }
                    }
                    else
                    {
                        // On timeout the task is cancelled and the listener removed, so a late fix
                        // neither completes the task nor keeps the provider active.
                        tcs.TrySetCanceled();

                        locationManager.RemoveUpdates(gpsListener);

                        ErrorLog.Instance.StartAddRecord(ErrorTypes.Info, $"Location provider - {provider} - timeouted after {milisecondsTimeout} ms.");
                    }
                }
                else
                {
                    point = await tcs.Task;                   
                }
            }
            else
            {
                ErrorLog.Instance.StartAddRecord(ErrorTypes.Info, "Location provider - " + provider + " - is not enabled on the device.");
            }
            return ValidateLocation(point);
        }

        private bool IsProviderEnabled(string provider)
        {
            Android.Locations.LocationManager lm = GetLocationManager();

            bool result = false;

            if (lm != null)
            {
                result = lm.IsProviderEnabled(provider);
            }
            return result;
        }

        private Android.Locations.LocationManager GetLocationManager()
        {
            // GetSystemService can return null. Callers treat that as no location support and
            // answer null or false.
            Android.Locations.LocationManager locationManager = (Android.Locations.LocationManager)context.GetSystemService(Context.LocationService);

            if (locationManager == null)
            {
                ErrorLog.Instance.StartAddRecord(ErrorTypes.Warning, "LocationService jsou null - zařízení pravděpodobně nemá polohové služby");
            }
            return locationManager;
        }

        private Looper GetLooper()
        {
            // MyLooper gives the calling thread's looper, so a caller on the UI thread receives
            // its callbacks there.
            Looper looper = Looper.MyLooper();
            if (looper == null)
            {
                // A thread without a looper never loops one, so its callbacks go to the main thread.
                looper = Looper.MainLooper;
            }
            return looper;

        }
        #endregion

        // PUBLIC
        public override bool GpsLocationEnabled => IsProviderEnabled(Android.Locations.LocationManager.GpsProvider);

        /// <summary>
        /// Both enabled properties return false when the system location service is missing.
        /// </summary>
        public override bool NetworkLocationEnabled => IsProviderEnabled(Android.Locations.LocationManager.NetworkProvider);

        #region obsolete

        /// <summary>
        /// The true argument makes every call to this member a compile error.
        /// </summary>
        [System.Obsolete("Use PermissionManager for information about permissions instead this method.", true)]
        public override async Task<LocationOutput> GetCurrentLocationOutput(CancellationToken token, int milisecondsTimeout = 0)
        {
            Gps point = await GetCurrentLocation(token, milisecondsTimeout);

            // A found point fills only Data, while a null point gives Result Unknown and no Data.
            if (point != null)
            {
                return new LocationOutput()
                {
                    Data = point
                };
            }
            else
            {
                return new LocationOutput()
                {
                    Result = LocationResult.Unknown
                };
            }
        }

        #endregion
    }            
}
