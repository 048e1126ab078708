using Skeleton.Mobile.Framework.Device.Data;

namespace Skeleton.Mobile.Framework.Device.Droid.Applications
{

    using System;

    using Android.App;
    using Android.Content;
    using Android.Runtime;

    using System.Reflection;

    /// <summary>
    /// Skeleton Android application.
    /// </summary>
    public abstract class ActivityTrackerApplication : Application
    {

        private Activity currentActivity = null;



        #region Contructors

        /// <summary>
        /// Basic constructor.
        /// </summary>
        /// <param name="javaReference">Java reference.</param>
        /// <param name="transfer">Transfer.</param>
        public ActivityTrackerApplication(IntPtr javaReference, JniHandleOwnership transfer) : base(javaReference, transfer)
        {

        }

        #endregion



        #region Overrides

        /// <summary>
        /// Called when [create].
        /// </summary>
        public override void OnCreate()
        {

            base.OnCreate();

            Skeleton.Mobile.Framework.Device.Device device = new Device (ApplicationContext, ExecutingAssembly);
            Skeleton.Mobile.Framework.Device.Device.Instance = device;

        }



        /// <summary>
        /// Called when [activity on resume].
        /// </summary>
        /// <param name="activity">Activity.</param>
        public virtual void ActivityOnResume (Activity activity)
        {

            this.currentActivity = activity;

        }



        /// <summary>
        /// Kills the current process. 
        /// Thread will be left open otherwise and before you know it your user may have issues starting your app again
        /// </summary>
        public void KillApplication ()
        {

            Android.OS.Process.KillProcess (Android.OS.Process.MyPid ());

        }

        #endregion



        #region Properties

        /// <summary>
        /// The assembly of the running application.
        /// </summary>
        public abstract Assembly ExecutingAssembly
        {

            get;

        }



        /// <summary>
        /// CurrentActivity.
        /// </summary>
        public Activity CurrentActivity
        {

            get { return currentActivity; }

        }



        public bool IsApplicationInForeground
        {

            get
            {

                var activityManager = (ActivityManager)ApplicationContext.GetSystemService ("activity");

                var processes = activityManager.RunningAppProcesses;
                if (processes == null)
                {

                    return false;

                }
                else
                {

                    var packageName = ApplicationContext.PackageName;

                    foreach (ActivityManager.RunningAppProcessInfo appProcessInfo in processes)
                    {

                        if ((appProcessInfo.Importance == Importance.Foreground) && (appProcessInfo.ProcessName == packageName))
                        {
                            return true;
                        }

                    }

                    return false;

                }

            }
        }

        #endregion

    }

}
