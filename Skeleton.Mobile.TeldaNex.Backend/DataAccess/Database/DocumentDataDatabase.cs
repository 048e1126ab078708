/*
 * Adds document queries to the editable SQLite repository: stamping a row's local last-use time,
 * finding a row by URL, and listing rows used before a cutoff.
 */
using Skeleton.Mobile.TeldaNex.Backend.DataAccess.Database.Models;
using System;
using System.Collections.Generic;
using System.Linq;

namespace Skeleton.Mobile.TeldaNex.Backend.DataAccess.Database
{
    class DocumentDataDatabase : TeldaNexDatabase<DocumentData>
    {
        public void UpdateUsage(DocumentData document)
        {
            document.LastUsed = DateTime.Now;
            UpdateItem(document);
        }

        public DocumentData GetItem(string documentUrl)
        {
            // Filters all rows in memory; returns null when no row matches.
            return GetItems().Where(item => item.DocumentUrl == documentUrl).FirstOrDefault();
        }

        public List<DocumentData> GetUnusedItems(DateTime date)
        {
            return GetItems().Where(item => item.LastUsed < date).ToList();
        }
    }
}
