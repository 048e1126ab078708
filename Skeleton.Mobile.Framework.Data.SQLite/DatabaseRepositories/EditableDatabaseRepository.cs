/*
 * Reads and writes the table of T (sqlite-net mapping) in one database file. A writable repository
 * creates or updates the table when it is built; a read-only one expects it to exist.
 */
using System.Collections.Generic;

namespace Skeleton.Mobile.Framework.Data.SQLitePCL.DatabaseRepositories
{
    public class EditableDatabaseRepository<T> : DatabaseRepository where T : new()
    {
        public EditableDatabaseRepository(string dbName, bool readOnly) : base(dbName, readOnly)
        {
            if (!readOnly)
            {
                Connection.CreateTable<T>();
            }
        }

        public List<T> GetItems()
        {
            return Connection.Table<T>().ToList();
        }

        /// <summary>
        /// Returns the number of rows added; an AutoIncrement key is set on the item.
        /// </summary>
        public int InsertItem(T item)
        {
            return Connection.Insert(item);
        }

        public int UpdateItem(T item)
        {
            return Connection.Update(item);
        }

        /// <summary>
        /// Deletes the items by primary key in one transaction and returns the number deleted.
        /// </summary>
        public int DeleteItems(List<T> items)
        {
            int count = 0;
            var connection = Connection;
            connection.RunInTransaction(() =>
            {
                foreach (var item in items)
                {
                    count += connection.Delete(item);
                }
            });
            return count;
        }
    }
}
