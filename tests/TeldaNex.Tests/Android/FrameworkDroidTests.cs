/*
 * Tests the Android framework parts of the device: internal and asset files, language codes and
 * resources, fatal errors kept for the next start, and a web service choice kept per app version.
 * Files, settings and the error logs are shared through TestDevice.Shared. Tests that build their
 * own DroidDevice or change culture read TestDevice.Shared again at the end. Until polls for
 * effects that arrive later, such as the report of a task's unobserved exception.
 */
using System;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Runtime.CompilerServices;
using System.Text;
using System.Threading.Tasks;
using Android.App;
using Android.Content;
using Skeleton.Mobile.Framework.Error.Forms.Droid.GlobalExceptionHandling;
using Skeleton.Mobile.Framework.Error.Log;
using TeldaNex.Tests.Data;
using TeldaNex.Tests.Support;
using Xunit;
using DroidDevice = Skeleton.Mobile.Framework.Device.Droid.Device;

namespace TeldaNex.Tests.Droid
{
    /// <summary>
    /// F2 files, F3 language, F5 fatal errors and F7 web service selection on the Android device.
    /// </summary>
    public class FrameworkDroidTests
    {
        public FrameworkDroidTests()
        {
            _ = TestDevice.Shared;
        }

        /// <summary>
        /// Polls up to 100 times at 50 ms, about five seconds, then asserts the condition, so a
        /// timeout fails the test instead of hanging it.
        /// </summary>
        internal static async Task Until(Func<bool> condition)
        {
            for (int i = 0; i < 100 && !condition(); i++)
            {
                await Task.Delay(50);
            }
            Assert.True(condition());
        }

        [Fact]
        public async Task InternalFilesWriteReadAndMove()
        {
            var file = TestDevice.Shared.GetInternalFileManager("F2/a/log.txt");
            file.CreateFile();
            await file.WriteLineToFile("one");
            await file.WriteLineToFile("two");
            await file.WriteLineToFile("three");
            // Each WriteLineToFile appends one line. \r is stripped so the check holds with either
            // line ending.
            Assert.Equal("one\ntwo\nthree\n", (await file.ReadAllText()).Replace("\r", ""));
            // ReadFromEnd(2) gives the last two lines without the final line break.
            Assert.Equal("two\nthree", (await file.ReadFromEnd(2)).Replace("\r", ""));

            // Resizing keeps the end; writing over a longer file leaves nothing of it behind.
            await file.CreateAndWriteBytes(Encoding.UTF8.GetBytes("0123456789"));
            // Resizing to 4 keeps the last four bytes: "0123456789" becomes "6789".
            await file.ResizeFile(4);
            Assert.Equal("6789", await file.ReadAllText());
            // "<a/>" is shorter than "6789…" was, and no old bytes follow it, so the file is
            // truncated before writing.
            await file.CreateAndWriteBytes(Encoding.UTF8.GetBytes("<a/>"));
            Assert.Equal("<a/>", await file.ReadAllText());
            await file.WriteBytes(Encoding.UTF8.GetBytes("xy"));
            // WriteBytes also leaves exactly the two new bytes.
            Assert.Equal(new byte[] { (byte)'x', (byte)'y' }, await file.GetBytes());

            // The backup copy replaces an older, longer one.
            var backup = Path.Combine(Directory.CreateDirectory(Path.Combine(Application.DeviceDirectory, "external", "Backup")).FullName, "log.txt");
            File.WriteAllText(backup, "older and longer");
            // The copy goes to external/Backup under the same file name and fully replaces the
            // longer file there.
            await file.CopyToExternalStorage();
            Assert.Equal("xy", File.ReadAllText(backup));

            var folder = TestDevice.Shared.GetInternalFileManager("F2/a");
            // Move takes a full target path, built here from the folder's AbsolutePath.
            await file.Move(Path.Combine(folder.AbsolutePath, "moved.txt"));
            Assert.False(file.Exists());
            Assert.Equal(new[] { "moved.txt" }, (await folder.FileList()).Select(Path.GetFileName));
            Assert.Equal(new[] { "a" }, (await TestDevice.Shared.GetInternalFileManager("F2").DirectoryList()).Select(Path.GetFileName));
            // Passing true deletes F2 with its contents. After that, FileList on the gone folder
            // gives null, not an empty list.
            await TestDevice.Shared.GetInternalFileManager("F2").DeleteDirectory(true);
            Assert.False(folder.ExistsDirectory());
            Assert.Null(await folder.FileList());
        }

        [Fact]
        public async Task AssetFilesAreRead()
        {
            // Assets are read from the assets folder inside the device directory, so the test
            // writes its file there first.
            var assets = Directory.CreateDirectory(Path.Combine(Application.DeviceDirectory, "assets", "F2", "pages")).FullName;
            File.WriteAllText(Path.Combine(assets, "index.txt"), "první\ndruhá\n");
            var files = TestDevice.Shared.InAppFileManager;

            Assert.Equal("první\ndruhá\n", await files.ReadAllText("F2/pages/index.txt"));
            // ReadAllLines drops the empty line after the final break. Naming "utf-8" explicitly
            // gives the same result.
            Assert.Equal(new[] { "první", "druhá" }, await files.ReadAllLines("F2/pages/index.txt"));
            Assert.Equal(new[] { "první", "druhá" }, await files.ReadAllLines("F2/pages/index.txt", "utf-8"));
            Assert.Equal(Encoding.UTF8.GetBytes("první\ndruhá\n"), await files.GetBytes("F2/pages/index.txt"));
            Assert.True(files.Exists("F2/pages/index.txt"));
            Assert.False(files.Exists("F2/pages/missing.txt"));
            Assert.True(files.ExistsDirectory("F2/pages"));
            Assert.False(files.ExistsDirectory("F2/missing"));
        }

        [Fact]
        public void LanguageCodesAndApplicationLanguage()
        {
            // All four culture settings are restored, because setting the application language is
            // checked to change CurrentUICulture.
            var saved = new[] { CultureInfo.CurrentCulture, CultureInfo.CurrentUICulture, CultureInfo.DefaultThreadCurrentCulture, CultureInfo.DefaultThreadCurrentUICulture };
            try
            {
                CultureInfo.CurrentCulture = new CultureInfo("cs-CZ");
                // A fresh DroidDevice is built so that its language manager has no application
                // language set yet.
                var language = new DroidDevice(Application.Context, GetType().Assembly).LanguageManager;
                Assert.Equal("Czech", language.GetCurrentLanguageName());
                Assert.Equal("cs", language.GetCurrentLanguageCodeISO639_1());
                Assert.Equal("ces", language.GetCurrentLanguageCodeISO639());
                Assert.Equal("CZE", language.GetCurrentLanguageCodeISO3166());
                Assert.Equal("de", language.GetLanguageCodeISO639_1("German"));
                Assert.Equal("deu", language.GetLanguageCodeISO639("German"));
                Assert.Equal("cs-CZ", language.GetCurrentCultureInfo().Name);

                // Until it is set, the application language is the device's.
                Assert.Equal("cs-CZ", language.GetApplicationLanguage().Name);
                // LocaliceResx reads the key from the named resource set in the application
                // language: cs-CZ gives "Ahoj", en gives "Hello!", and a missing key comes back as
                // itself.
                Assert.Equal("Ahoj", language.LocaliceResx("Hello", GetType().Assembly, "TeldaNex.Tests.Android.Texts"));
                language.SetApplicationLanguage(new CultureInfo("en"));
                Assert.Equal("en", language.GetApplicationLanguage().Name);
                Assert.Equal("en", CultureInfo.CurrentUICulture.Name);
                Assert.Equal("Hello!", language.LocaliceResx("Hello", GetType().Assembly, "TeldaNex.Tests.Android.Texts"));
                Assert.Equal("Missing", language.LocaliceResx("Missing", GetType().Assembly, "TeldaNex.Tests.Android.Texts"));
            }
            finally
            {
                CultureInfo.CurrentCulture = saved[0];
                CultureInfo.CurrentUICulture = saved[1];
                CultureInfo.DefaultThreadCurrentCulture = saved[2];
                CultureInfo.DefaultThreadCurrentUICulture = saved[3];
                _ = TestDevice.Shared;
            }
        }

        /// <summary>
        /// The faulted task is referenced only inside this non-inlined frame, so after the return
        /// the GC can finalize it. Waiting on the handle does not observe the exception, so
        /// finalization reports it as unobserved.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private static void LoseFaultedTask()
        {
            var faulted = Task.Run(() => throw new InvalidOperationException("F5 nobody caught this"));
            ((IAsyncResult)faulted).AsyncWaitHandle.WaitOne();
        }

        [Fact]
        public async Task UncaughtExceptionIsKeptForTheNextStart()
        {
            // Loading first consumes any error left from earlier, since a second load below
            // returns null.
            FatalErrorLog.Instance.LoadException();
            Application.Context.StartActivity(new Intent(Application.Context, typeof(ExceptionActivity)));
            LoseFaultedTask();
            await Until(() =>
            {
                // Each poll forces a collection and runs the finalizers, which is when the lost
                // task's exception gets reported.
                GC.Collect();
                GC.WaitForPendingFinalizers();
                return FatalErrorLog.Instance.ExistException();
            });

            // The next start: a new device on the same folder finds it, once.
            _ = new DroidDevice(Application.Context, GetType().Assembly);
            Assert.Equal("F5 nobody caught this", FatalErrorLog.Instance.LoadException().Message);
            Assert.Contains("F5 nobody caught this", FatalErrorLog.Instance.LoadError());
            // The saved exception is handed out only once.
            Assert.Null(FatalErrorLog.Instance.LoadException());
            Assert.Contains("F5 nobody caught this", await ErrorLog.Instance.LoadAllRecords());
            _ = TestDevice.Shared;
        }

        [Fact]
        public void ServiceChoiceIsKeptPerAppVersion()
        {
            var factory = new TestConfigurationFactory();
            var notification = factory.NotificationServiceConfiguration;
            try
            {
                // A read records this version (the settings may have been cleared by another test).
                Assert.Equal(1, notification.SelectedWebServiceID);
                notification.SelectedWebServiceID = 0;
                Assert.Equal("Test", notification.SelectedWebService.DisplayName);
                // 7 is outside the configured services. The setter throws and the ID stays 0.
                Assert.Throws<ArgumentOutOfRangeException>(() => notification.SelectedWebServiceID = 7);
                Assert.Equal(0, notification.SelectedWebServiceID);
                Assert.EndsWith("/NotificationWebservice/ApplicationWebservice.svc?wsdl", notification.SelectedWebService.URL);
                Assert.EndsWith("/ReportError/ReportError.svc", factory.ErrorReportWebServiceConfiguration.SelectedWebService.URL);

                // The same version keeps the choice; another version starts again from the default.
                _ = new DroidDevice(Application.Context, GetType().Assembly);
                Assert.Equal(0, notification.SelectedWebServiceID);
                // Storing another version, "0.9", under the version key makes the next read start
                // again from the default 1.
                TestDevice.Shared.Settings.SetVariable("0.9", "SFM.WebServiceConfiguration.CurrentAppVersionKey.NotificationWebServiceKey_1");
                Assert.Equal(1, notification.SelectedWebServiceID);
                Assert.Equal("Production", notification.SelectedWebService.DisplayName);
            }
            finally
            {
                _ = TestDevice.Shared;
                // Sets the ID back to the default 1 for the other tests.
                notification.SelectedWebServiceID = 1;
            }
        }
    }
}
