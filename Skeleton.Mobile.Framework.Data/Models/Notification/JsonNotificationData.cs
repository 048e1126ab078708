/*
 * Notification content that keeps its string ID together with the integer form parsed from it.
 */
using System;

namespace Skeleton.Mobile.Framework.Data.Models.Notification
{
    public class JsonNotificationData
    {
        public JsonNotificationData()
        { }
        public JsonNotificationData(string id, string title, string message, string url, DateTime date)
        {
            ID = id;
            Title = title;
            Message = message;
            Url = url;
            Date = date;
        }

        private string id;
        public string ID
        {
            get { return id; }
            set
            {
                id = value;
                // Int32.Parse throws on null or non-numeric text: "12" sets IDInt to 12, while "a"
                // throws a FormatException. The constructor assigns ID through this setter, so it
                // fails in the same way.
                IDInt = Int32.Parse(id);
            }
        }
        /// <summary>
        /// Because this has a public setter, it can also be assigned on its own without going
        /// through ID.
        /// </summary>
        public int IDInt { get; set; }
        public string Title { get; set; }
        public string Message { get; set; }
        public string Url { get; set; }
        public DateTime Date { get; set; }
        public bool DisplayNotification { get; set; }
    }
}
