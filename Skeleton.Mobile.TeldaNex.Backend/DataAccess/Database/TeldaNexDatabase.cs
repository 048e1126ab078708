/*
 * Generic base that makes every repository of this app open the one database file named in
 * DatabaseConfig.
 */
using Skeleton.Mobile.TeldaNex.Backend.Configuration;
using Skeleton.Mobile.Framework.Data.SQLitePCL.DatabaseRepositories;

namespace Skeleton.Mobile.TeldaNex.Backend.DataAccess.Database
{
    class TeldaNexDatabase<T> : EditableDatabaseRepository<T> where T : new()
    {
        public TeldaNexDatabase() : base(DatabaseConfig.DatabaseName, false)
        {
        }
    }
}
