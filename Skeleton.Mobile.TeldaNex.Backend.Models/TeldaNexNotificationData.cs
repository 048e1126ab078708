/*
 * Extends the framework notification data with a message type and an optional entity ID.
 */
using System;
using Skeleton.Mobile.Framework.Data.Models.Notification;

namespace Skeleton.Mobile.TeldaNex.Backend.Models
{
    public class TeldaNexNotificationData : NotificationData
    {

        /// <summary>
        /// The key for the entity ID is the text ObjectId, not the property name EntityId.
        /// </summary>
        public const string EntityIdKey = "ObjectId"; 
        public const string MessageTypeKey = "MessageType";

        /// <summary>
        /// Leaves every property at its default value.
        /// </summary>
        public TeldaNexNotificationData() { }

        /// <summary>
        /// Sets the inherited Id, Title, Message, Url and Date along with the two added properties;
        /// entityId stays null when it is omitted.
        /// </summary>
        public TeldaNexNotificationData(int id, string title, string message, string url, DateTime date, NotificationMessageType messageType, int? entityId = null)
        {
            Id = id;
            Title = title;
            Message = message;
            Url = url;
            Date = date;
            MessageType = messageType;
            EntityId = entityId;  
        }

        public NotificationMessageType MessageType { get; set; }
        public int? EntityId { get; set; }
    }

    public enum NotificationMessageType
    {
        /// <summary>
        /// Event is the only member, so it is also the default for MessageType.
        /// </summary>
        Event
    }
}
