/*
 * Launcher entry point: sets the shared Device instance from this activity and the executing
 * assembly, waits for local files to be copied to internal storage, then starts MainActivity.
 */
using System;
using Skeleton.Mobile.Framework.Device;
using Android.App;
using Android.OS;
using Skeleton.Mobile.TeldaNex.Backend.Managers;
using Android.Content;
using System.Reflection;

namespace Skeleton.Mobile.TeldaNex.Droid
{
    [Activity(MainLauncher = true, NoHistory = true, Theme = "@style/Theme.Splash",
        ConfigurationChanges = global::Android.Content.PM.ConfigChanges.Orientation | global::Android.Content.PM.ConfigChanges.ScreenSize)]
    public class SplashScreen : Activity
    {
        protected async override void OnCreate(Bundle bundle)
        {
            base.OnCreate(bundle);
            
            Framework.Device.Device.Instance = new Skeleton.Mobile.Framework.Device.Droid.Device(this, System.Reflection.Assembly.GetExecutingAssembly());

            // MainActivity starts only after this copy completes; if the copy throws,
            // StartActivity is never reached.
            await DataManager.CopyFilesToInternalStorage();

            var intent = new Intent(this, typeof(MainActivity));
            // Forwards the launch intent's extras, so MainActivity receives whatever this activity
            // was started with.
            intent.PutExtras(this.Intent);
            StartActivity(intent);
        }
    }
}
