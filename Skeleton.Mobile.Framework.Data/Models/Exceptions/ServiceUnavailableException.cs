/*
 * Carries a server response as its message; AbsManager.HandleException raises
 * ServerUnavailableError for it.
 */
namespace Skeleton.Mobile.Framework.Data.Models.Exceptions {
    public class ServiceUnavailableException : System.Exception {
        public ServiceUnavailableException(string response) : base(response) { }
    }
}
