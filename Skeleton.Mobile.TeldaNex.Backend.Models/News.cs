using System;

namespace Skeleton.Mobile.TeldaNex.Backend.Models
{
    /// <summary>
    /// Represent local news item that user gets in the app.
    /// </summary>
    public class News
    {
        public int Id { get; set; }
        public string Title { get; set; }
        public DateTime? Date { get; set; }
        public string Perex { get; set; }
        public int? DocumentId { get; set; }
        public string DocumentHash { get; set; }
        public int CustomPageId { get; set; } 
    }
}
