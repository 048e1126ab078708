// Stand-in for the Firebase Cloud Messaging bindings (Firebase.Iid, Firebase.Messaging) and ShortcutBadger: a per-device token, message delivery to the app's messaging service, a badge count.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Security.Cryptography;
using Android.App;
using Android.Content;

namespace Firebase.Iid
{
    public sealed class FirebaseInstanceId : Java.Lang.Object
    {
        private static readonly object sync = new object();

        private FirebaseInstanceId()
        {
        }

        public static FirebaseInstanceId Instance { get; } = new FirebaseInstanceId();

        // Made once per device folder (random, kept in firebase/token) and the same ever after.
        public string Token
        {
            get
            {
                lock (sync)
                {
                    // Unlike the real getter, which can return null until a token has been
                    // generated, this one always returns a token at once, made on first read and
                    // kept in a file under the device folder.
                    var file = Path.Combine(Application.DevicePath("firebase"), "token");
                    if (!File.Exists(file))
                    {
                        var id = Convert.ToBase64String(RandomNumberGenerator.GetBytes(8)).TrimEnd('=').Replace('+', '-').Replace('/', '_');
                        var secret = Convert.ToBase64String(RandomNumberGenerator.GetBytes(100)).TrimEnd('=').Replace('+', '-').Replace('/', '_');
                        File.WriteAllText(file, id + ":APA91b" + secret);
                    }
                    return File.ReadAllText(file);
                }
            }
        }
    }

    public class FirebaseInstanceIdService : Service
    {
        public virtual void OnTokenRefresh()
        {
        }
    }
}

namespace Firebase.Messaging
{
    public class RemoteMessage : Java.Lang.Object
    {
        public RemoteMessage(IDictionary<string, string> data, string from = null, long sentTime = 0)
        {
            Data = new Dictionary<string, string>(data);
            From = from;
            SentTime = sentTime;
        }

        public IDictionary<string, string> Data { get; }

        public string From { get; }

        // Milliseconds since the Unix epoch.
        public long SentTime { get; }
    }

    public class FirebaseMessagingService : Service
    {
        public virtual void OnMessageReceived(RemoteMessage message)
        {
        }

        // What the system does with an incoming message: create the app's service that filters
        // com.google.firebase.MESSAGING_EVENT and call its OnMessageReceived. Returns that service.
        public static FirebaseMessagingService Deliver(RemoteMessage message)
        {
            var type = AppDomain.CurrentDomain.GetAssemblies()
                .Where(a => !a.IsDynamic)
                .SelectMany(a =>
                {
                    try
                    {
                        return a.GetTypes();
                    }
                    catch (ReflectionTypeLoadException e)
                    {
                        return e.Types.Where(t => t != null).ToArray();
                    }
                })
                .FirstOrDefault(t => typeof(FirebaseMessagingService).IsAssignableFrom(t) && !t.IsAbstract && !t.ContainsGenericParameters
                    && t.GetCustomAttributes<IntentFilterAttribute>(true).Any(f => f.Actions.Contains("com.google.firebase.MESSAGING_EVENT")));
            if (type == null)
                throw new InvalidOperationException("No service handles com.google.firebase.MESSAGING_EVENT");
            var service = (FirebaseMessagingService)Activator.CreateInstance(type, true);
            service.OnMessageReceived(message);
            return service;
        }
    }
}

namespace ME.Leolin.Shortcutbadger
{
    public static class ShortcutBadger
    {
        // The launcher badge's current count.
        public static int Count { get; internal set; }

        public static bool ApplyCount(Context context, int badgeCount)
        {
            // Always returns true after storing the count and writing it to the console, whereas
            // the real library returns false when the launcher does not support badges.
            Count = badgeCount;
            Console.WriteLine("badge: " + badgeCount);
            return true;
        }
    }
}
