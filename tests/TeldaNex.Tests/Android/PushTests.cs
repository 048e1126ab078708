/*
 * Drives the Android push services through small subclasses and checks what the platform and the
 * server end up holding. Each test builds a service by hand and hands it a RemoteMessage. Receive
 * registers a completion source under the message Title, and the subclass's LoadNotificationData
 * completes it once the base has parsed the data. The test then polls the server's confirmations
 * file and the active notifications. The static Factory, Show flag and Parsed map are shared by
 * every instance of the closed PushService type, so the constructor sets Factory per test and the
 * tests put Show, the SDK level and the screen state back in finally blocks.
 */
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Threading.Tasks;
using Android.App;
using Android.Content;
using Android.OS;
using Firebase.Iid;
using Firebase.Messaging;
using Skeleton.Mobile.Framework.Controls.Droid.PushNotification.Services;
using Skeleton.Mobile.Framework.Data.Configuration;
using Skeleton.Mobile.Framework.Data.Models.Notification;
using Skeleton.Mobile.Framework.Tools.Droid.Extensions;
using TeldaNex.Tests.Data;
using TeldaNex.Tests.Support;
using Xunit;
using CoreDevice = Skeleton.Mobile.Framework.Device.Device;

namespace TeldaNex.Tests.Droid
{
    /// <summary>
    /// F15: the push services base, with small subclasses in place of the app's, confirming to the server stand-in.
    /// </summary>
    [Collection("server")]
    public class PushTests
    {
        private readonly ServerFixture server;

        public PushTests(ServerFixture server)
        {
            this.server = server;
            // Statics of a generic class belong to each closed type, so this sets the factory only
            // for PushService<NotificationData>, the one type the tests build. xUnit makes a new
            // instance of the class per test, so each test sets it again from its fixture's
            // address.
            PushService<NotificationData>.Factory = TestConfigurationFactory.On(server.Address);
        }

        public class NewsActivity : Activity
        {
            /// <summary>
            /// Set when the notification's content intent starts this activity, so a test can read
            /// the extras and flags it was opened with.
            /// </summary>
            public static Intent Opened;

            protected override void OnCreate(Bundle savedInstanceState)
            {
                Opened = Intent;
            }
        }

        private class TokenService : FcmInstanceIdService
        {
            public static string Registered;

            protected override string SenderId => "";

            protected override string AppId => "F15";

            /// <summary>
            /// Joins app id and token with one space; TokenIsHandedToRegistration expects F15
            /// followed by the Firebase token.
            /// </summary>
            protected override void RegisterDevice(string appId, string token) => Registered = appId + " " + token;
        }

        /// <summary>
        /// Generic, so the host's Deliver, which looks for the app's own service, never picks it.
        /// </summary>
        private class PushService<T> : FcmMessagingService<T> where T : NotificationData
        {
            public static AbsConfigurationFactory Factory;
            public static bool Show = true;
            /// <summary>
            /// Keyed by message Title: Receive adds the entry before delivering the message and
            /// LoadNotificationData completes it. Each message in flight therefore needs its own
            /// title, and a repeated title replaces the earlier source.
            /// </summary>
            public static readonly ConcurrentDictionary<string, TaskCompletionSource<T>> Parsed = new ConcurrentDictionary<string, TaskCompletionSource<T>>();

            protected override Type MainActivityType => typeof(NewsActivity);

            protected override int DefaultNotificationSmallIconResource => 17;

            protected override int DefaultNotificationLargeIconResource => 18;

            protected override AbsConfigurationFactory ConfigurationFactory => Factory;

            protected override bool CanShowNotification(T data) => Show;

            protected override Task ProcessNotification(T data) => Task.CompletedTask;

            /// <summary>
            /// Lets the base parse the message, then passes the result to the waiting test and
            /// returns it unchanged. For the rejected messages in
            /// BadMessagesAreDroppedAndHiddenOnesConfirmed that result is null.
            /// </summary>
            protected override async Task<T> LoadNotificationData(RemoteMessage data)
            {
                var notification = await base.LoadNotificationData(data);
                // A Title that Receive never registered makes the indexer throw, and completing
                // the same source a second time throws as well.
                Parsed[data.Data["Title"]].SetResult(notification);
                return notification;
            }
        }

        /// <summary>
        /// Delivers one message and waits up to ten seconds for the parsed data; on time-out
        /// WaitAsync throws a TimeoutException and the test fails.
        /// </summary>
        private static Task<NotificationData> Receive(Dictionary<string, string> data)
        {
            var parsed = PushService<NotificationData>.Parsed[data["Title"]] = new TaskCompletionSource<NotificationData>();
            // The third argument is the sent time in milliseconds;
            // MessageIsShownOpenedAndConfirmed expects the parsed Date to be that same instant in
            // local time.
            new PushService<NotificationData>().OnMessageReceived(new RemoteMessage(data, "sender", 1700000000000));
            return parsed.Task.WaitAsync(TimeSpan.FromSeconds(10));
        }

        private bool Confirmed(int id)
        {
            var file = Path.Combine(server.StateFolder, "confirmations.txt");
            // The leading space anchors the whole id: a line ending in 11501 does not count as a
            // confirmation of 1501. A missing file means nothing is confirmed yet.
            return File.Exists(file) && File.ReadAllLines(file).Any(line => line.EndsWith(" " + id));
        }

        /// <summary>
        /// Finds the active notification tagged with the message ID. It is null while none is
        /// posted, and SingleOrDefault throws if two share the tag.
        /// </summary>
        private static Notification Shown(int id) =>
            ((NotificationManager)Application.Context.GetSystemService(Context.NotificationService)).GetActiveNotifications().SingleOrDefault(n => n.Tag == id.ToString())?.Notification;

        [Fact]
        public async Task TokenIsHandedToRegistration()
        {
            new TokenService().OnTokenRefresh();
            await FrameworkDroidTests.Until(() => TokenService.Registered != null);
            Assert.Equal("F15 " + FirebaseInstanceId.Instance.Token, TokenService.Registered);
        }

        [Fact]
        public async Task MessageIsShownOpenedAndConfirmed()
        {
            Application.Context.CreateNotificationChannel("news", "Zprávy", "");
            // A message can start the process: the service then creates the device for the app.
            CoreDevice.Instance = null;
            try
            {
                var data = await Receive(new Dictionary<string, string> { ["ID"] = "1501", ["Title"] = "F15 news", ["Message"] = "text", ["ChannelId"] = "news", ["Color"] = "#00FF00" });
                Assert.Equal((1501, "text", DateTimeOffset.FromUnixTimeMilliseconds(1700000000000).LocalDateTime), (data.Id, data.Message, data.Date));
                Assert.StartsWith("TeldaNex.Tests ", CoreDevice.Instance.CurrentAppManager.AppSignature);
                await FrameworkDroidTests.Until(() => Confirmed(1501));

                var shown = Shown(1501);
                // The colour #00FF00 comes back with full alpha, 0xFF00FF00 read as a signed int.
                // The small icon 17 is the subclass's DefaultNotificationSmallIconResource.
                Assert.Equal(("F15 news", "text", "news", unchecked((int)0xFF00FF00), true, 17), (shown.Title, shown.Text, shown.ChannelId, shown.Color, shown.Colorized, shown.SmallIcon));
                // Sending the content intent starts NewsActivity, which records its intent in
                // Opened for the next two assertions.
                shown.ContentIntent.Send();
                Assert.Equal(("1501", "F15 news", "text"), (NewsActivity.Opened.GetStringExtra("ID"), NewsActivity.Opened.GetStringExtra("Title"), NewsActivity.Opened.GetStringExtra("Message")));
                Assert.Equal(ActivityFlags.ClearTop, NewsActivity.Opened.Flags);

                // A message naming no channel is posted on one the app created.
                await Receive(new Dictionary<string, string> { ["ID"] = "1505", ["Title"] = "F15 no channel" });
                await FrameworkDroidTests.Until(() => Confirmed(1505));
                Assert.NotNull(Shown(1505));
            }
            finally
            {
                // Instance was cleared for this test, so the finally reads TestDevice.Shared
                // whatever the outcome, as the RendererTests constructor does before it uses the
                // device.
                _ = TestDevice.Shared;
            }
        }

        [Fact]
        public async Task BadMessagesAreDroppedAndHiddenOnesConfirmed()
        {
            // A missing ID, an ID that is no number and an unreadable colour each end with null
            // parsed data rather than an exception.
            Assert.Null(await Receive(new Dictionary<string, string> { ["Title"] = "F15 no id" }));
            Assert.Null(await Receive(new Dictionary<string, string> { ["ID"] = "abc", ["Title"] = "F15 not a number" }));
            Assert.Null(await Receive(new Dictionary<string, string> { ["ID"] = "1502", ["Title"] = "F15 bad colour", ["Color"] = "greenish" }));
            PushService<NotificationData>.Show = false;
            try
            {
                await Receive(new Dictionary<string, string> { ["ID"] = "1503", ["Title"] = "F15 hidden" });
                await FrameworkDroidTests.Until(() => Confirmed(1503));
                Assert.Null(Shown(1503));
                // The hidden message was confirmed even though nothing was posted; the message
                // rejected for its colour never was.
                Assert.False(Confirmed(1502));

                // A web message below API 26 needs no channel, sounds and vibrates, and wakes the screen.
                PushService<NotificationData>.Show = true;
                // N is below API 26. The finally block puts back P, the level the other tests run
                // at, even when an assertion fails.
                Build.VERSION.SdkInt = BuildVersionCodes.N;
                PowerManager.ScreenOn = false;
                await Receive(new Dictionary<string, string> { ["ID"] = "1504", ["Title"] = "F15 web", ["Url"] = "https://example.cz/news" });
                await FrameworkDroidTests.Until(() => Confirmed(1504));
                var shown = Shown(1504);
                Assert.Equal((Intent.ActionView, "https://example.cz/news"), (shown.ContentIntent.Intent.Action, shown.ContentIntent.Intent.Data.ToString()));
                Assert.Equal(("content://settings/system/notification_sound", NotificationDefaults.Vibrate), (shown.Sound.ToString(), shown.Defaults));
                Assert.True(PowerManager.ScreenOn);
            }
            finally
            {
                PushService<NotificationData>.Show = true;
                Build.VERSION.SdkInt = BuildVersionCodes.P;
                PowerManager.ScreenOn = true;
            }
        }
    }
}
