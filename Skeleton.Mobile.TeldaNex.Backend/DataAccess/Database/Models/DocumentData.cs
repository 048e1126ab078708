/*
 * SQLite row linking a document URL to a Guid string and its last-use time, under an
 * auto-incremented key.
 */
using SQLite;
using System;

namespace Skeleton.Mobile.TeldaNex.Backend.DataAccess.Database.Models
{
    class DocumentData
    {
        [PrimaryKey, AutoIncrement]
        public int DocumentDataId { get; set; }
        public string DocumentUrl { get; set; }
        public string Guid { get; set; }
        public DateTime LastUsed { get; set; }
    }
}
