/*
 * Gives the database file name that TeldaNexDatabase hands to its base repository, and an empty
 * list of older database file names.
 */
namespace Skeleton.Mobile.TeldaNex.Backend.Configuration
{
    public static class DatabaseConfig
    {
        public const string DatabaseName_01 = "t4adb01.db3";
        private static readonly string[] oldDatabases = { };
        public static string[] OldDatabasesNames { get { return oldDatabases; } }
        public static string DatabaseName { get { return DatabaseName_01; } }
    }
}
