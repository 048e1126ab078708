/*
 * Cancels Android notifications, either all of them or those whose tag encodes a given type and an
 * optional entity id. Tags are built by GetTagString and parsed back by TagData. A notification
 * therefore has to be posted with such a tag for selective removal to find it.
 */
using System;
using System.Linq;
using Android.Service.Notification;
using Skeleton.Mobile.Framework.Device.Notifications;

namespace Skeleton.Mobile.Framework.Device.Droid.Notifications
{
    public class NotificationsManager : AbsNotificationsManager, ContextTools.IContextTool
    {
        private Android.Content.Context context;      

        public NotificationsManager(Android.Content.Context context)
        {
            this.context = context;            
        }
        public void RefreshContext(Android.Content.Context context)
        {
            this.context = context;
        }

        public override void RemoveAllNotifications()
        {
            // The application context is used here, not the stored one, so removal does not depend
            // on RefreshContext.
            var notificationManager = (Android.App.NotificationManager)Android.App.Application.Context.GetSystemService(Android.Content.Context.NotificationService);
            notificationManager.CancelAll();
        }
        public override void RemoveNotification(string type, int? entityId)
        {
            // Active notifications can only be listed from API 23 (M) on, so older devices lose
            // every notification instead of only the matching ones.
            if (Android.OS.Build.VERSION.SdkInt < Android.OS.BuildVersionCodes.M)
            {                
                RemoveAllNotifications();                 
            }
            else
            {
                var notificationManager = (Android.App.NotificationManager)Android.App.Application.Context.GetSystemService(Android.Content.Context.NotificationService);
                StatusBarNotification[] notifications = notificationManager.GetActiveNotifications(); 
                if (notifications != null)
                {                          
                    foreach (StatusBarNotification n in notifications)
                    {
                        var tag = new TagData(n.Tag);
                        if (n.IsClearable && tag.Type == type.ToString())
                        {
                            // A null entityId removes every clearable notification of the type.
                            // Otherwise only the one carrying that entity id is removed. Untagged
                            // notifications parse to a null Type and never match.
                            if (entityId != null && tag.EntityId == entityId || entityId == null)
                            {
                                notificationManager.Cancel(n.Tag, n.Id);
                            }
                        }                            
                    }
                }
            }            
        }
        public string GetTagString(int id, string type, int? entityId)
        {
            return new TagData(id, type, entityId).ToString();
        }
    }
    /// <summary>
    /// Example: TagData(5, "chat", 42) formats as "5|chat|42", and without an entity id it formats
    /// as "5|chat".
    /// </summary>
    class TagData
    {
        const char DELIMITER = '|';
        public int ID { get; set; }
        public string Type { get; set; }
        public int? EntityId { get; set; }

        /// <summary>
        /// Parsing is lenient. An empty or whitespace tag leaves ID at 0 and Type and EntityId
        /// null. A non-numeric first part leaves ID at 0, and a non-numeric third part leaves
        /// EntityId null.
        /// </summary>
        public TagData(string tag)
        {
            if (!string.IsNullOrWhiteSpace(tag))
            {
                string[] parts = tag.Split(DELIMITER);
                if (parts.Length > 2 && !string.IsNullOrEmpty(parts[2]) && int.TryParse(parts[2], out int enId))
                    EntityId = enId;
                if (parts.Length > 1)
                    Type = parts[1];
                if (int.TryParse(parts[0], out int id))
                    ID = id;
            }
        }
        public TagData(int id, string type, int? entityId)
        {
            ID = id;
            Type = type;
            EntityId = entityId;
        }
        public override string ToString()
        {
            string[] prts;
            if (EntityId.HasValue)
                prts = new string[] { ID.ToString(), Type, EntityId.Value.ToString() };
            else
                prts = new string[] { ID.ToString(), Type };
            return string.Join(DELIMITER.ToString(), prts);
        }
    }
}
