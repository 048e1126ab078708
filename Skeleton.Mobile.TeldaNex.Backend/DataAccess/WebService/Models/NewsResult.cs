/*
 * One news item linked by ID_CustomPage to a custom page, with display name, Perex, URL, optional
 * document id, update time and document hash.
 */
using System;

namespace Skeleton.Mobile.TeldaNex.Backend.DataAccess.WebService.Models
{
    class NewsResult
    {
        public int ID { get; set; }
        public int ID_CustomPage { get; set; }
        public string DisplayName { get; set; }
        public string Perex { get; set; }
        public string Url { get; set; }
        public int? ID_Document { get; set; }
        public DateTime? DateUpdate { get; set; }
        public string DocumentHash { get; set; }
    }
}
