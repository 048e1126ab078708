/*
 * A notification stored as raw JSON text, with optional received, resent and sent times and an
 * optional ID.
 */
using System;

namespace Skeleton.Mobile.Framework.Data.Models.Notification
{
    public class JsonNotification
    {
        public string JsonContent { get; set; }
        public DateTime? Received { get; set; }
        public DateTime? Resent { get; set; }
        public DateTime? Sent { get; set; }
        public int? Id { get; set; }
    }
}
