// Stand-in for Xamarin.Forms.Platform.Android's Forms.Init: installs plain-.NET platform services, device info and system resources for Xamarin.Forms Core, and registers the exported renderers/effects/dependencies.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net.Http;
using System.Reflection;
using System.Security.Cryptography;
using System.Text;
using System.Threading;
using System.Threading.Tasks;
using Xamarin.Forms.Internals;
using Xamarin.Forms.Platform.Android;

namespace Xamarin.Forms
{
    public static class Forms
    {
        [Obsolete("Context is obsolete as of version 2.5. Please use a local context instead.")]
        public static global::Android.Content.Context Context { get; private set; }

        public static bool IsInitialized { get; private set; }

        public static void Init(global::Android.Content.Context activity, global::Android.OS.Bundle bundle)
        {
            Context = activity;
            if (IsInitialized)
                return;
            Device.PlatformServices = new AndroidPlatformServices();
            Device.Info = new AndroidDeviceInfo();
            // The idiom is fixed to Phone in this stub, whereas Xamarin.Forms on Android picks
            // Tablet or Phone from the screen's smallest width.
            Device.SetIdiom(TargetIdiom.Phone);
            DependencyService.Register<AndroidSystemResourcesProvider>();
            LoadAppAssemblies();
            Registrar.RegisterAll(new[] { typeof(ExportRendererAttribute) });
            IsInitialized = true;
        }

        // Android loads every assembly of the app package at start, so the Registrar sees their
        // [assembly: ExportRenderer/ExportEffect/Dependency] attributes; here the package is the
        // program's folder.
        private static void LoadAppAssemblies()
        {
            var loaded = new HashSet<string>(AppDomain.CurrentDomain.GetAssemblies().Select(a => a.GetName().Name));
            foreach (var file in Directory.EnumerateFiles(AppContext.BaseDirectory, "*.dll"))
            {
                var name = Path.GetFileNameWithoutExtension(file);
                if (loaded.Contains(name) || name.StartsWith("System.") || name.StartsWith("Microsoft."))
                    continue;
                try
                {
                    Assembly.Load(AssemblyName.GetAssemblyName(file));
                }
                catch (Exception e) when (e is BadImageFormatException || e is FileNotFoundException || e is FileLoadException)
                {
                }
            }
        }
    }
}

namespace Xamarin.Forms.Platform.Android
{
    // Main-thread work runs at once on the calling thread; timers and the animation ticker use thread-pool timers.
    internal sealed class AndroidPlatformServices : IPlatformServices
    {
        private static readonly HttpClient http = new HttpClient();
        private static readonly HashSet<Timer> timers = new HashSet<Timer>();

        /// <summary>
        /// Always false in this stub; on Android it is true on any thread other than the main
        /// looper's.
        /// </summary>
        public bool IsInvokeRequired => false;

        /// <summary>
        /// Fixed to Light in this stub; on Android the theme follows the device's night-mode
        /// setting.
        /// </summary>
        public OSAppTheme RequestedTheme => OSAppTheme.Light;

        public string RuntimePlatform => Device.Android;

        public void BeginInvokeOnMainThread(Action action)
        {
            action();
        }

        public Ticker CreateTicker() => new TimerTicker();

        public Assembly[] GetAssemblies() => AppDomain.CurrentDomain.GetAssemblies();

        public string GetHash(string input) => GetMD5Hash(input);

        public string GetMD5Hash(string input) =>
            string.Concat(MD5.HashData(Encoding.UTF8.GetBytes(input)).Select(b => b.ToString("x2")));

        // Android's sizes in sp.
        public double GetNamedSize(NamedSize size, Type targetElementType, bool useOldSizes)
        {
            switch (size)
            {
                case NamedSize.Micro: return 10;
                case NamedSize.Medium: return 17;
                case NamedSize.Large: return 22;
                case NamedSize.Body: return 16;
                case NamedSize.Caption: return 12;
                case NamedSize.Header: return 96;
                case NamedSize.Subtitle: return 16;
                case NamedSize.Title: return 24;
                default: return 14;
            }
        }

        public Color GetNamedColor(string name) => Color.Default;

        public Task<Stream> GetStreamAsync(Uri uri, CancellationToken cancellationToken) => http.GetStreamAsync(uri, cancellationToken);

        public IIsolatedStorageFile GetUserStoreForApplication() => new DeviceFolderStorage();

        // As on Android: an ACTION_VIEW intent, which the host prints as "open: <uri>".
        public void OpenUriAction(Uri uri)
        {
            var intent = new global::Android.Content.Intent(global::Android.Content.Intent.ActionView, global::Android.Net.Uri.Parse(uri.OriginalString));
            intent.AddFlags(global::Android.Content.ActivityFlags.NewTask);
            global::Android.App.Application.Context.StartActivity(intent);
        }

        public void StartTimer(TimeSpan interval, Func<bool> callback)
        {
            Timer timer = null;
            timer = new Timer(_ =>
            {
                if (callback())
                {
                    timer.Change(interval, Timeout.InfiniteTimeSpan);
                    return;
                }
                lock (timers)
                    timers.Remove(timer);
                timer.Dispose();
            });
            lock (timers)
                timers.Add(timer);
            timer.Change(interval, Timeout.InfiniteTimeSpan);
        }

        public void QuitApplication()
        {
            Console.WriteLine("quit");
        }

        // There is no native layout here, so native views measure as empty.
        public SizeRequest GetNativeSize(VisualElement view, double widthConstraint, double heightConstraint) => new SizeRequest(new Size(0, 0));
    }

    internal sealed class TimerTicker : Ticker
    {
        private Timer timer;

        protected override void EnableTimer()
        {
            // Signals come every 16 ms from a thread-pool timer, so they do not arrive on the UI
            // thread, where Android's ticker runs its ValueAnimator.
            timer = new Timer(_ => SendSignals(), null, 0, 16);
        }

        protected override void DisableTimer()
        {
            timer?.Dispose();
            timer = null;
        }
    }

    // The screen of the Android stand-in's DisplayMetrics.
    internal sealed class AndroidDeviceInfo : DeviceInfo
    {
        private static global::Android.Util.DisplayMetrics Metrics => global::Android.App.Application.Context.Resources.DisplayMetrics;

        public override Size PixelScreenSize => new Size(Metrics.WidthPixels, Metrics.HeightPixels);

        public override Size ScaledScreenSize => new Size(Metrics.WidthPixels / ScalingFactor, Metrics.HeightPixels / ScalingFactor);

        public override double ScalingFactor => Metrics.Density;
    }

    internal sealed class AndroidSystemResourcesProvider : ISystemResourcesProvider
    {
        /// <summary>
        /// Gives an empty dictionary in this stub, so the device styles such as TitleStyle and
        /// BodyStyle that Android's provider fills in are missing.
        /// </summary>
        public IResourceDictionary GetSystemResources() => new ResourceDictionary();
    }

    // The application's isolated store: the folder "isolated" in the device folder.
    internal sealed class DeviceFolderStorage : IIsolatedStorageFile
    {
        private static string Full(string path)
        {
            var root = Path.Combine(global::Android.App.Application.DeviceDirectory, "isolated");
            Directory.CreateDirectory(root);
            return Path.Combine(root, path);
        }

        public Task CreateDirectoryAsync(string path)
        {
            Directory.CreateDirectory(Full(path));
            return Task.CompletedTask;
        }

        public Task<bool> GetDirectoryExistsAsync(string path) => Task.FromResult(Directory.Exists(Full(path)));

        public Task<bool> GetFileExistsAsync(string path) => Task.FromResult(File.Exists(Full(path)));

        public Task<DateTimeOffset> GetLastWriteTimeAsync(string path) => Task.FromResult(new DateTimeOffset(File.GetLastWriteTimeUtc(Full(path))));

        public Task<Stream> OpenFileAsync(string path, FileMode mode, FileAccess access) =>
            Task.FromResult<Stream>(new FileStream(Full(path), mode, access));

        public Task<Stream> OpenFileAsync(string path, FileMode mode, FileAccess access, FileShare share) =>
            Task.FromResult<Stream>(new FileStream(Full(path), mode, access, share));
    }
}
