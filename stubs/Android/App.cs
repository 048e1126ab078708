// Stand-in for Xamarin.Android's Android.App: the device-folder/application helper, activities, services, alarms, pending intents, notifications and alert dialogs.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Threading;
using Android.Content;
using Android.Content.PM;
using Android.Graphics;
using Android.OS;
using Android.Runtime;
using Android.Service.Notification;
using Android.Views;

namespace Android.App
{
    public class Application : Context
    {
        private static readonly object sync = new object();
        private static readonly List<Intent> started = new List<Intent>();
        private static Application current;
        private static string deviceDirectory = DefaultDeviceDirectory();

        public Application(IntPtr javaReference, JniHandleOwnership transfer) : base(javaReference, transfer)
        {
            current = this;
        }

        // The process's application context (the last Application created, else a plain one).
        public static Context Context
        {
            get
            {
                lock (sync)
                    return current ?? new Application(IntPtr.Zero, JniHandleOwnership.DoNotTransfer);
            }
        }

        public virtual void OnCreate()
        {
        }

        // The device's data folder (files/, external/<type>/, assets/, shared_prefs/, firebase/):
        // TELDANEX_DEVICE_DIR, else <temp>/teldanex-device. Setting it switches to that device and
        // forgets the in-memory device state (started intents, notifications, channels, receivers,
        // alarms, permissions, dialogs, badge, wake locks, cached preferences).
        public static string DeviceDirectory
        {
            get { return deviceDirectory; }
            set
            {
                deviceDirectory = string.IsNullOrEmpty(value) ? DefaultDeviceDirectory() : value;
                lock (started)
                    started.Clear();
                lock (GrantedPermissions)
                {
                    GrantedPermissions.Clear();
                    DeniedPermissions.Clear();
                }
                NotificationManager.Reset();
                PendingIntent.Reset();
                Context.ResetReceivers();
                PowerManager.Reset();
                AlertDialog.LastShown = null;
                Android.Preferences.PreferenceManager.Reset();
                ME.Leolin.Shortcutbadger.ShortcutBadger.Count = 0;
            }
        }

        // The package name (Context.PackageName); by default the one of the app's manifest next to the
        // program, else the entry assembly's name in lower case.
        public static string Package { get; set; } = (string)Android.Content.PM.PackageManager.Manifests().FirstOrDefault()?.Attribute("package")
            ?? (Assembly.GetEntryAssembly()?.GetName().Name ?? "app").ToLowerInvariant();

        // Every intent passed to StartActivity, in order.
        public static IReadOnlyList<Intent> StartedIntents
        {
            get { lock (started) return started.ToList(); }
        }

        // Runtime permissions granted so far; RequestPermissions asks PermissionAnswer for the others.
        public static HashSet<string> GrantedPermissions { get; } = new HashSet<string>();

        // The user's answer to a permission request (true = allow).
        public static Func<string, bool> PermissionAnswer { get; set; } = permission => true;

        internal static HashSet<string> DeniedPermissions { get; } = new HashSet<string>();

        private static string DefaultDeviceDirectory()
        {
            var dir = Environment.GetEnvironmentVariable("TELDANEX_DEVICE_DIR");
            return string.IsNullOrEmpty(dir) ? System.IO.Path.Combine(System.IO.Path.GetTempPath(), "teldanex-device") : dir;
        }

        internal static string DevicePath(params string[] parts)
        {
            var path = System.IO.Path.Combine(new[] { deviceDirectory }.Concat(parts).ToArray());
            Directory.CreateDirectory(path);
            return path;
        }

        internal static void RecordStarted(Intent intent)
        {
            lock (started)
                started.Add(intent);
        }
    }

    public class Activity : Context
    {
        private Window window;

        public Activity()
        {
        }

        public Intent Intent { get; set; }

        public Window Window => window ?? (window = new Window());

        protected virtual void OnCreate(Bundle savedInstanceState)
        {
        }

        internal void PerformCreate(Bundle savedInstanceState)
        {
            OnCreate(savedInstanceState);
        }

        public virtual void OnRequestPermissionsResult(int requestCode, string[] permissions, [GeneratedEnum] Permission[] grantResults)
        {
        }

        // True for a permission the user has denied before.
        public bool ShouldShowRequestPermissionRationale(string permission)
        {
            lock (Application.GrantedPermissions)
                return Application.DeniedPermissions.Contains(permission) && !Application.GrantedPermissions.Contains(permission);
        }

        // Asks Application.PermissionAnswer for each permission not yet granted, then delivers the
        // results to OnRequestPermissionsResult on another thread, as Android does after its dialog.
        public void RequestPermissions(string[] permissions, int requestCode)
        {
            var results = new Permission[permissions.Length];
            for (int i = 0; i < permissions.Length; i++)
            {
                bool granted;
                lock (Application.GrantedPermissions)
                    granted = Application.GrantedPermissions.Contains(permissions[i]);
                if (!granted)
                {
                    Console.WriteLine("permission request: " + permissions[i]);
                    granted = Application.PermissionAnswer(permissions[i]);
                    lock (Application.GrantedPermissions)
                        (granted ? Application.GrantedPermissions : Application.DeniedPermissions).Add(permissions[i]);
                }
                results[i] = granted ? Permission.Granted : Permission.Denied;
            }
            // Android calls OnRequestPermissionsResult on the main thread. This stub calls it on a
            // thread-pool thread, after it has already asked PermissionAnswer synchronously for
            // each permission.
            ThreadPool.QueueUserWorkItem(_ => OnRequestPermissionsResult(requestCode, permissions, results));
        }
    }

    public class Service : Context
    {
    }

    public enum Result
    {
        Canceled = 0,
        FirstUser = 1,
        Ok = -1,
    }

    public enum Importance
    {
        Foreground = 100,
        Visible = 200,
        Background = 400,
    }

    public sealed class ActivityManager : Java.Lang.Object
    {
        // How important the app's process currently is (tests move it to the background).
        public static Importance ProcessImportance { get; set; } = Importance.Foreground;

        public IList<RunningAppProcessInfo> RunningAppProcesses =>
            new List<RunningAppProcessInfo> { new RunningAppProcessInfo { ProcessName = Application.Package, Importance = ProcessImportance } };

        public class RunningAppProcessInfo : Java.Lang.Object
        {
            public Importance Importance { get; set; }

            public string ProcessName { get; set; }
        }
    }

    [AttributeUsage(AttributeTargets.Class)]
    public sealed class ActivityAttribute : Attribute
    {
        public ConfigChanges ConfigurationChanges { get; set; }

        public bool MainLauncher { get; set; }

        public bool NoHistory { get; set; }

        public string Theme { get; set; }
    }

    [AttributeUsage(AttributeTargets.Class)]
    public sealed class ServiceAttribute : Attribute
    {
        public bool Exported { get; set; }
    }

    [AttributeUsage(AttributeTargets.Class, AllowMultiple = true)]
    public sealed class IntentFilterAttribute : Attribute
    {
        public IntentFilterAttribute(string[] actions)
        {
            Actions = actions;
        }

        public string[] Actions { get; }
    }

    public enum AlarmType
    {
        RtcWakeup = 0,
    }

    // Alarms are timers that send their PendingIntent when due; setting the same PendingIntent again replaces the alarm.
    public sealed class AlarmManager : Java.Lang.Object
    {
        private static readonly Dictionary<PendingIntent, Timer> alarms = new Dictionary<PendingIntent, Timer>();

        internal AlarmManager(Context context)
        {
        }

        public void Set(AlarmType type, long triggerAtMillis, PendingIntent operation)
        {
            var due = DateTimeOffset.FromUnixTimeMilliseconds(triggerAtMillis) - DateTimeOffset.UtcNow;
            // Android treats set() as inexact from API 19 and may deliver it later. This stub
            // fires at the given moment, and a time already past gives a zero delay, so it fires
            // at once.
            var dueMs = (long)Math.Min(Math.Max(due.TotalMilliseconds, 0), uint.MaxValue - 1L);
            lock (alarms)
            {
                Cancel(operation);
                Timer timer = null;
                timer = new Timer(_ =>
                {
                    lock (alarms)
                    {
                        if (!alarms.TryGetValue(operation, out var t) || t != timer)
                            return;
                        alarms.Remove(operation);
                    }
                    timer.Dispose();
                    operation.Send();
                });
                alarms[operation] = timer;
                timer.Change(dueMs, Timeout.Infinite);
            }
            Console.WriteLine("alarm: " + DateTimeOffset.FromUnixTimeMilliseconds(triggerAtMillis).ToString("u") + " " + operation.Intent);
        }

        public void Cancel(PendingIntent operation)
        {
            lock (alarms)
            {
                if (alarms.TryGetValue(operation, out var timer))
                {
                    timer.Dispose();
                    alarms.Remove(operation);
                }
            }
        }
    }

    [Flags]
    public enum PendingIntentFlags
    {
        UpdateCurrent = 0x08000000,
        OneShot = 0x40000000,
    }

    // One PendingIntent per (kind, request code, intent without extras), as on Android; UpdateCurrent
    // puts the new intent's extras in place. Send() is what tapping a notification or an alarm does.
    public sealed class PendingIntent : Java.Lang.Object
    {
        private static readonly List<PendingIntent> all = new List<PendingIntent>();
        private readonly Context context;
        private readonly bool broadcast;
        private readonly int requestCode;
        private readonly PendingIntentFlags flags;

        private PendingIntent(Context context, bool broadcast, int requestCode, Intent intent, PendingIntentFlags flags)
        {
            this.context = context ?? Application.Context;
            this.broadcast = broadcast;
            this.requestCode = requestCode;
            this.flags = flags;
            Intent = intent;
        }

        public Intent Intent { get; private set; }

        public static PendingIntent GetActivity(Context context, int requestCode, Intent intent, PendingIntentFlags flags) =>
            Get(context, false, requestCode, intent, flags);

        public static PendingIntent GetBroadcast(Context context, int requestCode, Intent intent, PendingIntentFlags flags) =>
            Get(context, true, requestCode, intent, flags);

        private static PendingIntent Get(Context context, bool broadcast, int requestCode, Intent intent, PendingIntentFlags flags)
        {
            lock (all)
            {
                var existing = all.FirstOrDefault(p => p.broadcast == broadcast && p.requestCode == requestCode && p.Intent.FilterEquals(intent));
                if (existing != null)
                {
                    if ((flags & PendingIntentFlags.UpdateCurrent) != 0)
                        existing.Intent = intent;
                    return existing;
                }
                var created = new PendingIntent(context, broadcast, requestCode, intent, flags);
                all.Add(created);
                return created;
            }
        }

        public void Send()
        {
            // A one-shot intent only leaves the registry here, so a later Get creates a new one.
            // Unlike Android, which fails any further send of a one-shot PendingIntent, sending
            // this same object again still works.
            if ((flags & PendingIntentFlags.OneShot) != 0)
                lock (all)
                    all.Remove(this);
            if (broadcast)
                context.SendBroadcast(Intent);
            else
                context.StartActivity(Intent);
        }

        internal static void Reset()
        {
            lock (all)
                all.Clear();
        }
    }

    [Flags]
    public enum NotificationDefaults
    {
        Vibrate = 2,
    }

    public enum NotificationPriority
    {
        Default = 0,
    }

    public enum NotificationImportance
    {
        Low = 2,
        Default = 3,
        High = 4,
    }

    public class NotificationChannel : Java.Lang.Object
    {
        public NotificationChannel(string id, string name, NotificationImportance importance)
        {
            Id = id;
            Name = name;
            Importance = importance;
        }

        public string Id { get; }

        public string Name { get; }

        public NotificationImportance Importance { get; }

        public string Description { get; set; }
    }

    // What a Notification.Builder recorded.
    public class Notification : Java.Lang.Object
    {
        internal Notification()
        {
        }

        public string ChannelId { get; internal set; }

        public string Title { get; internal set; }

        public string Text { get; internal set; }

        public PendingIntent ContentIntent { get; internal set; }

        public bool AutoCancel { get; internal set; }

        public int SmallIcon { get; internal set; }

        public Bitmap LargeIcon { get; internal set; }

        public int? Color { get; internal set; }

        public bool Colorized { get; internal set; }

        public Android.Net.Uri Sound { get; internal set; }

        public long[] Vibrate { get; internal set; }

        public NotificationDefaults Defaults { get; internal set; }

        public int Priority { get; internal set; }

        public class Builder : Java.Lang.Object
        {
            private readonly Notification n = new Notification();

            public Builder(Context context)
            {
            }

            public Builder(Context context, string channelId)
            {
                n.ChannelId = channelId;
            }

            public Builder SetVibrate(long[] pattern) => Set(() => n.Vibrate = pattern);

            public Builder SetDefaults(NotificationDefaults defaults) => Set(() => n.Defaults = defaults);

            public Builder SetPriority(int priority) => Set(() => n.Priority = priority);

            public Builder SetSound(Android.Net.Uri sound) => Set(() => n.Sound = sound);

            public Builder SetContentTitle(string title) => Set(() => n.Title = title);

            public Builder SetContentText(string text) => Set(() => n.Text = text);

            public Builder SetAutoCancel(bool autoCancel) => Set(() => n.AutoCancel = autoCancel);

            public Builder SetContentIntent(PendingIntent intent) => Set(() => n.ContentIntent = intent);

            public Builder SetColor(int argb) => Set(() => n.Color = argb);

            public Builder SetColorized(bool colorize) => Set(() => n.Colorized = colorize);

            public Builder SetSmallIcon(int icon) => Set(() => n.SmallIcon = icon);

            public Builder SetLargeIcon(Bitmap icon) => Set(() => n.LargeIcon = icon);

            public Notification Build() => (Notification)n.MemberwiseClone();

            private Builder Set(Action action)
            {
                action();
                return this;
            }
        }
    }

    // Keeps the posted notifications by (tag, id) and the created channels; from API 26 a
    // notification whose channel was not created is dropped, as on Android.
    public sealed class NotificationManager : Java.Lang.Object
    {
        internal static readonly NotificationManager Instance = new NotificationManager();
        private static readonly List<StatusBarNotification> active = new List<StatusBarNotification>();
        private static readonly Dictionary<string, NotificationChannel> channels = new Dictionary<string, NotificationChannel>();

        public IList<NotificationChannel> NotificationChannels
        {
            get { lock (active) return channels.Values.ToList(); }
        }

        public void CreateNotificationChannel(NotificationChannel channel)
        {
            lock (active)
                channels[channel.Id] = channel;
            Console.WriteLine("notification channel: " + channel.Id + " " + channel.Name);
        }

        public void Notify(string tag, int id, Notification notification)
        {
            lock (active)
            {
                if ((int)Build.VERSION.SdkInt >= 26 && (notification.ChannelId == null || !channels.ContainsKey(notification.ChannelId)))
                {
                    Console.WriteLine("notification dropped (no channel \"" + notification.ChannelId + "\"): " + notification.Title + " - " + notification.Text);
                    return;
                }
                active.RemoveAll(n => n.Tag == tag && n.Id == id);
                active.Add(new StatusBarNotification(tag, id, notification));
            }
            Console.WriteLine("notification: " + notification.Title + " - " + notification.Text);
        }

        public void Cancel(string tag, int id)
        {
            lock (active)
                active.RemoveAll(n => n.Tag == tag && n.Id == id);
            Console.WriteLine("notification cancelled: " + tag + " " + id);
        }

        public void CancelAll()
        {
            lock (active)
                active.Clear();
            Console.WriteLine("notifications cancelled");
        }

        public StatusBarNotification[] GetActiveNotifications()
        {
            lock (active)
                return active.ToArray();
        }

        internal static void Reset()
        {
            lock (active)
            {
                active.Clear();
                channels.Clear();
            }
        }
    }

    // Printed when shown; AlertDialog.LastShown with PressButton/ChooseItem stands for the user's tap.
    public class AlertDialog : Java.Lang.Object, IDialogInterface
    {
        private readonly List<KeyValuePair<string, EventHandler<DialogClickEventArgs>>> buttons = new List<KeyValuePair<string, EventHandler<DialogClickEventArgs>>>();
        private IDialogInterfaceOnClickListener itemsListener;
        private IDialogInterfaceOnMultiChoiceClickListener multiChoiceListener;

        private AlertDialog()
        {
        }

        public static AlertDialog LastShown { get; internal set; }

        public string Title { get; private set; }

        public string Message { get; private set; }

        public string[] Items { get; private set; }

        // The check marks of a multi-choice list (null for other dialogs).
        public bool[] CheckedItems { get; private set; }

        public IList<string> ButtonTexts => buttons.Select(b => b.Key).ToList();

        public bool IsShowing { get; private set; }

        // False when the user cannot close the dialog with the back key (not used by PressButton).
        public bool Cancelable { get; private set; } = true;

        public event EventHandler DismissEvent;

        public void SetButton(string text, EventHandler<DialogClickEventArgs> handler)
        {
            AddButton(text, handler);
        }

        public void Show()
        {
            IsShowing = true;
            LastShown = this;
            Console.WriteLine("dialog: " + Title);
            if (!string.IsNullOrEmpty(Message))
                Console.WriteLine("  " + Message);
            for (int i = 0; Items != null && i < Items.Length; i++)
                Console.WriteLine("  [" + i + "] " + (CheckedItems != null ? (CheckedItems[i] ? "(x) " : "( ) ") : "") + Items[i]);
            if (buttons.Count > 0)
                Console.WriteLine("  buttons: " + string.Join(" | ", ButtonTexts));
        }

        public void Cancel()
        {
            Dismiss();
        }

        public void Dismiss()
        {
            if (!IsShowing)
                return;
            IsShowing = false;
            DismissEvent?.Invoke(this, EventArgs.Empty);
        }

        // Taps the button with this text: runs its handler, then closes the dialog.
        public void PressButton(string text)
        {
            var index = buttons.FindIndex(b => b.Key == text);
            if (index < 0)
                throw new ArgumentException("The dialog has no button \"" + text + "\"");
            // Which is -1 for the first button added, -2 for the second and so on, by order of
            // adding. Android fixes it by kind (positive -1, negative -2), so here a negative
            // button added before the positive one reports -1.
            buttons[index].Value?.Invoke(this, new DialogClickEventArgs(-1 - index));
            Dismiss();
        }

        // Taps a list item: a multi-choice item toggles its check mark; a plain item is reported and closes the dialog.
        public void ChooseItem(int position)
        {
            if (Items == null || position < 0 || position >= Items.Length)
                throw new ArgumentOutOfRangeException(nameof(position));
            if (CheckedItems != null)
            {
                CheckedItems[position] = !CheckedItems[position];
                multiChoiceListener?.OnClick(this, position, CheckedItems[position]);
                return;
            }
            itemsListener?.OnClick(this, position);
            Dismiss();
        }

        private void AddButton(string text, EventHandler<DialogClickEventArgs> handler)
        {
            buttons.Add(new KeyValuePair<string, EventHandler<DialogClickEventArgs>>(text, handler));
        }

        public class Builder : Java.Lang.Object
        {
            private readonly AlertDialog dialog = new AlertDialog();

            public Builder(Context context)
            {
            }

            public Builder SetTitle(string title)
            {
                dialog.Title = title;
                return this;
            }

            public Builder SetMessage(string message)
            {
                dialog.Message = message;
                return this;
            }

            public Builder SetCancelable(bool cancelable)
            {
                dialog.Cancelable = cancelable;
                return this;
            }

            public Builder SetItems(string[] items, IDialogInterfaceOnClickListener listener)
            {
                dialog.Items = items;
                dialog.itemsListener = listener;
                return this;
            }

            public Builder SetMultiChoiceItems(string[] items, bool[] checkedItems, IDialogInterfaceOnMultiChoiceClickListener listener)
            {
                dialog.Items = items;
                dialog.CheckedItems = checkedItems != null ? (bool[])checkedItems.Clone() : new bool[items.Length];
                dialog.multiChoiceListener = listener;
                return this;
            }

            public Builder SetPositiveButton(string text, EventHandler<DialogClickEventArgs> handler)
            {
                dialog.AddButton(text, handler);
                return this;
            }

            public Builder SetNegativeButton(string text, EventHandler<DialogClickEventArgs> handler)
            {
                dialog.AddButton(text, handler);
                return this;
            }

            /// <summary>
            /// Each call returns the same dialog with its buttons and state, unlike Android, which
            /// builds a new dialog on every Create.
            /// </summary>
            public AlertDialog Create() => dialog;
        }
    }
}

namespace Android.Service.Notification
{
    public class StatusBarNotification : Java.Lang.Object
    {
        internal StatusBarNotification(string tag, int id, Android.App.Notification notification)
        {
            Tag = tag;
            Id = id;
            Notification = notification;
        }

        public string Tag { get; }

        public int Id { get; }

        /// <summary>
        /// This is always true here, whereas Android reports false for ongoing notifications.
        /// </summary>
        public bool IsClearable => true;

        public Android.App.Notification Notification { get; }
    }
}
