/*
 * Stores and reads the app's persistent user settings through the device key-value store. Each
 * value has a fixed string key and a default that is returned when nothing is stored yet. For each
 * kind of downloadable data it keeps two timestamps: last loaded, which is the newest server
 * update already stored locally, and last checked, which is when the server was last asked.
 * MinValue in either one means "never". UpdateManager compares now minus the checked time with a
 * timeout, so resetting a checked time makes the next check run at once. It also resolves the
 * selected language, falling back through the device language, the data's default language and a
 * fixed code.
 */
using System;

using Skeleton.Mobile.Framework.Device;
using Skeleton.Mobile.TeldaNex.Backend.Models;

namespace Skeleton.Mobile.TeldaNex.Backend.Managers
{
    public class SettingsManager : Skeleton.Mobile.Framework.Data.Manager.AbsManager
    {
        #region Fields

        /// <summary>
        /// Lazily created shared instance, filled by the Instance getter.
        /// </summary>
        static SettingsManager instance;
        #endregion

        #region Constants

        /// <summary>
        /// These strings are the storage keys; changing one orphans the values already saved under
        /// the old string, while renaming a constant does not.
        /// </summary>
        const string NotificationTimeIdKey = "TeldaNex.SettingsManager.NotificationTimeId";
        const string PushNotificationNews = "TeldaNex.SettingsManager.PushNotificationNews";
        const string LanguageCodeKey = "TeldaNex.SettingsManager.LanguageCode";

        const string LastLanguageCodeKey = "TeldaNex.SettingsManager.LastLanguageCode";
        const string LastLoadedPrivateDataKey= "TeldaNex.SettingsManager.LastLoadedPrivateData";
        const string LastLoadedPublicDataKey = "TeldaNex.SettingsManager.LastLoadedPublicData";
        const string LastCheckedPrivateDataKey = "TeldaNex.SettingsManager.LastCheckedPrivateData";
        const string LastCheckedPublicDataKey = "TeldaNex.SettingsManager.LastCheckedPublicData";

        const string LastLoadedCustomPagesKey = "TeldaNex.SettingsManager.LastLoadedCustomPages";
        const string LastCheckedCustomPagesKey = "TeldaNex.SettingsManager.LastCheckedCustomPages";

        const string LastCheckedNewsDataKey = "TeldaNex.SettingsManager.LastCheckedNewsData";
        const string LastLoadedNewsDataKey = "TeldaNex.SettingsManager.LastLoadedNewsData";

        /// <summary>
        /// The key text drops the "Data" that appears in the constant name; the stored string is
        /// what counts.
        /// </summary>
        const string LastCheckedNewsCustomPagesDataKey = "TeldaNex.SettingsManager.LastCheckedNewsCustomPages";
        const string LastLoadedNewsCustomPagesDataKey = "TeldaNex.SettingsManager.LastLoadedNewsCustomPages";

        /// <summary>
        /// Returned by LoadNotificationTimeId when no id has been saved.
        /// </summary>
        const int DefaultNotificationTime = 30;
        /// <summary>
        /// Last resort when neither the device language nor the data's default language gives a
        /// usable code.
        /// </summary>
        const string  DefaultLanguageShortCode = "en-GB";
        #endregion

        #region Static properties

        /// <summary>
        /// The first access creates the instance, and every later access returns it.
        /// </summary>
        public static SettingsManager Instance
        {
            get
            {
                if (instance == null)
                {
                    instance = new SettingsManager();
                }
                return instance;
            }
        }
        #endregion

        #region Constructors
        private SettingsManager()
            : base()
        {
        }
        #endregion

        /// <summary>
        /// SetVariable takes the value first and the key second throughout this class.
        /// </summary>
        public void SaveNotificationTimeId(int id)
        {
            Device.Instance.Settings.SetVariable(id, NotificationTimeIdKey);
        }

        public void SavePushNotificationsNews(bool value)
        {
            Device.Instance.Settings.SetVariable(value, PushNotificationNews);
        }

        public int LoadNotificationTimeId()
        {
            return Device.Instance.Settings.GetVariable(NotificationTimeIdKey, DefaultNotificationTime);
        }

        /// <summary>
        /// Only the language code is persisted; LoadLanguage turns it back into a Language through
        /// DataManager.
        /// </summary>
        public void SaveLanguage(Language language)
        {
            Device.Instance.Settings.SetVariable(language.Code, LanguageCodeKey);
        }

        /// <summary>
        /// Resolves the selected language; the first time, it also persists what it picked, so
        /// later calls take the stored-code branch.
        /// </summary>
        public Language LoadLanguage()
        {
            String code = Device.Instance.Settings.GetVariable(LanguageCodeKey, String.Empty);
            // An empty stored code means no language has been chosen yet.
            if (String.IsNullOrEmpty(code))
            {
                // Uses the device's application language as text, for example "en-GB", as the
                // first candidate.
                code = Device.Instance.LanguageManager.GetApplicationLanguage().ToString();
                Language language = DataManager.GetAppLanguage(code);
                if (language == null)
                {
                    // When the device language is not among the app's languages, falls back to the
                    // data's default language, or "en-GB" if the data has none.
                    language = DataManager.GetAppLanguage(DataManager.GetAppDefaultLanguage()?.Code ?? DefaultLanguageShortCode);
                }
                // Saving here makes the first choice stick even if the device language changes
                // later.
                SaveLanguage(language);
                return language;
            }
            else
            {
                // A stored code is looked up again on every call and is not re-saved, so a code
                // that the data no longer holds falls back to the default each time.
                return AppLanguageOrDefault(code);
            }
        }

        /// <summary>
        /// The app's language with the code, or the default one when the data no longer hold it.
        /// </summary>
        private Language AppLanguageOrDefault(string code)
        {
            return DataManager.GetAppLanguage(code) ?? DataManager.GetAppLanguage(DataManager.GetAppDefaultLanguage()?.Code ?? DefaultLanguageShortCode);
        }

        /// <summary>
        /// Push notifications for news count as enabled until a value is saved.
        /// </summary>
        public bool LoadPushNotificationNews()
        {
            return Device.Instance.Settings.GetVariable(PushNotificationNews, true);
        }

        /// <summary>
        /// Copies the currently resolved language into the last-language slot; NewsManager calls it
        /// after news custom pages are updated.
        /// </summary>
        public void UpdateLastLanguageCode()
        {

            Language lang = LoadLanguage();
            SaveLastLanguageCode(lang);
        }

        private void SaveLastLanguageCode(Language language)
        {
            Device.Instance.Settings.SetVariable(language.Code, LastLanguageCodeKey);
        }
        /// <summary>
        /// Returns the language last recorded by UpdateLastLanguageCode, or the device language
        /// when none is recorded yet; unlike LoadLanguage, it never saves anything.
        /// </summary>
        public Language LoadLastLanguageCode()
        {
            String code = Device.Instance.Settings.GetVariable(LastLanguageCodeKey, String.Empty);
            if (String.IsNullOrEmpty(code))
            {
                code = Device.Instance.LanguageManager.GetApplicationLanguage().ToString();
            }
            else
            {
                return AppLanguageOrDefault(code);
            }

            // Both branches resolve through AppLanguageOrDefault; an unknown device language ends
            // at the default language.
            return AppLanguageOrDefault(code);
        }

        #region CustomPages
        /// <summary>
        /// Newest custom page update already stored locally.
        /// </summary>
        public void SaveLastLoadedCustomPages(DateTime date)
        {
            Device.Instance.Settings.SetVariable(date, LastLoadedCustomPagesKey);
        }

        /// <summary>
        /// MinValue means no custom pages have been loaded yet.
        /// </summary>
        public DateTime LoadLastLoadedCustomPages()
        {
            return Device.Instance.Settings.GetVariable(LastLoadedCustomPagesKey, DateTime.MinValue);
        }

        /// <summary>
        /// When the server was last asked about custom pages.
        /// </summary>
        public void SaveLastCheckedCustomPages(DateTime date)
        {
            Device.Instance.Settings.SetVariable(date, LastCheckedCustomPagesKey);
        }

        public DateTime LoadLastCheckedCustomPages()
        {
            return Device.Instance.Settings.GetVariable(LastCheckedCustomPagesKey, DateTime.MinValue);
        }

        /// <summary>
        /// Resets both times, so the next check runs at once and treats nothing as loaded.
        /// </summary>
        public void ClearCustomPagesCheckedAndLoaded()
        {
            SaveLastCheckedCustomPages(DateTime.MinValue);
            SaveLastLoadedCustomPages(DateTime.MinValue);
        }

        /// <summary>
        /// Resets only the checked time: the next check runs regardless of the timeout, but the
        /// loaded time is kept.
        /// </summary>
        public void ClearCustomPagesChecked()
        {
            SaveLastCheckedCustomPages(DateTime.MinValue);
        }
        #endregion
        #region News

        /// <summary>
        /// Written by NewsManager.UpdateNews with the newest DateUpdate from the check results.
        /// </summary>
        public void SaveLastLoadedNews(DateTime date)
        {
            Device.Instance.Settings.SetVariable(date, LastLoadedNewsDataKey);
        }

        public DateTime LoadLastLoadedNews()
        {
            return Device.Instance.Settings.GetVariable(LastLoadedNewsDataKey, DateTime.MinValue);
        }

        /// <summary>
        /// Written with the local clock each time a news check finds nothing new or a news download
        /// succeeds.
        /// </summary>
        public void SaveLastCheckedNews(DateTime date)
        {
            Device.Instance.Settings.SetVariable(date, LastCheckedNewsDataKey);
        }

        /// <summary>
        /// UpdateManager.CheckForUpdateNews subtracts this from now; MinValue makes the difference
        /// larger than any timeout.
        /// </summary>
        public DateTime LoadLastCheckedNews()
        {
            return Device.Instance.Settings.GetVariable(LastCheckedNewsDataKey, DateTime.MinValue);
        }

        /// <summary>
        /// Resets both news times, forcing a fresh check on the next call.
        /// </summary>
        public void ClearNewsCheckedAndLoaded()
        {
            SaveLastLoadedNews(DateTime.MinValue);
            SaveLastCheckedNews(DateTime.MinValue);
        }

        /// <summary>
        /// Forces the next news check without forgetting the loaded time.
        /// </summary>
        public void ClearNewsChecked()
        {
            SaveLastCheckedNews(DateTime.MinValue);
        }
        #endregion

        #region NewsCustomPages

        /// <summary>
        /// Newest DateUpdate among the news custom pages that were downloaded and extracted.
        /// </summary>
        public void SaveLastLoadedNewsCustomPages(DateTime date)
        {
            Device.Instance.Settings.SetVariable(date, LastLoadedNewsCustomPagesDataKey);
        }

        /// <summary>
        /// NewsManager passes this date to the server as the filter for the next news custom page
        /// query, so MinValue asks for all pages.
        /// </summary>
        public DateTime LoadLastLoadedNewsCustomPages()
        {
            return Device.Instance.Settings.GetVariable(LastLoadedNewsCustomPagesDataKey, DateTime.MinValue);
        }

        /// <summary>
        /// When the server was last asked about news custom pages.
        /// </summary>
        public void SaveLastCheckedNewsCustomPages(DateTime date)
        {
            Device.Instance.Settings.SetVariable(date, LastCheckedNewsCustomPagesDataKey);
        }

        public DateTime LoadLastCheckedNewsCustomPages()
        {
            return Device.Instance.Settings.GetVariable(LastCheckedNewsCustomPagesDataKey, DateTime.MinValue);
        }

        /// <summary>
        /// Resetting the loaded date makes the next query ask for every page again.
        /// </summary>
        public void ClearNewsCustomPagesCheckedAndLoaded()
        {
            SaveLastLoadedNewsCustomPages(DateTime.MinValue);
            SaveLastCheckedNewsCustomPages(DateTime.MinValue);
        }

        /// <summary>
        /// Forces the next check but keeps the loaded date, so that query still returns only pages
        /// newer than it.
        /// </summary>
        public void ClearNewsCustompagesChecked()
        {
            SaveLastCheckedNewsCustomPages(DateTime.MinValue);
        }
        #endregion
        #region PublicData
        /// <summary>
        /// Last-loaded time for public data.
        /// </summary>
        public void SaveLastLoadedPublicData(DateTime date)
        {
            Device.Instance.Settings.SetVariable(date, LastLoadedPublicDataKey);
        }

        public DateTime LoadLastLoadedPublicData()
        {
            return Device.Instance.Settings.GetVariable(LastLoadedPublicDataKey, DateTime.MinValue);
        }

        /// <summary>
        /// Compared with the public data timeout by UpdateManager.CheckForUpdatePublicData.
        /// </summary>
        public void SaveLastCheckedPublicData(DateTime date)
        {
            Device.Instance.Settings.SetVariable(date, LastCheckedPublicDataKey);
        }

        public DateTime LoadLastCheckedPublicData()
        {
            return Device.Instance.Settings.GetVariable(LastCheckedPublicDataKey, DateTime.MinValue);
        }

        /// <summary>
        /// Resets both public data times.
        /// </summary>
        public void ClearPublicDataCheckedAndLoaded()
        {
            this.SaveLastCheckedPublicData(DateTime.MinValue);
            this.SaveLastLoadedPublicData(DateTime.MinValue);
        }

        /// <summary>
        /// Makes the next public data check run regardless of the timeout.
        /// </summary>
        public void ClearPublicDataChecked()
        {
            this.SaveLastCheckedPublicData(DateTime.MinValue);
        }
        #endregion

        #region PrivateData

        /// <summary>
        /// Last-checked time for private data.
        /// </summary>
        public void SaveLastCheckedPrivateData(DateTime date)
        {
            Device.Instance.Settings.SetVariable(date, LastCheckedPrivateDataKey);
        }

        public DateTime LoadLastCheckedPrivateData()
        {
            return Device.Instance.Settings.GetVariable(LastCheckedPrivateDataKey, DateTime.MinValue);
        }

        /// <summary>
        /// Last-loaded time for private data.
        /// </summary>
        public void SaveLastLoadedPrivateData(DateTime date)
        {
            Device.Instance.Settings.SetVariable(date, LastLoadedPrivateDataKey);
        }

        public DateTime LoadLastLoadedPrivateData()
        {
            return Device.Instance.Settings.GetVariable(LastLoadedPrivateDataKey, DateTime.MinValue);
        }

        /// <summary>
        /// Resets both private data times.
        /// </summary>
        public void ClearPrivateDataCheckedAndLoaded()
        {
            this.SaveLastCheckedPrivateData(DateTime.MinValue);
            this.SaveLastLoadedPrivateData(DateTime.MinValue);
        }

        /// <summary>
        /// Resets only the private data checked time, keeping the loaded time.
        /// </summary>
        public void ClearPrivateDataChecked()
        {
            this.SaveLastCheckedPrivateData(DateTime.MinValue);
        }
        #endregion
    }

}
