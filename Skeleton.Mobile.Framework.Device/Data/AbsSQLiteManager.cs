namespace Skeleton.Mobile.Framework.Device.Data
{
    public abstract class AbsSQLiteManager
    {
        /// <summary>
        /// The platform folder that holds the bundled database files.
        /// </summary>
        protected abstract string ResourceDatabaseFolder { get; }
    }
}
