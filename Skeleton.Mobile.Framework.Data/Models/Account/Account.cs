/*
 * The signed-in user's account as the server sends it in the private data (XML).
 */
namespace Skeleton.Mobile.Framework.Data.Models.Account
{
    public class Account
    {
        public int Id { get; set; }
        public string Login { get; set; }
        public string FirstName { get; set; }
        public string LastName { get; set; }
        /// <summary>
        /// The absolute URL of the user's photo.
        /// </summary>
        public string Photo { get; set; }
    }
}
