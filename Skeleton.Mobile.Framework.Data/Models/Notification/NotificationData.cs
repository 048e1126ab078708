/*
 * A notification model shared by both platforms, plus platform-specific options: the Android
 * channel, color and icons, and the iOS sound. The string constants are key names that correspond
 * to these properties. The exception is content-available, which has no matching property in this
 * class. NotificationType records the kind of notification.
 */
using System;

namespace Skeleton.Mobile.Framework.Data.Models.Notification
{
    public class NotificationData
    {
        public const string IdKey = "ID";
        public const string TitleKey = "Title";
        public const string MessageKey = "Message";
        public const string UrlKey = "Url";
        public const string ContentAvailableKey = "content-available";
        public const string ChannelIdKey = "ChannelId";
        public const string ColorKey = "Color";
        public const string SmallIconKey = "SmallIcon";
        public const string LargeIconKey = "LargeIcon";
        public const string SoundKey = "sound";

        public NotificationData()
        { }

        /// <summary>
        /// This constructor leaves NotificationType and all the platform options at their default
        /// values.
        /// </summary>
        public NotificationData(int id, string title, string message, string url, DateTime date)
        {
            Id = id;
            Title = title;
            Message = message;
            Url = url;
            Date = date;
        }

        public int Id { get; set; }
        public string Title { get; set; }
        public string Message { get; set; }
        public string Url { get; set; }
        public DateTime Date { get; set; }

        public NotificationTypes NotificationType { get; set; }

        // Android options
        public string ChannelId { get; set; }
        /// <summary>
        /// Color is nullable so that an unset color can be told apart from a color value of 0.
        /// </summary>
        public int? Color { get; set; }
        public string SmallIcon { get; set; }
        public string LargeIcon { get; set; }

        // iOS options
        public string Sound { get; set; }
    }
}
