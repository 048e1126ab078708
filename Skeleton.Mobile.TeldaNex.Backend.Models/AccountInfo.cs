/*
 * Pairs private data with the source it came from: real, cached, or none.
 */
using Skeleton.Mobile.Framework.Data.Models.Account;

namespace Skeleton.Mobile.TeldaNex.Backend.Models
{
    public class AccountInfo
    { 
        public AcountDataSource Source { get; set; }
        public PrivateData PrivateData { get; set; }
    }

    public enum AcountDataSource
    {
        Real,
        Cached,
        None
    }
}
