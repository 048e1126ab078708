/*
 * Holds fixed static settings for the app: the project key, which names the account-store service
 * for saved credentials and is sent on login, the login and notification switches, the ad display
 * settings, and the single available language.
 */
using Skeleton.Mobile.TeldaNex.Backend.Models;
using Skeleton.Mobile.Framework.Data.Models.Graphic;
using System.Collections.Generic;

namespace Skeleton.Mobile.TeldaNex.Backend.Configuration
{
    public static class BackendConfigurationFactory
    {
        public static string ProjectKey { get; } = "YOUR_PROJECT_KEY";
        public static bool IsLoginEnabled => true;
        public static string AppleAppId => "";
        public static string NotificationClientId => "YOUR_NOTIFICATION_CLIENT_ID";
        public static bool IsNotificationsEnabled => true;
        public static int AdDisplayTime => 0; //sekund
        public static bool ShowAd => false;
        public static bool ShowLoadingOnAd => false;
        public static PortableColor AdBackgroundColor => null;
        /// <summary>
        /// Builds a new list on each call, with one Czech entry marked as the base language.
        /// </summary>
        public static List<Language> GetLanguageList()
        {
            return new List<Language>
            {
                new Language { ID = "czech", Caption = "Česky (default)", Code = "cs-CZ", IsBase = true}
            };
        }
    }
}
