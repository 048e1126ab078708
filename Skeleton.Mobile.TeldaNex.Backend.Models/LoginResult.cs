/*
 * Reports a login outcome: success, whether data was refreshed, and whether older data was loaded.
 */
namespace Skeleton.Mobile.TeldaNex.Backend.Models
{
    public class LoginResult
    {
        public bool LoginSuccess { get; set; }

        public bool DataUpdated { get; set; }

        public bool LoadedOldData { get; set; }
    }
}
