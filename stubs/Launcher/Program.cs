// Stand-in for the phone's launcher: does Android's part of starting the app (process, MainLauncher activity) and hands the screen to the text screen.
using System.Linq;
using System.Reflection;
using Android.App;
using Android.Content;
using Skeleton.Mobile.TeldaNex.Backend.Configuration;
using Xamarin.Forms.Platform.Android;

namespace Launcher
{
    public static class Program
    {
        // Device folder: TELDANEX_DEVICE_DIR (read by the Android stand-in); server: TELDANEX_SERVER.
        public static void Main()
        {
            Start(LocalServer.ServerAddress.FromEnvironment);
            TextScreen.Current.Run();
        }

        /// <summary>
        /// Starts the app as tapping its icon does. The process comes first: it gets the Device (the splash
        /// makes its own again) so that the configurations, cached for the process, can be pointed at the server.
        /// </summary>
        public static void Start(string server)
        {
            var splash = typeof(Skeleton.Mobile.TeldaNex.Droid.MainActivity).Assembly.GetTypes()
                .Single(t => t.GetCustomAttribute<ActivityAttribute>()?.MainLauncher == true);
            Skeleton.Mobile.Framework.Device.Device.Instance = new Skeleton.Mobile.Framework.Device.Droid.Device(Application.Context, splash.Assembly);
            LocalServer.ServerAddress.PointAt(new TeldaNexConfigurationFactory(), server);
            _ = TextScreen.Current;
            Application.Context.StartActivity(new Intent(Application.Context, splash));
        }
    }
}
