/*
 * Android launch activity that sets up window styling, the shared device object, Xamarin.Forms and
 * a notification channel, then starts the Forms app. A non-empty MessageType extra in the
 * launching intent sends the app down a notification path that passes parsed notification data
 * into the App. Otherwise the saved news setting decides whether push registration is refreshed or
 * the device is unregistered. Order matters: layout resources go before base.OnCreate, and
 * Forms.Init runs before LoadApplication.
 */
using System.Reflection;
using System.Threading;

using Android.App;
using Android.Content;
using Android.Content.PM;
using Android.Graphics;
using Android.OS;
using Android.Runtime;
using Android.Support.V4.Content;
using Android.Views;

using Skeleton.Mobile.Framework.Device.Droid.Permissions;
using Skeleton.Mobile.Framework.Error.Forms.Droid.GlobalExceptionHandling;
using Skeleton.Mobile.Framework.Error.Log;
using Skeleton.Mobile.Framework.Tools.Droid.Extensions;
using Skeleton.Mobile.TeldaNex.Backend.Configuration;
using Skeleton.Mobile.TeldaNex.Backend.Managers;
using Skeleton.Mobile.TeldaNex.Backend.Models;
using Skeleton.Mobile.TeldaNex.Droid.Services;
using Skeleton.Mobile.TeldaNex.Tools.Notifications;

using Xamarin.Forms;
using Xamarin.Forms.Platform.Android;

using Application = Xamarin.Forms.Application;

namespace Skeleton.Mobile.TeldaNex.Droid
{
    /// <summary>
    /// Listed screen size and orientation changes are delivered to the running activity instead of
    /// recreating it, so OnCreate is not re-run on rotation.
    /// </summary>
    [Activity(Theme = "@style/MainTheme", ConfigurationChanges = ConfigChanges.ScreenSize | ConfigChanges.Orientation)]
    public class MainActivity : ExceptionActivity
    {
        protected override void OnCreate(Bundle savedInstanceState)
        {
            // These must be set before base.OnCreate, which inflates the tab and toolbar layouts.
            TabLayoutResource = Resource.Layout.Tabbar;
            ToolbarResource = Resource.Layout.Toolbar;

            base.OnCreate(savedInstanceState);

            if (Build.VERSION.SdkInt >= BuildVersionCodes.Lollipop)
            {
                // Zeroes the base class's private status bar height field by reflection; if the
                // field is not found, this step is skipped without error.
                var statusBarHeightField = typeof(FormsAppCompatActivity).GetField("_statusBarHeight", BindingFlags.Instance | BindingFlags.NonPublic);
                if (statusBarHeightField != null)
                    statusBarHeightField.SetValue(this, 0);

                Window.SetStatusBarColor(new Android.Graphics.Color(ContextCompat.GetColor(this, Resource.Color.primaryDarkColor)));
            }

            // The device object is created once per process; later activity instances only point
            // its context at the new activity.
            if (!Skeleton.Mobile.Framework.Device.Device.IsDeviceInitialized)
            {
                Skeleton.Mobile.Framework.Device.Device.Instance = new Skeleton.Mobile.Framework.Device.Droid.Device(this, Assembly.GetExecutingAssembly());
            }
            else
            {
                (Skeleton.Mobile.Framework.Device.Device.Instance as Skeleton.Mobile.Framework.Device.Droid.Device).RefreshContext(this);
            }

            Forms.Init(this, savedInstanceState);
            CreateNotificationChannels();

            var messageType = this.Intent.GetStringExtra("MessageType");

            if (!string.IsNullOrEmpty(messageType))
            {
                // A missing ObjectId becomes -1 and then a null EntityId; "42" gives EntityId 42.
                // A non-numeric value makes int.Parse throw.
                var entityId = int.Parse(this.Intent.GetStringExtra("ObjectId") ?? "-1");
                ErrorLog.Instance.StartAddRecord(ErrorTypes.Info, $"entityId: {entityId}, MessageType: {messageType}", "MainActivity.OnCreate", "Intent has ExtraData");

                var extras = new TeldaNexNotificationData
                {
                    EntityId = entityId > -1 ? entityId : (int?)null,
                    MessageType = NotificationFactory.ParseMessageType(messageType)
                };

                ErrorLog.Instance.StartAddRecord(ErrorTypes.Info, $"entityId: {extras.EntityId}, MessageType: {extras.MessageType}", "MainActivity.OnCreate", "Starting app with TeldaNexNotificationData!");

                LoadApplication(new App(extras));
            }
            else
            {
                // Plain launch: with news enabled, the token refresh runs only if the backend
                // configuration allows notifications; with news disabled, the device is
                // unregistered with no cancellation.
                var pushNotificationsAreNews = SettingsManager.Instance.LoadPushNotificationNews();
                if (pushNotificationsAreNews)
                {
                    if (BackendConfigurationFactory.IsNotificationsEnabled)
                    {
                        new TeldaNexFcmInstanceIdService().OnTokenRefresh();
                    }
                }
                else
                {
                    UserManager.Instance.UnregisterDevice(CancellationToken.None);
                }

                LoadApplication(new App());
            }
        }

        public override void OnRequestPermissionsResult(int requestCode, string[] permissions, [GeneratedEnum] Permission[] grantResults)
        {
            // Results go to PermissionsManager so it can complete the pending permission request;
            // the base method is not called.
            PermissionsManager.OnRequestPermissionsResult(requestCode, permissions, grantResults);
        }

        private void CreateNotificationChannels()
        {
            // Registers one channel with id "0" and an empty description.
            this.CreateNotificationChannel(
                id: "0",
                name: "TeldaNex", 
                description: "");
        }
    }
}
