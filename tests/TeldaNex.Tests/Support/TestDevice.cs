using System.IO;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace TeldaNex.Tests.Support
{
    /// <summary>
    /// The real Android Device over the Android stand-in, on a device folder of the test run's own.
    /// </summary>
    public static class TestDevice
    {
        private static Skeleton.Mobile.Framework.Device.Droid.Device shared;
        private static string folder;

        /// <summary>
        /// One device for the whole run, so ErrorLog and the cached configurations stay on it.
        /// </summary>
        public static Skeleton.Mobile.Framework.Device.Droid.Device Shared
        {
            get
            {
                if (shared == null)
                {
                    folder = Directory.CreateTempSubdirectory("teldanex-device-").FullName;
                    Android.App.Application.DeviceDirectory = folder;
                    shared = new Skeleton.Mobile.Framework.Device.Droid.Device(Android.App.Application.Context, typeof(TestDevice).Assembly);
                }
                else if (Android.App.Application.DeviceDirectory != folder)
                {
                    Android.App.Application.DeviceDirectory = folder;
                }
                Skeleton.Mobile.Framework.Device.Device.Instance = shared;
                return shared;
            }
        }

        public static string FilesDir => Android.App.Application.Context.FilesDir.AbsolutePath;
    }
}
