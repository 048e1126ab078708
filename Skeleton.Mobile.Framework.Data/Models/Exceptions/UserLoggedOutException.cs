/*
 * Carries a server response as its message; AbsManager raises UserLoggedOutError for it and
 * forwards it from connected managers.
 */
namespace Skeleton.Mobile.Framework.Data.Models.Exceptions {
    public class UserLoggedOutException : System.Exception {
        public UserLoggedOutException(string response) : base(response) { }
    }
}
