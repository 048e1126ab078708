/*
 * Opens sqlite-net connections to database files in the device's internal storage and keeps one
 * open connection per file and mode for the whole process. Commit closes every cached connection,
 * which writes everything out; the next use opens the file again.
 */
using System.Collections.Generic;
using SQLite;

namespace Skeleton.Mobile.Framework.Data.SQLite
{
    internal static class DatabaseConnections
    {
        private static readonly object sync = new object();
        private static readonly Dictionary<string, SQLiteConnection> connections = new Dictionary<string, SQLiteConnection>();

        /// <summary>
        /// The connection to the file dbName in internal storage; a read-only one does not create
        /// the file.
        /// </summary>
        public static SQLiteConnection Get(string dbName, bool readOnly)
        {
            lock (sync)
            {
                string key = dbName + (readOnly ? "|r" : "|w");
                if (!connections.TryGetValue(key, out SQLiteConnection connection))
                {
                    var file = Device.Device.Instance.GetInternalFileManager(dbName);
                    var flags = SQLiteOpenFlags.FullMutex | (readOnly ? SQLiteOpenFlags.ReadOnly : SQLiteOpenFlags.ReadWrite | SQLiteOpenFlags.Create);
                    if (!readOnly)
                    {
                        file.CreateDirectory();
                    }
                    connection = new SQLiteConnection(file.AbsolutePath, flags);
                    connections[key] = connection;
                }
                return connection;
            }
        }

        public static void Commit()
        {
            lock (sync)
            {
                foreach (var connection in connections.Values)
                {
                    connection.Close();
                }
                connections.Clear();
            }
        }
    }
}
