/*
 * Language of the device and of the application. The platform reads the device locale; the
 * application language, once set, is the culture that every resx lookup uses.
 */
using System.Globalization;
using System.Reflection;
using System.Resources;

namespace Skeleton.Mobile.Framework.Device.Localization
{
    public abstract class AbsLanguageManager
    {
        private CultureInfo applicationLanguage;

        public abstract string GetCurrentLanguageName();
        public abstract string GetCurrentLanguageCodeISO639_1();
        public abstract string GetLanguageCodeISO639_1(string languageName);
        public abstract string GetCurrentLanguageCodeISO639();
        public abstract string GetLanguageCodeISO639(string languageName);
        public abstract string GetCurrentLanguageCodeISO3166();
        public abstract CultureInfo GetCurrentCultureInfo();

        /// <summary>
        /// The language set for the application, else the device's.
        /// </summary>
        public CultureInfo GetApplicationLanguage()
        {
            return applicationLanguage ?? GetCurrentCultureInfo();
        }

        public void SetApplicationLanguage(CultureInfo culture)
        {
            applicationLanguage = culture;
            CultureInfo.DefaultThreadCurrentCulture = culture;
            CultureInfo.DefaultThreadCurrentUICulture = culture;
            CultureInfo.CurrentCulture = culture;
            CultureInfo.CurrentUICulture = culture;
        }

        /// <summary>
        /// The text of key in the resx resourceBaseName of assembly, in the application language;
        /// the key itself when the resource has no such text.
        /// </summary>
        public string LocaliceResx(string key, Assembly assembly, string resourceBaseName)
        {
            var manager = new ResourceManager(resourceBaseName, assembly);
            return manager.GetString(key, GetApplicationLanguage()) ?? key;
        }
    }
}
