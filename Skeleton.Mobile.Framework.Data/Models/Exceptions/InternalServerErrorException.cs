/*
 * Carries a server response as its message; AbsManager.HandleException raises InternalServerError
 * for it and logs that message.
 */
namespace Skeleton.Mobile.Framework.Data.Models.Exceptions {
    public class InternalServerErrorException : System.Exception {
        public InternalServerErrorException(string response) : base(response) {}
    }
}
