/*
 * A web service reply such as the login result: change flag, URL, optional date and code, and
 * message; ToString prints all five fields.
 */
using System;

namespace Skeleton.Mobile.TeldaNex.Backend.DataAccess.WebService.Models
{
    class WSResult
    {
        public bool IsChange { get; set; }
        public string Url { get; set; }
        public DateTime? Date { get; set; }
        public int? Code { get; set; }
        public string Message { get; set; }

        public override string ToString()
        {
            return string.Format("WSResult - IsChange: {0}, Url: {1}, Date: {2}, Code: {3}, Message: {4}", IsChange, Url, Date, Code, Message);
        }
    }
}
