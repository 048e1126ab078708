namespace Skeleton.Mobile.Framework.Device.Droid.Background
{
    using Android.App;
    using Android.Content;

    using System;
    using System.Collections.Concurrent;
    using System.Collections.Generic;
    using Intents;

    [BroadcastReceiver]
    public class WakeUpManager : BroadcastReceiver
    {

        #region Private variables

        private Context context = null;
        private const string RequestCodeKey = "Skeleton.WakeUpManager.RequestCode";
        private static readonly ConcurrentDictionary<int, Action<Context, Intent>> onReceiveActions = new ConcurrentDictionary<int, Action<Context, Intent>>();
        private readonly DateTime JAN1ST1970 = new DateTime (1970, 1, 1, 0, 0, 0, DateTimeKind.Local);

        #endregion



        #region Constructor

        /// <summary>
        /// Empty constructor for the BroadcastReceiver to instantiate it.
        /// <remarks>Do not use!</remarks>
        /// </summary>

        public WakeUpManager ()
        {
        }

        

        /// <summary>
        /// Default constructor for the class
        /// </summary>
        /// <param name="context">Android context</param>

        public WakeUpManager (Context context)
        {

            this.context = context;

        }

        #endregion



        #region Public methods

        /// <summary>
        /// Sets the wake up for the CrossPlatform to wake up and call a broadcast event on the given Context
        /// </summary>
        /// <param name="wakeUpTime">The DateTime to wake up the device</param>
        /// <param name="onReceiveAction">The action to execute as a broadcast reciever</param>
        /// <param name="requestCode">Unique request code for the pending intent</param>
        /// <param name="data">Dictionary with extra data for the intent</param>

        public void SetWakeUp (DateTime wakeUpTime, Action<Context, Intent> onReceiveAction, int requestCode, Dictionary<string, object> data)
        {

            // Create an Intent to broadcast to this receiver
            Intent notificationIntent = new Intent (context, Class);
            IntentAssistant.AddDictionaryToIntent (notificationIntent, data);

            SetWakeUp (wakeUpTime, onReceiveAction, requestCode, notificationIntent);

        }



        /// <summary>
        /// Sets a wake up alarm for the CrossPlatform to wake up and call a broadcast event on the given Context
        /// </summary>
        /// <param name="wakeUpTime">The DateTime to wake up the device</param>
        /// <param name="onReceiveAction">The action to execute as a broadcast reciever</param>
        /// <param name="requestCode">Unique request code for the pending intent</param>

        public void SetWakeUp (DateTime wakeUpTime, Action<Context, Intent> onReceiveAction, int requestCode)
        {

            // Create an Intent to broadcast to this receiver
            Intent notificationIntent = new Intent (context, Class);

            SetWakeUp (wakeUpTime, onReceiveAction, requestCode, notificationIntent);

        }

        #endregion



        #region Private methods

        /// <summary>
        /// Sets the wake up for the application to wake up and call a broadcast event on the given Context
        /// </summary>
        /// <param name="wakeUpTime">The DateTime to wake up the device</param>
        /// <param name="onReceiveAction">The action to execute as a broadcast reciever</param>
        /// <param name="requestCode">Unique request code for the pending intent</param>
        /// <param name="intent">The intent to execute</param>

        private void SetWakeUp (DateTime wakeUpTime, Action<Context, Intent> onReceiveAction, int requestCode, Intent intent)
        {

            if (wakeUpTime > DateTime.Now)
            {

                WakeUpManager.onReceiveActions[requestCode] = onReceiveAction;
                intent.PutExtra(RequestCodeKey, requestCode);

                // Create a PendingIntent that will perform a broadcast
                PendingIntent pendingIntent = PendingIntent.GetBroadcast (context, requestCode, intent, PendingIntentFlags.OneShot);

                AlarmManager alarmManager = (AlarmManager)context.GetSystemService ("alarm");
                long timeInMilis = TimeInMilis (wakeUpTime);

                // RTC does not wake the device up
                alarmManager.Set (AlarmType.RtcWakeup, timeInMilis, pendingIntent);

                System.Console.WriteLine ("Alarm was set at: {0} (UTC)", JAN1ST1970.AddMilliseconds (timeInMilis));

                alarmManager.Dispose ();

            }

        }



        /// <summary>
        /// Cancels the wakeup for the given request code
        /// </summary>
        /// <param name="requestCode">The request code to cancel</param>

        public void CancelWakeUp (int requestCode)
        {

            // Create an Intent to broadcast to this receiver
            Intent notificationIntent = new Intent (context, Class);

            PendingIntent pendingIntent = PendingIntent.GetBroadcast (context, requestCode, notificationIntent, PendingIntentFlags.OneShot);

            AlarmManager alarmManager = (AlarmManager)context.GetSystemService ("alarm");

            alarmManager.Cancel (pendingIntent);

            alarmManager.Dispose ();

        }



        /// <summary>
        /// Converts the given DateTime to a timestamp in milis
        /// </summary>
        /// <returns>A timestamp in milis</returns>
        /// <param name="input">Input DateTime</param>

        protected long TimeInMilis (DateTime input)
        {

            if (input.Kind != DateTimeKind.Utc)
            {

                input = input.ToUniversalTime ();

            }

            return (long)(input - JAN1ST1970).TotalMilliseconds;

        }

        #endregion

        #region Event Methods

        /// <summary>
        /// Androids on BroadcastRecieved event..
        /// </summary>
        /// <param name="context">Context.</param>
        /// <param name="intent">Intent.</param>
        public override void OnReceive (Context context, Intent intent)
        {
            if (onReceiveActions.TryGetValue(intent.GetIntExtra(RequestCodeKey, -1), out Action<Context, Intent> onReceiveAction) && onReceiveAction != null) {
                onReceiveAction(context, intent);
            }
        }
        #endregion
    }
}
