/*
 * The Android device: builds every device tool on an Android context and hands a newer context
 * (an activity replacing the splash, say) to each tool that keeps one.
 */
using Android.App;
using Android.Content;
using Skeleton.Mobile.Framework.Device.Data;
using Skeleton.Mobile.Framework.Device.Droid.ContextTools;
using Skeleton.Mobile.Framework.Device.Droid.Data;
using Skeleton.Mobile.Framework.Device.Droid.Exceptions;
using Skeleton.Mobile.Framework.Device.Droid.Files;
using Skeleton.Mobile.Framework.Device.Droid.Localization;
using Skeleton.Mobile.Framework.Device.Droid.Location;
using Skeleton.Mobile.Framework.Device.Droid.Network;
using Skeleton.Mobile.Framework.Device.Droid.Notifications;
using Skeleton.Mobile.Framework.Device.Droid.Permissions;
using Skeleton.Mobile.Framework.Device.Files;
using Skeleton.Mobile.Framework.Device.Localization;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace Skeleton.Mobile.Framework.Device.Droid
{
    /// <summary>
    /// Android implementation of the device core. The constructor builds every tool on the given
    /// context, and contextTools collects the tools that keep a context, so RefreshContext can
    /// reach them all. The base constructor runs first and sets Device.Instance to this object, so
    /// each new Device replaces the process-wide instance.
    /// </summary>
    public class Device : Skeleton.Mobile.Framework.Device.Device
    {
        /// <summary>
        /// Each call to GetInternalFileManager uses whatever context is held here at that moment.
        /// RefreshContext replaces it.
        /// </summary>
        private Context context;
        private readonly Settings settings;
        private readonly LanguageManager languageManager = new LanguageManager();
        private readonly AndroidDialogs dialogs;
        private readonly AndroidAppManager appManager;
        private readonly AndroidDeviceManager deviceManager = new AndroidDeviceManager();
        private readonly AndroidDisplayMeasures displayMeasures;
        private readonly NetworkManager networkManager;
        /// <summary>
        /// Only these tools receive RefreshContext. The language manager, the device manager and
        /// the exceptions handler take no context. The app manager keeps the application context,
        /// which does not change.
        /// </summary>
        private readonly List<IContextTool> contextTools;

        /// <summary>
        /// ExceptionsHandler is replaced here, so the base default CoreExceptionsHandler is not
        /// used on Android.
        /// </summary>
        public Device(Context context, Assembly appAssembly)
        {
            this.context = context;
            settings = new Settings(context);
            dialogs = new AndroidDialogs(context);
            appManager = new AndroidAppManager(context, appAssembly);
            displayMeasures = new AndroidDisplayMeasures(context);
            networkManager = new NetworkManager(context);
            InAppFileManager = new InAppFileManager(context);
            SQLiteManager = new SQLiteManager(context);
            GeocoderManager = new GeocoderManager(context);
            LocationManager = new LocationManager(context);
            OnlineNavigationManager = new OnlineNavigationManager(context);
            NotificationsManager = new NotificationsManager(context);
            PermissionsManager = new PermissionsManager(context);
            ExceptionsHandler = new AndroidExceptionsHandler();
            // The explicit cast is needed because InAppFileManager is typed as
            // AbsInAppFileManager. If the instance does not implement IContextTool, the cast
            // throws InvalidCastException while the Device is being built. Tools are refreshed in
            // this list's order.
            contextTools = new List<IContextTool> { settings, dialogs, displayMeasures, networkManager, (IContextTool)InAppFileManager, SQLiteManager,
                GeocoderManager, LocationManager, OnlineNavigationManager, NotificationsManager, PermissionsManager };
        }

        public override ISettings Settings => settings;
        public override AbsLanguageManager LanguageManager => languageManager;
        public override AbsDialogs Dialogs => dialogs;
        public override AbsAppManager CurrentAppManager => appManager;
        public override AbsDeviceManager CurrentDeviceManager => deviceManager;
        public override AbsDisplayMeasures DisplayMeasures => displayMeasures;
        public override Skeleton.Mobile.Framework.Device.Network.AbsNetworkManager NetworkManager => networkManager;

        /// <summary>
        /// These Android-only tools are not on the base Device. Callers reach them through this
        /// type rather than through the abstract core.
        /// </summary>
        public AbsInAppFileManager InAppFileManager { get; }
        public SQLiteManager SQLiteManager { get; }
        public GeocoderManager GeocoderManager { get; }
        public LocationManager LocationManager { get; }
        public OnlineNavigationManager OnlineNavigationManager { get; }
        public NotificationsManager NotificationsManager { get; }
        public PermissionsManager PermissionsManager { get; }

        /// <summary>
        /// A new manager is created on every call; nothing is cached per path.
        /// </summary>
        public override AbsInternalFileManager GetInternalFileManager(string relativePath)
        {
            return new InternalFileManager(context, relativePath);
        }

        /// <summary>
        /// Hands the context to every tool that keeps one.
        /// </summary>
        public void RefreshContext(Context context)
        {
            // The field is set before the tools are refreshed, so file managers created afterwards
            // also use the new context.
            this.context = context;
            foreach (var tool in contextTools)
            {
                tool.RefreshContext(context);
            }
        }
    }

    /// <summary>
    /// Every ShowDialog overload funnels into Show. singletonDialog lets at most one singleton
    /// dialog be open at a time.
    /// </summary>
    internal class AndroidDialogs : AbsDialogs, IContextTool
    {
        private Context context;
        /// <summary>
        /// Non-null from the moment a singleton dialog is created until its DismissEvent fires.
        /// </summary>
        private AlertDialog singletonDialog;

        public AndroidDialogs(Context context)
        {
            this.context = context;
        }

        public void RefreshContext(Context context)
        {
            this.context = context;
        }

        /// <summary>
        /// A single OK button with no callback: pressing it only closes the dialog.
        /// </summary>
        public override void ShowDialog(string title, string message, bool isSingleton = false)
        {
            Show(title, message, "OK", null, null, null, isSingleton);
        }

        public override void ShowDialog(string title, string message, EventHandler closed, bool isSingleton)
        {
            Show(title, message, "OK", null, closed, null, isSingleton);
        }

        public override void ShowDialog(string title, string message, string positiveText, string negativeText, EventHandler positive, EventHandler negative, bool isSingleton)
        {
            Show(title, message, positiveText, negativeText, positive, negative, isSingleton);
        }

        /// <summary>
        /// Same as the closed overload above; only the parameter order differs.
        /// </summary>
        public override void ShowErrorDialog(EventHandler closed, string title, string message, bool isSingleton)
        {
            Show(title, message, "OK", null, closed, null, isSingleton);
        }

        /// <summary>
        /// A singleton dialog is not shown while another singleton dialog is open.
        /// </summary>
        private void Show(string title, string message, string positiveText, string negativeText, EventHandler positive, EventHandler negative, bool isSingleton)
        {
            // A singleton request that arrives while another singleton is open is dropped
            // silently, and its callbacks never run. Non-singleton dialogs are always shown, even
            // over an open singleton.
            if (isSingleton && singletonDialog != null)
            {
                return;
            }
            // SetCancelable(false) means the back button cannot close the dialog, so the user must
            // press a button. Handlers receive this AndroidDialogs as sender, and a null handler
            // just lets the button close the dialog.
            var builder = new AlertDialog.Builder(context).SetTitle(title).SetMessage(message).SetCancelable(false)
                .SetPositiveButton(positiveText, (s, e) => positive?.Invoke(this, EventArgs.Empty));
            // The negative button exists only when negativeText is non-null. Without it, the
            // negative handler is ignored.
            if (negativeText != null)
            {
                builder.SetNegativeButton(negativeText, (s, e) => negative?.Invoke(this, EventArgs.Empty));
            }
            var dialog = builder.Create();
            if (isSingleton)
            {
                singletonDialog = dialog;
                // Clearing the field on dismiss lets the next singleton dialog be shown.
                dialog.DismissEvent += (s, e) => singletonDialog = null;
            }
            dialog.Show();
        }
    }

    internal class AndroidAppManager : AbsAppManager
    {
        private readonly Context context;
        private readonly Assembly appAssembly;

        public AndroidAppManager(Context context, Assembly appAssembly)
        {
            // Keeping the application context rather than the given one is why this tool needs no
            // RefreshContext.
            this.context = context.ApplicationContext;
            this.appAssembly = appAssembly;
        }

        /// <summary>
        /// The versionName of the app's package.
        /// </summary>
        public override string Version => context.PackageManager.GetPackageInfo(context.PackageName, 0).VersionName;

        /// <summary>
        /// Version is read from the package manager on every access. For assembly "MyApp" at
        /// version "1.2", the result is "MyApp 1.2; Android " followed by the SdkInt value's text.
        /// </summary>
        public override string AppSignature => $"{appAssembly.GetName().Name} {Version}; Android {Android.OS.Build.VERSION.SdkInt}";
    }

    internal class AndroidDeviceManager : AbsDeviceManager
    {
        public const int AndroidPlatformId = 1;

        public override string OS => "Android";
        public override int PushNotificationPlatformId => AndroidPlatformId;
        /// <summary>
        /// Bytes available to the GC minus the managed bytes currently allocated. For example, 512
        /// MB available and 100 MB in use gives 412 MB. GetTotalMemory(false) does not force a
        /// collection, so the in-use figure may include garbage.
        /// </summary>
        public override long AvailableMemory => GC.GetGCMemoryInfo().TotalAvailableMemoryBytes - UsingMemory;
        public override long UsingMemory => GC.GetTotalMemory(false);
    }

    /// <summary>
    /// Width, Height and DpToPx read the current context's resources on every call, so after
    /// RefreshContext they reflect the new context.
    /// </summary>
    internal class AndroidDisplayMeasures : AbsDisplayMeasures, IContextTool
    {
        private Context context;

        public AndroidDisplayMeasures(Context context)
        {
            this.context = context;
        }

        public void RefreshContext(Context context)
        {
            this.context = context;
        }

        public override int Width => context.Resources.DisplayMetrics.WidthPixels;
        public override int Height => context.Resources.DisplayMetrics.HeightPixels;

        public override int DpToPx(int dp)
        {
            // Math.Round defaults to rounding halves to even. For example, 3 dp at density 1.5
            // gives 4.5, which becomes 4, while 5 dp gives 7.5, which becomes 8.
            return (int)Math.Round(dp * context.Resources.DisplayMetrics.Density);
        }
    }
}
