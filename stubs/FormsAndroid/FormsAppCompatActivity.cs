// Stand-in for Xamarin.Forms.Platform.Android's FormsAppCompatActivity: LoadApplication makes the Forms application current and starts it, then raises ApplicationLoaded for a host screen.
using System;
using Android.OS;

namespace Xamarin.Forms.Platform.Android
{
    public class FormsAppCompatActivity : global::Android.App.Activity
    {
        // Read and set by apps through reflection to change the status bar padding.
        private int _statusBarHeight = -1;

        public static int TabLayoutResource { get; set; }

        public static int ToolbarResource { get; set; }

        // The application passed to the last LoadApplication.
        public static Application CurrentApplication { get; private set; }

        // Raised after LoadApplication has started the application (sender: the activity); the place for a host to show the app.
        public static event EventHandler<Application> ApplicationLoaded;

        protected override void OnCreate(Bundle savedInstanceState)
        {
            base.OnCreate(savedInstanceState);
        }

        protected void LoadApplication(Application application)
        {
            if (application == null)
                throw new ArgumentNullException(nameof(application));
            Application.SetCurrentApplication(application);
            CurrentApplication = application;
            application.SendStart();
            ApplicationLoaded?.Invoke(this, application);
        }
    }
}
