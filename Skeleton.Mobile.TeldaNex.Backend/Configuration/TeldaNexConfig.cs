/*
 * Implements the framework configuration interface with the application id and a DateLogoutInUTC
 * flag whose getter always returns true.
 */
using Skeleton.Mobile.Framework.Data.Interfaces;

namespace Skeleton.Mobile.TeldaNex.Backend.Configuration
{
    public class TeldaNexConfig : IConfig
    {
        public const string ApplicationId = "TeldaNex";

        public bool DateLogoutInUTC
        {
            get
            {
                return true;
            }
        }
    }
}
