/*
 * The base of the app's Forms activity: from its first creation on, every exception nobody caught
 * (on any thread, or in a task whose fault nobody observed) goes to FatalErrorLog, which writes it
 * to the error log and keeps it in the settings for the next start.
 */
using System;
using System.Threading.Tasks;
using Android.OS;
using Skeleton.Mobile.Framework.Error.Log;
using Xamarin.Forms.Platform.Android;

namespace Skeleton.Mobile.Framework.Error.Forms.Droid.GlobalExceptionHandling
{
    public class ExceptionActivity : FormsAppCompatActivity
    {
        protected override void OnCreate(Bundle savedInstanceState)
        {
            // The handlers are static, so removing them first keeps one subscription per process.
            AppDomain.CurrentDomain.UnhandledException -= OnUnhandledException;
            AppDomain.CurrentDomain.UnhandledException += OnUnhandledException;
            TaskScheduler.UnobservedTaskException -= OnUnobservedTaskException;
            TaskScheduler.UnobservedTaskException += OnUnobservedTaskException;
            base.OnCreate(savedInstanceState);
        }

        private static void OnUnhandledException(object sender, UnhandledExceptionEventArgs e)
        {
            Keep(e.ExceptionObject as Exception);
        }

        private static void OnUnobservedTaskException(object sender, UnobservedTaskExceptionEventArgs e)
        {
            Keep(e.Exception.GetBaseException());
        }

        /// <summary>
        /// Waits for the log, as the process may end when the handler returns. Nothing is kept
        /// before the device (and so its settings) exists.
        /// </summary>
        private static void Keep(Exception exception)
        {
            if (exception != null && Skeleton.Mobile.Framework.Device.Device.IsDeviceInitialized)
            {
                FatalErrorLog.Instance.HandleException(exception).Wait();
            }
        }
    }
}
