// Stand-in for Xamarin.Android's Android.OS, Android.Runtime and Android.Manifest: bundles, a settable API level, power manager, looper and process.
using System;
using System.Collections.Generic;
using System.Linq;

namespace Android.OS
{
    // Key/value extras of an Intent (string, bool, int, string[]).
    public sealed class Bundle : Java.Lang.Object
    {
        internal readonly Dictionary<string, object> Values = new Dictionary<string, object>();

        public Bundle()
        {
        }

        internal Bundle(Bundle other)
        {
            if (other != null)
                foreach (var pair in other.Values)
                    Values[pair.Key] = pair.Value;
        }

        public bool ContainsKey(string key) => Values.ContainsKey(key);

        public ICollection<string> KeySet() => Values.Keys.ToList();

        public string GetString(string key) => Values.TryGetValue(key, out var v) ? v as string : null;

        public bool GetBoolean(string key) => Values.TryGetValue(key, out var v) && v is bool b && b;

        public int GetInt(string key) => Values.TryGetValue(key, out var v) && v is int i ? i : 0;

        public string[] GetStringArray(string key) => Values.TryGetValue(key, out var v) ? v as string[] : null;

        /// <summary>
        /// Prints key=value pairs joined by spaces; Android's Bundle.toString wraps its map as
        /// Bundle[{...}].
        /// </summary>
        public override string ToString() =>
            string.Join(" ", Values.Select(p => p.Key + "=" + (p.Value is string[] a ? "[" + string.Join(",", a) + "]" : p.Value)));
    }

    public enum BuildVersionCodes
    {
        Kitkat = 19,
        KitkatWatch = 20,
        Lollipop = 21,
        M = 23,
        N = 24,
        O = 26,
        P = 28,
        Q = 29,
    }

    public static class Build
    {
        public static class VERSION
        {
            // The API level the code sees; tests set it to take the old-device code paths.
            public static BuildVersionCodes SdkInt { get; set; } = BuildVersionCodes.P;
        }
    }

    [Flags]
    public enum WakeLockFlags
    {
        ScreenBright = 0x0000000a,
        AcquireCausesWakeup = 0x10000000,
        OnAfterRelease = 0x20000000,
    }

    public sealed class PowerManager : Java.Lang.Object
    {
        internal static readonly PowerManager Instance = new PowerManager();

        private static readonly List<string> wakeLockEvents = new List<string>();

        // Whether the display is on; a wake lock with AcquireCausesWakeup turns it on.
        public static bool ScreenOn { get; set; } = true;

        // "acquire <tag> <ms>" / "release <tag>" in order.
        public static IReadOnlyList<string> WakeLockEvents
        {
            get { lock (wakeLockEvents) return wakeLockEvents.ToList(); }
        }

        internal static void Reset()
        {
            lock (wakeLockEvents)
                wakeLockEvents.Clear();
            ScreenOn = true;
        }

        public bool IsScreenOn => ScreenOn;

        public bool IsInteractive => ScreenOn;

        public WakeLock NewWakeLock(WakeLockFlags levelAndFlags, string tag) => new WakeLock(levelAndFlags, tag);

        public sealed class WakeLock : Java.Lang.Object
        {
            private readonly WakeLockFlags flags;
            private readonly string tag;

            internal WakeLock(WakeLockFlags flags, string tag)
            {
                this.flags = flags;
                this.tag = tag;
            }

            public bool IsHeld { get; private set; }

            /// <summary>
            /// The timeout is only recorded: the lock stays held until Release, whereas Android
            /// releases it by itself once the timeout passes.
            /// </summary>
            public void Acquire(long timeout)
            {
                IsHeld = true;
                if ((flags & WakeLockFlags.AcquireCausesWakeup) != 0)
                    ScreenOn = true;
                Record("acquire " + tag + " " + timeout);
            }

            /// <summary>
            /// One Release clears IsHeld however many times Acquire ran, and it never throws;
            /// Android wake locks are reference-counted by default and throw when released more
            /// often than acquired.
            /// </summary>
            public void Release()
            {
                IsHeld = false;
                Record("release " + tag);
            }

            private static void Record(string text)
            {
                lock (wakeLockEvents)
                    wakeLockEvents.Add(text);
                Console.WriteLine("wakelock: " + text);
            }
        }
    }

    public sealed class Looper : Java.Lang.Object
    {
        [ThreadStatic]
        private static Looper current;

        /// <summary>
        /// Null on every thread until Prepare runs there, the main one included; Android returns
        /// MainLooper on the main thread.
        /// </summary>
        public static Looper MyLooper() => current;

        public static Looper MainLooper { get; } = new Looper();

        public static void Prepare()
        {
            if (current != null)
                throw new Java.Lang.RuntimeException("Only one Looper may be created per thread");
            current = new Looper();
        }
    }

    public static class Process
    {
        public static int MyPid() => Environment.ProcessId;

        public static void KillProcess(int pid)
        {
            if (pid == MyPid())
                Environment.Exit(0);
            System.Diagnostics.Process.GetProcessById(pid).Kill();
        }
    }
}

namespace Android.Runtime
{
    public enum JniHandleOwnership
    {
        DoNotTransfer = 0,
        TransferLocalRef = 1,
        TransferGlobalRef = 2,
    }

    [AttributeUsage(AttributeTargets.Parameter | AttributeTargets.ReturnValue | AttributeTargets.Property)]
    public sealed class GeneratedEnumAttribute : Attribute
    {
    }

    // Names the app's generated Resource class (used by Resources to look ids up by name).
    [AttributeUsage(AttributeTargets.Assembly)]
    public sealed class ResourceDesignerAttribute : Attribute
    {
        public ResourceDesignerAttribute(string fullName)
        {
            FullName = fullName;
        }

        public string FullName { get; }

        public bool IsApplication { get; set; }
    }

    public static class ResourceIdManager
    {
        // Library resource ids need no rewriting here: every Resource class already holds final ids.
        public static void UpdateIdValues()
        {
        }
    }
}

namespace Android
{
    public static class Manifest
    {
        public static class Permission
        {
            public const string AccessCoarseLocation = "android.permission.ACCESS_COARSE_LOCATION";
            public const string AccessFineLocation = "android.permission.ACCESS_FINE_LOCATION";
            public const string Camera = "android.permission.CAMERA";
            public const string WriteExternalStorage = "android.permission.WRITE_EXTERNAL_STORAGE";
        }
    }
}
