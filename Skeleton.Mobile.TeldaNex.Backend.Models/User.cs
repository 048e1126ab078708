namespace Skeleton.Mobile.TeldaNex.Backend.Models
{
    /// <summary>
    /// The signed-in user as the app shows it.
    /// </summary>
    public class User
    {
        public int Id { get; set; }
        public string Login { get; set; }
        public string FirstName { get; set; }
        public string Lastname { get; set; }
        public byte[] Photo { get; set; }

        public string DisplayName => (FirstName + " " + Lastname).Trim();
    }
}
