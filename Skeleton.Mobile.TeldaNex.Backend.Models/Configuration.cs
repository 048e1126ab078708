/*
 * Global app settings with each refresh interval held as a TimeSpan, plus links, project name,
 * contact details and homepage IDs; XMLConfiguration carries the same fields with intervals as
 * whole minutes.
 */
using System;
namespace Skeleton.Mobile.TeldaNex.Backend.Models
{
    /// <summary>
    /// Represents global configuration for the app.
    /// </summary>
    public class Configuration
    {
        public TimeSpan PublicUpdateTimeout { get; set; }
        public TimeSpan PrivateUpdateTimeout { get; set; }
        public TimeSpan CustomPagesUpdateTimeout { get; set; }
        public TimeSpan NewsUpdateTimeout { get; set; }
        public TimeSpan NewsCustomPagesUpdateTimeout { get; set; }
        public string ForgottenPasswordLink { get; set; }
        public string ProjectName { get; set; }
        public int HomepageId { get; set; }
        /// <summary>
        /// Nullable, unlike HomepageId, so this homepage can be left unset.
        /// </summary>
        public int? LoggedHomepageId { get; set; }
        public string Email { get; set; }
        public string Web { get; set; }
    }
}
