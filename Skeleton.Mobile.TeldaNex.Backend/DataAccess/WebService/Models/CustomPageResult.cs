/*
 * One custom page from the web service: id, display name, URL and optional update time; ToString
 * prints all four fields.
 */
using System;

namespace Skeleton.Mobile.TeldaNex.Backend.DataAccess.WebService.Models
{
    class CustomPageResult
    {
        public int ID { get; set; }
        public string DisplayName { get; set; }
        public string Url { get; set; }
        public DateTime? DateUpdate { get; set; }

        public override string ToString()
        {
            return string.Format("CustomPageResult - ID: {0}, DisplayName: {1}, Url: {2}, DateUpdate: {3}", ID, DisplayName, Url, DateUpdate);
        }
    }
}
