/*
 * Base of the repositories over one SQLite database file in internal storage. The connection comes
 * from the process-wide cache; CommitDatabaseCache closes all cached connections.
 */
using SQLite;
using Skeleton.Mobile.Framework.Data.SQLite;

namespace Skeleton.Mobile.Framework.Data.SQLitePCL.DatabaseRepositories
{
    public abstract class DatabaseRepository
    {
        private readonly string dbName;
        private readonly bool readOnly;

        protected DatabaseRepository(string dbName, bool readOnly)
        {
            this.dbName = dbName;
            this.readOnly = readOnly;
        }

        protected SQLiteConnection Connection => DatabaseConnections.Get(dbName, readOnly);

        public static void CommitDatabaseCache()
        {
            DatabaseConnections.Commit();
        }
    }
}
