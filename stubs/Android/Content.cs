// Stand-in for Xamarin.Android's Android.Content (+ .PM, .Res): contexts backed by the device folder, intents, receivers, shared preferences, assets and resources.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Xml.Linq;
using Android.App;
using Android.Content.PM;
using Android.Content.Res;
using Android.OS;
using Android.Runtime;

namespace Android.Content
{
    public class Context : Java.Lang.Object
    {
        public const string ActivityService = "activity";
        public const string AlarmService = "alarm";
        public const string ConnectivityService = "connectivity";
        public const string LocationService = "location";
        public const string NotificationService = "notification";
        public const string PowerService = "power";

        private static readonly List<KeyValuePair<BroadcastReceiver, IntentFilter>> receivers = new List<KeyValuePair<BroadcastReceiver, IntentFilter>>();

        public Context()
        {
        }

        public Context(IntPtr handle, JniHandleOwnership transfer) : base(handle, transfer)
        {
        }

        public string PackageName => Application.Package;

        public Android.Content.PM.PackageManager PackageManager => new Android.Content.PM.PackageManager();

        public virtual Context ApplicationContext => Application.Context;

        public Resources Resources => Resources.Instance;

        public AssetManager Assets => new AssetManager(Application.DevicePath("assets"));

        public Java.IO.File FilesDir => new Java.IO.File(Application.DevicePath("files"));

        public Java.IO.File GetExternalFilesDir(string type) =>
            new Java.IO.File(type == null ? Application.DevicePath("external") : Application.DevicePath("external", type));

        public Java.Lang.Object GetSystemService(string name)
        {
            switch (name)
            {
                case ActivityService: return new ActivityManager();
                case AlarmService: return new AlarmManager(this);
                case ConnectivityService: return new Android.Net.ConnectivityManager();
                case LocationService: return Android.Locations.LocationManager.Instance;
                case NotificationService: return NotificationManager.Instance;
                case PowerService: return PowerManager.Instance;
                default: return null;
            }
        }

        // An intent naming an Activity type creates that activity and runs its OnCreate; any other
        // intent goes to "another app", which here means it is printed as "open: ...".
        public void StartActivity(Intent intent)
        {
            Application.RecordStarted(intent);
            if (intent.ComponentType != null && typeof(Activity).IsAssignableFrom(intent.ComponentType))
            {
                // Here the activity is built and its OnCreate runs synchronously inside
                // StartActivity. Android returns at once and creates the activity later on the
                // main thread. Flags such as NewTask or ClearTop are stored but never read.
                var activity = (Activity)Activator.CreateInstance(intent.ComponentType, true);
                activity.Intent = intent;
                activity.PerformCreate(null);
                return;
            }
            // Android resolves an implicit intent against the installed apps. Here any intent with
            // data or a type counts as handled, and only one with neither throws.
            if (intent.Data == null && intent.Type == null)
                throw new ActivityNotFoundException("No Activity found to handle " + intent);
            Console.WriteLine("open: " + (intent.Data != null ? intent.Data.ToString() : intent.ToString()));
        }

        public Intent RegisterReceiver(BroadcastReceiver receiver, IntentFilter filter)
        {
            lock (receivers)
                receivers.Add(new KeyValuePair<BroadcastReceiver, IntentFilter>(receiver, filter));
            return null;
        }

        public void UnregisterReceiver(BroadcastReceiver receiver)
        {
            lock (receivers)
                receivers.RemoveAll(r => r.Key == receiver);
        }

        // Delivers the intent to the registered receivers whose filter has its action, and to the
        // receiver type the intent names.
        public void SendBroadcast(Intent intent)
        {
            List<BroadcastReceiver> targets;
            lock (receivers)
                targets = receivers.Where(r => r.Value.Actions.Contains(intent.Action)).Select(r => r.Key).ToList();
            if (intent.ComponentType != null && typeof(BroadcastReceiver).IsAssignableFrom(intent.ComponentType))
                targets.Add((BroadcastReceiver)Activator.CreateInstance(intent.ComponentType, true));
            // Receivers run synchronously on the caller's thread here, whereas Android delivers
            // broadcasts asynchronously on the main thread.
            foreach (var receiver in targets)
                receiver.OnReceive(this, intent);
        }

        /// <summary>
        /// Android grants normal permissions at install. Here every permission reports Denied until
        /// it has been granted through RequestPermissions or added to GrantedPermissions.
        /// </summary>
        public Permission CheckSelfPermission(string permission) =>
            Application.GrantedPermissions.Contains(permission) ? Permission.Granted : Permission.Denied;

        internal static void ResetReceivers()
        {
            lock (receivers)
                receivers.Clear();
        }
    }

    [Flags]
    public enum ActivityFlags
    {
        ClearTop = 0x04000000,
        NewTask = 0x10000000,
    }

    public class Intent : Java.Lang.Object
    {
        public const string ActionDial = "android.intent.action.DIAL";
        public const string ActionSend = "android.intent.action.SEND";
        public const string ActionView = "android.intent.action.VIEW";
        public const string ExtraEmail = "android.intent.extra.EMAIL";

        private Bundle extras;

        public Intent()
        {
        }

        public Intent(string action)
        {
            Action = action;
        }

        public Intent(string action, Android.Net.Uri uri)
        {
            Action = action;
            Data = uri;
        }

        public Intent(Context packageContext, System.Type type)
        {
            ComponentType = type;
        }

        public Intent(Context packageContext, Java.Lang.Class type) : this(packageContext, type.Type)
        {
        }

        public string Action { get; set; }

        public Android.Net.Uri Data { get; private set; }

        public string Type { get; private set; }

        public string Package { get; private set; }

        public ActivityFlags Flags { get; private set; }

        // The activity, service or receiver class the intent is addressed to (null for an implicit intent).
        public System.Type ComponentType { get; }

        public Bundle Extras => extras == null ? null : new Bundle(extras);

        public Intent AddFlags(ActivityFlags flags)
        {
            Flags |= flags;
            return this;
        }

        // As on Android, setting the data clears the type and the other way round.
        public Intent SetData(Android.Net.Uri data)
        {
            Data = data;
            Type = null;
            return this;
        }

        public Intent SetType(string type)
        {
            Type = type;
            Data = null;
            return this;
        }

        public Intent SetPackage(string packageName)
        {
            Package = packageName;
            return this;
        }

        public Intent PutExtra(string name, string value) => Put(name, value);

        public Intent PutExtra(string name, bool value) => Put(name, value);

        public Intent PutExtra(string name, int value) => Put(name, value);

        public Intent PutExtra(string name, string[] value) => Put(name, value);

        public Intent PutExtras(Intent src)
        {
            if (src?.extras != null)
                foreach (var pair in src.extras.Values)
                    Put(pair.Key, pair.Value);
            return this;
        }

        public string GetStringExtra(string name) => extras?.GetString(name);

        public int GetIntExtra(string name, int defaultValue) => extras != null && extras.Values.TryGetValue(name, out var value) && value is int number ? number : defaultValue;

        private Intent Put(string name, object value)
        {
            extras = extras ?? new Bundle();
            extras.Values[name] = value;
            return this;
        }

        // Same action, data, type, package and target (extras do not count), as Intent.filterEquals.
        internal bool FilterEquals(Intent other) =>
            Action == other.Action && Data?.ToString() == other.Data?.ToString() && Type == other.Type
            && Package == other.Package && ComponentType == other.ComponentType;

        public override string ToString()
        {
            var parts = new List<string>();
            if (Action != null) parts.Add(Action);
            if (ComponentType != null) parts.Add(ComponentType.FullName);
            if (Data != null) parts.Add(Data.ToString());
            if (Type != null) parts.Add("type=" + Type);
            if (Package != null) parts.Add("package=" + Package);
            if (extras != null && extras.Values.Count > 0) parts.Add(extras.ToString());
            return string.Join(" ", parts);
        }
    }

    public class IntentFilter : Java.Lang.Object
    {
        internal readonly List<string> Actions = new List<string>();

        public IntentFilter(string action)
        {
            Actions.Add(action);
        }
    }

    public abstract class BroadcastReceiver : Java.Lang.Object
    {
        protected BroadcastReceiver()
        {
        }

        public abstract void OnReceive(Context context, Intent intent);
    }

    [AttributeUsage(AttributeTargets.Class)]
    public sealed class BroadcastReceiverAttribute : Attribute
    {
    }

    public class ActivityNotFoundException : Java.Lang.RuntimeException
    {
        public ActivityNotFoundException(string message) : base(message)
        {
        }
    }

    public interface ISharedPreferences : IDisposable
    {
        ISharedPreferencesEditor Edit();

        string GetString(string key, string defValue);

        bool GetBoolean(string key, bool defValue);

        int GetInt(string key, int defValue);

        long GetLong(string key, long defValue);

        float GetFloat(string key, float defValue);
    }

    public interface ISharedPreferencesEditor : IDisposable
    {
        ISharedPreferencesEditor Remove(string key);

        ISharedPreferencesEditor Clear();

        ISharedPreferencesEditor PutString(string key, string value);

        ISharedPreferencesEditor PutBoolean(string key, bool value);

        ISharedPreferencesEditor PutInt(string key, int value);

        ISharedPreferencesEditor PutLong(string key, long value);

        ISharedPreferencesEditor PutFloat(string key, float value);

        void Apply();
    }

    public interface IDialogInterface
    {
        void Cancel();

        void Dismiss();
    }

    public interface IDialogInterfaceOnClickListener
    {
        void OnClick(IDialogInterface dialog, int which);
    }

    public interface IDialogInterfaceOnMultiChoiceClickListener
    {
        void OnClick(IDialogInterface dialog, int which, bool isChecked);
    }

    public class DialogClickEventArgs : EventArgs
    {
        public DialogClickEventArgs(int which)
        {
            Which = which;
        }

        public int Which { get; }
    }
}

namespace Android.Util
{
    // A 1080x1920 phone screen at density 3 (360x640 dp).
    public sealed class DisplayMetrics : Java.Lang.Object
    {
        public int WidthPixels => 1080;

        public int HeightPixels => 1920;

        public float Density => 3;
    }
}

namespace Android.Content.PM
{
    // The installed package is the app whose AndroidManifest.xml lies in Resources/ next to the program.
    public class PackageManager : Java.Lang.Object
    {
        public PackageInfo GetPackageInfo(string packageName, int flags)
        {
            var manifest = Manifests().FirstOrDefault(m => (string)m.Attribute("package") == packageName)
                ?? throw new NameNotFoundException(packageName);
            XNamespace android = "http://schemas.android.com/apk/res/android";
            return new PackageInfo { PackageName = packageName, VersionName = (string)manifest.Attribute(android + "versionName") };
        }

        internal static IEnumerable<XElement> Manifests()
        {
            var root = Path.Combine(AppContext.BaseDirectory, "Resources");
            return Directory.Exists(root)
                ? Directory.EnumerateFiles(root, "AndroidManifest.xml", SearchOption.AllDirectories).Select(f => XDocument.Load(f).Root)
                : Enumerable.Empty<XElement>();
        }

        public class NameNotFoundException : Java.Lang.Exception
        {
            public NameNotFoundException(string name) : base(name)
            {
            }
        }
    }

    public class PackageInfo : Java.Lang.Object
    {
        public string PackageName { get; set; }
        public string VersionName { get; set; }
    }

    [Flags]
    public enum ConfigChanges
    {
        Orientation = 0x0080,
        ScreenSize = 0x0400,
    }

    public enum Permission
    {
        Denied = -1,
        Granted = 0,
    }
}

namespace Android.Content.Res
{
    // The app's assets: the folder "assets" in the device folder.
    public sealed class AssetManager : Java.Lang.Object
    {
        private readonly string root;

        internal AssetManager(string root)
        {
            this.root = root;
        }

        public Stream Open(string fileName)
        {
            var path = Path.Combine(root, fileName);
            if (!File.Exists(path))
                throw new Java.IO.FileNotFoundException(fileName);
            return File.OpenRead(path);
        }

        // Names of the files and folders in an asset folder (empty when there is no such folder).
        public string[] List(string path)
        {
            var dir = Path.Combine(root, path);
            if (!Directory.Exists(dir))
                return new string[0];
            return Directory.EnumerateFileSystemEntries(dir).Select(Path.GetFileName).OrderBy(n => n, StringComparer.Ordinal).ToArray();
        }
    }

    // Resource ids come from the loaded assemblies' generated Resource classes (nested Color, String,
    // Mipmap, ... classes of int constants); values come from <string>/<color> entries in the
    // Resources/**/values/*.xml files next to the program.
    public sealed class Resources : Java.Lang.Object
    {
        internal static readonly Resources Instance = new Resources();

        public Android.Util.DisplayMetrics DisplayMetrics { get; } = new Android.Util.DisplayMetrics();

        public int GetIdentifier(string name, string defType, string defPackage)
        {
            // defPackage is ignored, and the name is looked up in every loaded assembly's Resource
            // class, whereas Android searches only the named package.
            foreach (var kind in ResourceKinds(defType))
            {
                var field = kind.GetField(name, BindingFlags.Public | BindingFlags.Static);
                if (field != null && field.IsLiteral && field.FieldType == typeof(int))
                    return (int)field.GetRawConstantValue();
            }
            return 0;
        }

        public string GetString(int id) => Value(id, "String", "string");

        internal int GetColor(int id) => Android.Graphics.Color.ParseColor(Value(id, "Color", "color")).ToArgb();

        // The name of a resource id of the given kind, or null.
        internal static string NameOf(int id, string kind)
        {
            foreach (var type in ResourceKinds(kind))
                foreach (var field in type.GetFields(BindingFlags.Public | BindingFlags.Static))
                    if (field.IsLiteral && field.FieldType == typeof(int) && (int)field.GetRawConstantValue() == id)
                        return field.Name;
            return null;
        }

        private static string Value(int id, string kind, string element)
        {
            var name = NameOf(id, kind) ?? throw new NotFoundException("Resource ID #0x" + id.ToString("x"));
            var root = Path.Combine(AppContext.BaseDirectory, "Resources");
            if (Directory.Exists(root))
            {
                foreach (var file in Directory.EnumerateFiles(root, "*.xml", SearchOption.AllDirectories))
                {
                    // Only folders named exactly values are read, so qualified folders such as
                    // values-de or values-night are skipped. Android picks those by the device
                    // configuration.
                    if (Path.GetFileName(Path.GetDirectoryName(file)) != "values")
                        continue;
                    var entry = XDocument.Load(file).Root?.Elements(element).FirstOrDefault(e => (string)e.Attribute("name") == name);
                    if (entry != null)
                        return entry.Value;
                }
            }
            throw new NotFoundException("Resource " + element + "/" + name + " has no value");
        }

        private static IEnumerable<System.Type> ResourceKinds(string kind)
        {
            if (string.Equals(kind, "dimen", StringComparison.OrdinalIgnoreCase))
                kind = "Dimension";
            foreach (var assembly in AppDomain.CurrentDomain.GetAssemblies())
            {
                var name = assembly.GetName().Name;
                if (assembly.IsDynamic || name.StartsWith("System") || name.StartsWith("Microsoft") || name == "netstandard" || name == "mscorlib")
                    continue;
                System.Type[] types;
                try
                {
                    types = assembly.GetTypes();
                }
                catch (ReflectionTypeLoadException e)
                {
                    types = e.Types.Where(t => t != null).ToArray();
                }
                foreach (var type in types)
                    if (type.Name == "Resource" && !type.IsNested)
                        foreach (var nested in type.GetNestedTypes())
                            if (string.Equals(nested.Name, kind, StringComparison.OrdinalIgnoreCase))
                                yield return nested;
            }
        }

        public class NotFoundException : Java.Lang.RuntimeException
        {
            public NotFoundException(string message) : base(message)
            {
            }
        }
    }
}
