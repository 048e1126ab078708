/*
 * Exercises the Android device services: network type, UDP, notifications, permissions, location,
 * geocoding, navigation, intents for other apps, wake-up alarms and the activity-tracking
 * application. Most tests take a service from the shared TestDevice. They drive it by setting
 * static state on the Android types, such as the active network, SDK level, permission answers,
 * provider locations, the geocoder service and process importance. Then they check the value
 * returned or the intent started. That state is static and shared, so tests that change the SDK
 * level, permissions, locations, geocoder, culture or importance put it back in finally blocks.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Text;
using System.Threading;
using System.Threading.Tasks;
using Android.App;
using Android.Content;
using Android.Content.PM;
using Android.Locations;
using Android.Net;
using Android.OS;
using Skeleton.Mobile.Framework.Device.Droid.Applications;
using Skeleton.Mobile.Framework.Device.Droid.Background;
using Skeleton.Mobile.Framework.Device.Droid.Network;
using Skeleton.Mobile.Framework.Device.Droid.OtherApp;
using Skeleton.Mobile.Framework.Device.Droid.Permissions;
using Skeleton.Mobile.Framework.Device.Network;
using TeldaNex.Tests.Support;
using Xunit;
using CoreDevice = Skeleton.Mobile.Framework.Device.Device;
using Gps = Skeleton.Mobile.Framework.Device.Location.Gps;
using LocationProvider = Skeleton.Mobile.Framework.Device.Location.LocationProvider;
using LocationManager = Android.Locations.LocationManager;

namespace TeldaNex.Tests.Droid
{
    /// <summary>
    /// F14: the Android device services over the platform stand-in.
    /// </summary>
    public class DeviceServicesTests
    {
        /// <summary>
        /// The application context is used both to build services and to look up system services
        /// such as the notification manager.
        /// </summary>
        private static Context Context => Application.Context;

        public DeviceServicesTests()
        {
            // The value is discarded because the property is read only for what its getter does to
            // the shared device. Tests that replace the current device read it again the same way
            // in their finally blocks.
            _ = TestDevice.Shared;
        }

        /// <summary>
        /// Started intents are recorded in order, and this reads the newest one. Each check must
        /// therefore come right after the call that started that intent.
        /// </summary>
        private static Intent LastIntent => Application.StartedIntents.Last();

        /// <summary>
        /// Each network change is expected to raise ConnectionTypeChanged once: connected mobile
        /// hipri gives Cellular, disconnected Wifi gives NoInternet, no network gives NoInternet,
        /// and connected Wifi gives Wifi. NoInternet appears twice, so the event is expected even
        /// when the type does not change.
        /// </summary>
        [Fact]
        public void NetworkTypeIsFollowed()
        {
            var network = TestDevice.Shared.NetworkManager;
            var seen = new List<ConnectionType>();
            EventHandler<ConnectionType> handler = (s, type) => seen.Add(type);
            network.ConnectionTypeChanged += handler;
            try
            {
                ConnectivityManager.SetActiveNetworkInfo(new NetworkInfo(ConnectivityType.MobileHipri, true));
                Assert.Equal(ConnectionType.Cellular, network.GetCurrentConnectionType());
                ConnectivityManager.SetActiveNetworkInfo(new NetworkInfo(ConnectivityType.Wifi, false));
                ConnectivityManager.SetActiveNetworkInfo(null);
                ConnectivityManager.SetActiveNetworkInfo(new NetworkInfo(ConnectivityType.Wifi, true));
                Assert.Equal(new[] { ConnectionType.Cellular, ConnectionType.NoInternet, ConnectionType.NoInternet, ConnectionType.Wifi }, seen);
            }
            finally
            {
                // The network manager is shared, so a handler left attached would keep adding to
                // this list during later tests.
                network.ConnectionTypeChanged -= handler;
            }
        }

        [Fact]
        public async Task UdpDatagramArrivesOnLoopback()
        {
            // Port 0 lets the system choose a free port. The receiver's actual port is read back
            // from its socket's LocalEndPoint for the send.
            using var receiver = new UdpClientManager(0);
            using var sender = new UdpClientManager(0, Encoding.UTF8);
            var received = new TaskCompletionSource<UdpMessageEventArgs>();
            // TrySetResult ignores any later datagram, so only the first one is checked.
            receiver.MessageReceived += (s, e) => received.TrySetResult(e);
            // The state object given to StartReceive comes back on each message as State.
            receiver.StartReceive("state");
            var data = Encoding.UTF8.GetBytes("ahoj");
            // Send is expected to return the byte count, which is 4 for "ahoj" in UTF-8.
            Assert.Equal(4, sender.Send(data, data.Length, "127.0.0.1", ((System.Net.IPEndPoint)receiver.UdpClient.Client.LocalEndPoint).Port));

            // WaitAsync turns a lost datagram into a TimeoutException after five seconds instead
            // of a test that never ends.
            var message = await received.Task.WaitAsync(TimeSpan.FromSeconds(5));
            Assert.Equal("ahoj", message.Message);
            Assert.Equal("state", message.State);
            Assert.Equal("127.0.0.1", message.IpAddress);
        }

        [Fact]
        public void NotificationsAreRemovedByTypeAndEntity()
        {
            var notifications = TestDevice.Shared.NotificationsManager;
            var system = (NotificationManager)Context.GetSystemService(Context.NotificationService);
            // Only tags containing "|F14" are kept, sorted, so notifications left by other tests
            // do not change the result.
            string[] Active() => system.GetActiveNotifications().Select(n => n.Tag).Where(t => t.Contains("|F14")).OrderBy(t => t).ToArray();
            // Level N is at or above API 23, so active notifications can be read and removal picks
            // them one by one.
            Build.VERSION.SdkInt = BuildVersionCodes.N;
            try
            {
                // GetTagString builds "id|type|entity"; for example (2, "F14news", 6) gives
                // "2|F14news|6", as in the expected arrays below.
                foreach (var tag in new[] { notifications.GetTagString(1, "F14news", 5), notifications.GetTagString(2, "F14news", 6), notifications.GetTagString(3, "F14event", 5) })
                {
                    system.Notify(tag, 1, new Notification.Builder(Context).SetContentTitle(tag).Build());
                }
                // Removal needs both parts to match. Only 1|F14news|5 goes; 3|F14event|5 shares
                // only the entity and 2|F14news|6 shares only the type.
                notifications.RemoveNotification("F14news", 5);
                Assert.Equal(new[] { "2|F14news|6", "3|F14event|5" }, Active());
                // A null entity removes every notification of that type.
                notifications.RemoveNotification("F14event", null);
                Assert.Equal(new[] { "2|F14news|6" }, Active());

                // Before API 23 the active notifications cannot be read, so all go.
                Build.VERSION.SdkInt = BuildVersionCodes.Lollipop;
                // Here the type and entity match no tag, yet everything is cleared.
                notifications.RemoveNotification("other", 1);
                Assert.Empty(Active());
            }
            finally
            {
                // P is the SDK level the other tests expect.
                Build.VERSION.SdkInt = BuildVersionCodes.P;
            }
        }

        private class ForwardingActivity : Activity
        {
            /// <summary>
            /// Results of a permission request reach PermissionsManager through its static
            /// OnRequestPermissionsResult. This activity passes the platform callback on to it, so
            /// requests started on it can complete.
            /// </summary>
            public override void OnRequestPermissionsResult(int requestCode, string[] permissions, Permission[] grantResults)
            {
                PermissionsManager.OnRequestPermissionsResult(requestCode, permissions, grantResults);
            }
        }

        [Fact]
        public async Task PermissionsAreAskedForAndRemembered()
        {
            var permissions = new PermissionsManager(new ForwardingActivity());
            var asked = new List<string>();
            // The answer hook records each permission asked for and refuses only the camera.
            Application.PermissionAnswer = permission => { asked.Add(permission); return permission != Android.Manifest.Permission.Camera; };
            try
            {
                // A Get only checks the current state. It asks nothing, so the list stays empty
                // and location, not yet granted, reads false.
                Assert.False(await permissions.GetLocationInUsePermission());
                Assert.True(await permissions.RequestLocationInUsePermission());
                Assert.True(await permissions.RequestWriteExternalStoragePermission());
                Assert.False(await permissions.RequestCameraOnlyPermission());
                Assert.False(await permissions.RequestCameraPermission());
                Assert.False(await permissions.GetCameraPermission());
                // Location asks coarse then fine, and storage asks once. The camera is asked on
                // both requests, because the refusal leaves it ungranted. GetCameraPermission adds
                // nothing.
                Assert.Equal(new[] { Android.Manifest.Permission.AccessCoarseLocation, Android.Manifest.Permission.AccessFineLocation, Android.Manifest.Permission.WriteExternalStorage, Android.Manifest.Permission.Camera, Android.Manifest.Permission.Camera }, asked);

                // Only approximate location granted is no location permission.
                Application.GrantedPermissions.Remove(Android.Manifest.Permission.AccessFineLocation);
                Application.PermissionAnswer = permission => permission != Android.Manifest.Permission.AccessFineLocation;
                // Fine location was revoked and is refused again, so only coarse is granted and
                // the request must answer false.
                Assert.False(await permissions.RequestLocationInUsePermission(false));

                // Before Android 6 every permission is granted at installation.
                Build.VERSION.SdkInt = BuildVersionCodes.Lollipop;
                Assert.True(await permissions.RequestCameraOnlyPermission());
                // At API P the camera was refused above, yet at Lollipop it reads granted.
                Assert.True(await permissions.GetCameraPermission());
            }
            finally
            {
                Build.VERSION.SdkInt = BuildVersionCodes.P;
                // These restore what the other tests rely on: every request answered yes and
                // nothing already granted.
                Application.PermissionAnswer = permission => true;
                Application.GrantedPermissions.Clear();
            }
        }

        [Fact]
        public async Task LocationFromProvidersFusedAndLastKnown()
        {
            var location = TestDevice.Shared.LocationManager;
            var prague = new Location(LocationManager.GpsProvider) { Latitude = 50.087, Longitude = 14.421 };
            // The gms/missing file in the device folder decides which path answers. While it is
            // absent the fused provider is used; once written, the native providers are used.
            var playServicesMissing = System.IO.Path.Combine(Application.DeviceDirectory, "gms", "missing");
            try
            {
                // With Google Play services installed the fused provider answers; a position of 0,0 counts as none.
                LocationManager.SetCurrentLocation(LocationManager.NetworkProvider, new Location(LocationManager.NetworkProvider) { Latitude = 48.2, Longitude = 16.37 });
                // The fused answer here is the network provider's current location, latitude 48.2.
                Assert.Equal(48.2, (await location.GetCurrentLocation(CancellationToken.None)).Latitude);
                LocationManager.SetCurrentLocation(LocationManager.NetworkProvider, new Location(LocationManager.NetworkProvider));
                // A Location built with no coordinates lies at 0,0 and so gives null.
                Assert.Null(await location.GetFusedLocation(CancellationToken.None));
                LocationManager.SetCurrentLocation(LocationManager.NetworkProvider, null);
                // With no location at all, the wait ends with null after the 100 given as second
                // argument.
                Assert.Null(await location.GetFusedLocation(CancellationToken.None, 100));

                // Without them the native providers answer.
                System.IO.Directory.CreateDirectory(System.IO.Path.GetDirectoryName(playServicesMissing));
                System.IO.File.WriteAllText(playServicesMissing, "");
                LocationManager.SetCurrentLocation(LocationManager.GpsProvider, prague);
                LocationManager.SetCurrentLocation(LocationManager.NetworkProvider, new Location(LocationManager.NetworkProvider) { Latitude = 49.195, Longitude = 16.608 });
                var gps = await location.GetCurrentLocation(CancellationToken.None);
                // With a fix from both providers, GetCurrentLocation here answers from GPS:
                // latitude 50.087 rather than the network's 49.195.
                Assert.Equal((50.087, LocationProvider.Gps), (gps.Latitude, gps.Provider));
                var network = await location.GetCurrentNetworkLocation(CancellationToken.None);
                Assert.Equal((49.195, LocationProvider.Network), (network.Latitude, network.Provider));
                Assert.Equal(50.087, (await location.GetCurrentGpsLocation(CancellationToken.None, 1000)).Latitude);
                // Between the two points there are 0.892° of latitude, about 99 km, and 2.187° of
                // longitude, about 158 km at this latitude. That is about 186 km, so the distance
                // comes in metres.
                Assert.InRange(location.DistanceBetweenPoints(gps, new Gps { Latitude = 49.195, Longitude = 16.608 }), 180000, 190000);

                // Without a current fix: the last known position after a timeout, nothing after a cancel.
                LocationManager.SetCurrentLocation(LocationManager.GpsProvider, null);
                LocationManager.SetCurrentLocation(LocationManager.NetworkProvider, null);
                LocationManager.SetProviderEnabled(LocationManager.NetworkProvider, false);
                // Disabling the provider on the location manager is read back through
                // NetworkLocationEnabled.
                Assert.False(location.NetworkLocationEnabled);
                LocationManager.SetLastKnownLocation(LocationManager.GpsProvider, prague);
                var last = await location.GetCurrentLocation(CancellationToken.None, 100);
                // With no current fix, the GPS last-known position comes back after the 100
                // timeout, tagged LastKnown.
                Assert.Equal((50.087, LocationProvider.LastKnown), (last.Latitude, last.Provider));
                // A token cancelled after 100 ms gives null, even though a last-known position
                // exists.
                Assert.Null(await location.GetCurrentLocation(new CancellationTokenSource(100).Token));
            }
            finally
            {
                // Removing the marker file brings the fused path back for later tests. The
                // provider and last-known positions are reset as well.
                System.IO.File.Delete(playServicesMissing);
                LocationManager.SetProviderEnabled(LocationManager.NetworkProvider, true);
                LocationManager.SetLastKnownLocation(LocationManager.GpsProvider, null);
                LocationManager.SetLastKnownLocation(LocationManager.NetworkProvider, null);
            }
        }

        [Fact]
        public async Task GeocoderSplitsTheStreetNumber()
        {
            var geocoder = TestDevice.Shared.GeocoderManager;
            // A latitude above 50 gives a thoroughfare that starts with a number. Otherwise the
            // street has no number and SubThoroughfare holds "7".
            Geocoder.Service = (latitude, longitude) => new List<Address>
            {
                new Address(Java.Util.Locale.Default) { CountryName = "Česko", PostalCode = "110 00", Locality = "Praha", Thoroughfare = latitude > 50 ? "12 Národní třída" : "Náměstí", SubThoroughfare = "7" }
            };
            try
            {
                var address = await geocoder.GetAddressesForPosition(new Gps { Latitude = 50.08, Longitude = 14.42 });
                // "12 Národní třída" is split into street "Národní třída" and number "12". The
                // leading number is used instead of SubThoroughfare "7".
                Assert.Equal(("Česko", "110 00", "Praha", "Národní třída", "12"), (address.Country, address.Postcode, address.City, address.Street, address.StreetNumber));
                address = await geocoder.GetAddressesForPosition(new Gps { Latitude = 49.1, Longitude = 16.6 });
                // With no leading number, the street stays whole and the number comes from
                // SubThoroughfare.
                Assert.Equal(("Náměstí", "7"), (address.Street, address.StreetNumber));
                Assert.Equal("Česko", await geocoder.GetCountryForPosition(new Gps { Latitude = 49.1, Longitude = 16.6 }));
                Geocoder.Service = (latitude, longitude) => new List<Address>();
                // An empty address list gives a null country.
                Assert.Null(await geocoder.GetCountryForPosition(new Gps { Latitude = 1, Longitude = 1 }));
            }
            finally
            {
                Geocoder.Service = null;
            }
        }

        [Fact]
        public async Task NavigationOpensAGeoUri()
        {
            var saved = CultureInfo.CurrentCulture;
            // cs-CZ writes decimals with a comma, yet the expected URI has 50.5, so the
            // coordinates are formatted without the current culture.
            CultureInfo.CurrentCulture = new CultureInfo("cs-CZ");
            try
            {
                await TestDevice.Shared.OnlineNavigationManager.NavigateFromCurrentLocation(new Gps { Latitude = 50.5, Longitude = 14.25 }, "Cíl");
                // The label follows the coordinates in parentheses and is percent-encoded as
                // UTF-8, so í (bytes C3 AD) becomes %C3%AD.
                Assert.Equal((Intent.ActionView, "geo:0,0?q=50.5,14.25(C%C3%ADl)"), (LastIntent.Action, LastIntent.Data.ToString()));
                await TestDevice.Shared.OnlineNavigationManager.NavigateFromCurrentLocation(new Gps { Latitude = 50.5, Longitude = 14.25 });
                // Without a label no parentheses are added.
                Assert.Equal("geo:0,0?q=50.5,14.25", LastIntent.Data.ToString());
            }
            finally
            {
                CultureInfo.CurrentCulture = saved;
            }
        }

        [Fact]
        public void EmailPhoneAndWebOpenOtherApps()
        {
            Email.OpenEmail(Context, "info@example.cz");
            // Email uses ACTION_SEND with type message/rfc822 and puts the address in the
            // ExtraEmail array, not in the data URI.
            Assert.Equal((Intent.ActionSend, "message/rfc822"), (LastIntent.Action, LastIntent.Type));
            Assert.Equal(new[] { "info@example.cz" }, LastIntent.Extras.GetStringArray(Intent.ExtraEmail));
            PhoneNumber.MakeCall(Context, "+420123456789");
            // ACTION_DIAL opens the dialler with the number filled in. It does not place the call.
            Assert.Equal((Intent.ActionDial, "tel:+420123456789"), (LastIntent.Action, LastIntent.Data.ToString()));
            PhoneNumber.SendSms(Context, "+420123456789");
            // SMS uses the mms-sms type and puts the number in the "address" extra.
            Assert.Equal(("vnd.android-dir/mms-sms", "+420123456789"), (LastIntent.Type, LastIntent.GetStringExtra("address")));
            Web.ShowPage(Context, "https://example.cz/");
            Assert.Equal((Intent.ActionView, "https://example.cz/"), (LastIntent.Action, LastIntent.Data.ToString()));
        }

        [Fact]
        public async Task WakeUpAlarmBroadcastsItsData()
        {
            var alarms = new WakeUpManager(Context);
            var woken = new TaskCompletionSource<Intent>();
            var other = new TaskCompletionSource<Intent>();
            // The number after the callback, 14 here, is the alarm's id; CancelWakeUp below uses
            // one. The dictionary values come back in the broadcast's extras with their types, as
            // GetInt, GetString and GetBoolean show.
            alarms.SetWakeUp(DateTime.Now.AddMilliseconds(200), (c, intent) => woken.TrySetResult(intent), 14, new Dictionary<string, object> { ["id"] = 7, ["kind"] = "news", ["sound"] = true });
            // A second alarm at the same time with another id and no data must also fire, so it
            // must not replace the first.
            alarms.SetWakeUp(DateTime.Now.AddMilliseconds(200), (c, intent) => other.TrySetResult(intent), 17);
            var extras = (await woken.Task.WaitAsync(TimeSpan.FromSeconds(5))).Extras;
            await other.Task.WaitAsync(TimeSpan.FromSeconds(5));
            Assert.Equal((7, "news", true), (extras.GetInt("id"), extras.GetString("kind"), extras.GetBoolean("sound")));

            // A cancelled alarm and one in the past never go off.
            var late = new TaskCompletionSource<Intent>();
            alarms.SetWakeUp(DateTime.Now.AddMilliseconds(200), (c, intent) => late.TrySetResult(intent), 15);
            alarms.CancelWakeUp(15);
            alarms.SetWakeUp(DateTime.Now.AddSeconds(-1), (c, intent) => late.TrySetResult(intent), 16);
            // 500 ms is well past the 200 ms delay, so an alarm that was going to fire would have
            // completed late by now.
            await Task.Delay(500);
            Assert.False(late.Task.IsCompleted);
        }

        private class TrackerApplication : ActivityTrackerApplication
        {
            /// <summary>
            /// The base is built with a zero JNI handle and DoNotTransfer, so no Java object is
            /// involved.
            /// </summary>
            public TrackerApplication() : base(IntPtr.Zero, Android.Runtime.JniHandleOwnership.DoNotTransfer)
            {
            }

            /// <summary>
            /// The app signature is taken from this assembly, which is why it starts with the test
            /// assembly's name.
            /// </summary>
            public override System.Reflection.Assembly ExecutingAssembly => typeof(DeviceServicesTests).Assembly;
        }

        [Fact]
        public void TrackerApplicationCreatesTheDeviceAndTracksTheActivity()
        {
            var application = new TrackerApplication();
            try
            {
                // Device.Instance is cleared so that OnCreate has to create it. The finally block
                // reads TestDevice.Shared to bring the shared device back.
                CoreDevice.Instance = null;
                application.OnCreate();
                Assert.StartsWith("TeldaNex.Tests ", CoreDevice.Instance.CurrentAppManager.AppSignature);
                var activity = new Activity();
                application.ActivityOnResume(activity);
                Assert.Same(activity, application.CurrentActivity);
                // The activity was resumed and importance is Foreground. Setting importance to
                // Background alone then makes the application count as not in foreground.
                Assert.True(application.IsApplicationInForeground);
                ActivityManager.ProcessImportance = Importance.Background;
                Assert.False(application.IsApplicationInForeground);
            }
            finally
            {
                ActivityManager.ProcessImportance = Importance.Foreground;
                _ = TestDevice.Shared;
            }
        }
    }
}
