/*
 * Reports the device's current language, country and culture from Java's default Locale. It
 * converts English language names to ISO 639 codes by matching them against .NET neutral cultures
 * and then building a Locale from the code it finds.
 */
using Java.Util;
using Skeleton.Mobile.Framework.Device.Localization;
using System;
using System.Globalization;
using System.Linq;

namespace Skeleton.Mobile.Framework.Device.Droid.Localization
{
    public class LanguageManager : AbsLanguageManager
    {        
        public override string GetCurrentLanguageName()
        {
            Locale locale = Locale.Default;
            // The name is always given in English, whatever the device language, e.g. "German"
            // rather than "Deutsch".
            return locale.GetDisplayLanguage(Locale.English);
        }

        public override string GetCurrentLanguageCodeISO639_1()
        {
            Locale locale = Locale.Default;
            // Locale.ToString gives forms like "en_US". The part before the first underscore is
            // the language code, "en".
            return locale.ToString().Split('_')[0];
        }

        public override string GetLanguageCodeISO639_1(string languageName)
        {
            // An unmatched name is passed to Locale as if it were a code, so the result just
            // echoes the name in lower case.
            Locale locale = new Locale(LanguageCode(languageName));
            return locale.ToString().Split('_')[0];
        }

        public override string GetCurrentLanguageCodeISO639()
        {
            Locale locale = Locale.Default;
            // ISO3Language gives the three-letter code, e.g. "deu" for German.
            return locale.ISO3Language;
        }

        public override string GetLanguageCodeISO639(string languageName)
        {
            Locale locale = new Locale(LanguageCode(languageName));
            return locale.ISO3Language;
        }

        /// <summary>
        /// The two-letter code of a language given by its English name, e.g. "German" gives "de";
        /// a name that is no language's is taken as a code.
        /// </summary>
        private static string LanguageCode(string languageName)
        {
            // The match ignores case, so "german" also gives "de".
            CultureInfo culture = CultureInfo.GetCultures(CultureTypes.NeutralCultures)
                .FirstOrDefault(c => string.Equals(c.EnglishName, languageName, StringComparison.OrdinalIgnoreCase));
            return culture?.TwoLetterISOLanguageName ?? languageName;
        }

        public override string GetCurrentLanguageCodeISO3166()
        {
            Locale locale = Locale.Default;
            // ISO3Country gives the three-letter ISO 3166 country code, e.g. "CZE". A locale with
            // no country gives an empty string.
            return locale.ISO3Country;
        }

        public override CultureInfo GetCurrentCultureInfo()
        {
            Locale locale = Locale.Default;

            var defaultCulture = "en";

            // Java's "cs_CZ" becomes the .NET tag "cs-CZ". Any tag the CultureInfo constructor
            // rejects falls back to "en" in the catch.
            var androidCultures = locale.ToString().Replace("_", "-");

            
            CultureInfo culture = null;
            try
            {
                culture = new CultureInfo(androidCultures);
            }
            catch
            {
                culture = new CultureInfo(defaultCulture);
            }

            return culture;            
        }
    }
}
