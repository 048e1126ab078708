/*
 * Global settings mirroring Configuration field by field, except that each refresh interval is a
 * whole number of minutes instead of a TimeSpan.
 */
namespace Skeleton.Mobile.TeldaNex.Backend.Models
{
    /// <summary>
    /// Represents global configuration for the app.
    /// </summary>
    public class XMLConfiguration
    {
        public int PublicUpdateTimeoutMinutes { get; set; }
        public int PrivateUpdateTimeoutMinutes { get; set; }
        public int CustomPagesUpdateTimeoutMinutes { get; set; }
        public int NewsUpdateTimeoutMinutes { get; set; }
        public int NewsCustomPagesUpdateTimeoutMinutes { get; set; }
        public string ForgottenPasswordLink { get; set; }
        public string ProjectName { get; set; }
        public int HomepageId { get; set; }
        /// <summary>
        /// Nullable, unlike HomepageId, so this homepage can be absent.
        /// </summary>
        public int? LoggedHomepageId { get; set; }
        public string Email { get; set; }
        public string Web { get; set; }
    }
}
