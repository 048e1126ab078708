/*
 * Loads, caches and replaces the app's data files in internal storage. Public data and account
 * (private) data are XML files read with XmlSerializer, news is a JSON list, and every file name
 * carries a language code. Public data, the Configuration built from it, and account data are kept
 * in static fields and loaded lazily on the first request; the Force…Refresh and Save… methods
 * clear or overwrite them so that a later Get… reloads. Three single-slot semaphores serialize
 * access to the public-data cache and its files, the account cache and its files, and the
 * configuration cache. Where the configuration and data semaphores are both held, the
 * configuration one is taken first.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using System.Xml.Serialization;
using Newtonsoft.Json;
using Skeleton.Mobile.Framework.Device;
using Skeleton.Mobile.Framework.Device.Files;
using Skeleton.Mobile.Framework.Error.Log;
using Skeleton.Mobile.TeldaNex.Backend.Configuration;
using Skeleton.Mobile.TeldaNex.Backend.DataAccess.InternalStorage;
using Skeleton.Mobile.TeldaNex.Backend.DataAccess.WebService.Models;
using Skeleton.Mobile.TeldaNex.Backend.Models;

namespace Skeleton.Mobile.TeldaNex.Backend.Managers
{
    public static class DataManager
    {
        /// <summary>
        /// Settings key under which the DataInitialized flag is persisted across app runs.
        /// </summary>
        private const string DataInitializedKey = "TeldaNex.Backend.Managers.DataManager.DataInitializedKey";

        /// <summary>
        /// Each semaphore starts with one free slot, so only one caller holds it at a time. None of
        /// them is reentrant: a method must not call another method that waits on a semaphore it
        /// already holds.
        /// </summary>
        private static SemaphoreSlim semaphoreData = new SemaphoreSlim(1);
        private static SemaphoreSlim semaphoreAccount = new SemaphoreSlim(1);
        private static SemaphoreSlim semaphoreConfiguration = new SemaphoreSlim(1);

        /// <summary>
        /// Cached public data. Null means it has not been loaded yet or has been cleared, and
        /// GetPublicData then reloads it from the current language's XML file.
        /// </summary>
        private static PublicData PublicData;

        /// <summary>
        /// Persisted in device settings and read on every access. It stays false until
        /// CopyFilesToInternalStorage has finished its copy without throwing.
        /// </summary>
        public static bool DataInitialized
        {
            get => Framework.Device.Device.Instance.Settings.GetVariable(DataInitializedKey, false);
            private set => Framework.Device.Device.Instance.Settings.SetVariable(value, DataInitializedKey);
        }

        /// <summary>
        /// Cached account data, paired with the name of the file it was read from.
        /// CheckAccountCache compares that name with the current language's file to decide whether
        /// the cache still applies.
        /// </summary>
        private static PrivateData PrivateData;
        private static string accountDataFileName;

        /// <summary>
        /// Configuration derived from PublicData. ForcePublicDataRefresh clears it together with
        /// PublicData, so a refresh rebuilds both.
        /// </summary>
        private static Models.Configuration configuration;

        public static async Task<Models.Configuration> GetConfiguration()
        {
            Models.Configuration result;

            try
            {
                await semaphoreConfiguration.WaitAsync();

                // Only the first caller after a clear builds the configuration; later callers that
                // were waiting on the semaphore find it already set. GetPublicData takes the data
                // semaphore inside this one, which matches the order used in
                // ForcePublicDataRefresh.
                if (configuration == null)
                {
                    var publicData = await GetPublicData();
                    await ErrorLog.Instance.AddRecord(ErrorTypes.Info, "INIT CONFIGURATION - LoadConfiguration - begin");

                    configuration = LoadingDataTools.LoadConfiguration(publicData.Configuration);

                    await ErrorLog.Instance.AddRecord(ErrorTypes.Info, "INIT CONFIGURATION - LoadConfiguration end");
                }
            }
            finally
            {
                // Read in the finally block while the semaphore is still held, so the value
                // returned is the one this call saw and not one changed by a later refresh.
                result = configuration;

                semaphoreConfiguration.Release();
                await ErrorLog.Instance.AddRecord(ErrorTypes.Info, "INIT DATA - SemaphoreConfiguration.Release");
            }

            return result;
        }

        public static async Task CopyFilesToInternalStorage()
        {
            try
            {
                await semaphoreData.WaitAsync();

                await InternalStorage.CopyFilesToInternalStorage();
                // The flag is set only after the copy returns. If the copy throws, the exception
                // passes through and the flag keeps its old value.
                DataInitialized = true;
            }
            finally
            {
                semaphoreData.Release();
            }
        }

        /// <summary>
        /// Returns the text as a UTF-8 MemoryStream rewound to position 0, so a deserializer reads
        /// from the start. Flush moves the buffered text into the stream before the rewind. The
        /// writer is not disposed because disposing a StreamWriter also closes the stream it wraps;
        /// the caller disposes the stream.
        /// </summary>
        private static async Task<Stream> GenerateStreamFromString(string s)
        {
            var stream = new MemoryStream();
            var writer = new StreamWriter(stream);
            await writer.WriteAsync(s);
            writer.Flush();
            stream.Position = 0;
            return stream;
        }

        public static async Task ForcePublicDataRefresh()
        {
            try
            {
                // Takes configuration before data, the same order as GetConfiguration, so two
                // callers cannot each hold one semaphore while waiting for the other. Clearing
                // only drops the cached objects; the next GetPublicData or GetConfiguration
                // reloads them from storage.
                await semaphoreConfiguration.WaitAsync();
                await semaphoreData.WaitAsync();

                PublicData = null;
                configuration = null;
            }
            finally
            {
                semaphoreData.Release();
                semaphoreConfiguration.Release();
            }
        }

        /// <summary>
        /// Builds the language-specific storage file names. Each property reads the language
        /// setting on every access, so the names follow a language change at once. For example,
        /// with code en the public file is TeldaNex_serialized_en.xml.
        /// </summary>
        private static class LanguageManager
        {
            private static readonly string publicBaseFileName = "TeldaNex_serialized";
            private static readonly string privateBaseFileName = "TeldaNex_accounts_serialized";
            private static readonly string newsFileName = "TeldaNex_news";

            public static string XmlDataFileName => $"{publicBaseFileName}_{SettingsManager.Instance.LoadLanguage().Code}.xml";

            public static string XmlPrivateDataFileName => $"{privateBaseFileName}_{SettingsManager.Instance.LoadLanguage().Code}.xml";

            /// <summary>
            /// Uses the last language code stored by SettingsManager instead of the current one.
            /// DataUpdateManager.UpdatePrivateData updates that code after each successful account
            /// download.
            /// </summary>
            public static string XmlLastPrivateDataFileName => $"{privateBaseFileName}_{SettingsManager.Instance.LoadLastLanguageCode().Code}.xml";

            /// <summary>
            /// The news file keeps the .xml extension, but LoadNewsData parses its content as JSON.
            /// </summary>
            public static string XmlNewsFileName => $"{newsFileName}_{SettingsManager.Instance.LoadLanguage().Code}.xml";

            /// <summary>
            /// Lists the account file name for every language in the backend configuration, whether
            /// or not the file exists. DeleteAccountData uses this list to remove all of them.
            /// </summary>
            public static List<string> AllPrivateDataFiles
            {
                get
                {
                    var output = new List<string>();
                    foreach (Language language in BackendConfigurationFactory.GetLanguageList())
                    {
                        output.Add($"{privateBaseFileName}_{language.Code}.xml");
                    }

                    return output;
                }
            }
        }

        /// <summary>
        /// Returns account data for the current language, reusing the cache when CheckAccountCache
        /// accepts it. Source is Real when the data comes from the current language's file. It is
        /// Cached when the data falls back to the last language's file. Exceptions are logged and
        /// swallowed: the result is null if the failure happens before an AccountInfo is created,
        /// or an AccountInfo without PrivateData if loading throws after that.
        /// </summary>
        internal static async Task<AccountInfo> GetAccountInfo()
        {
            AccountInfo accountInfo = null;

            try
            {
                await semaphoreAccount.WaitAsync();


                string fileName = LanguageManager.XmlPrivateDataFileName;
                var fileManager = Framework.Device.Device.Instance.GetInternalFileManager(fileName);
                // The cache is consulted only when something is loaded. After
                // ForceAccountDataRefresh or DeleteAccountData, PrivateData is null and the file
                // is read again.
                if (PrivateData != null)
                {
                    accountInfo = CheckAccountCache(fileManager, fileName);
                }

                if (accountInfo == null)
                {
                    accountInfo = new AccountInfo();

                    if (fileManager.Exists())
                    {
                        PrivateData = await LoadAccountData(fileName);
                        accountDataFileName = fileName;
                        accountInfo.Source = AcountDataSource.Real;
                    }
                    else
                    {
                        // Fallback when the current language has no account file. For example,
                        // with language de and last code en, TeldaNex_accounts_serialized_en.xml
                        // is read instead.
                        PrivateData = await LoadAccountData(LanguageManager.XmlLastPrivateDataFileName);
                        accountDataFileName = LanguageManager.XmlLastPrivateDataFileName;
                        accountInfo.Source = AcountDataSource.Cached;
                    }

                    accountInfo.PrivateData = PrivateData;
                }
            }
            catch (Exception ex)
            {
                await ErrorLog.Instance.AddExceptionRecord(true, ex);
            }
            finally
            {
                semaphoreAccount.Release();
            }

            return accountInfo;
        }

        /// <summary>
        /// Reads the whole file as text, wraps it in a stream and deserializes it with
        /// XmlSerializer. Read or parse errors propagate to GetAccountInfo, which logs them.
        /// </summary>
        private static async Task<PrivateData> LoadAccountData(string fileName)
        {
            await ErrorLog.Instance.AddRecord(ErrorTypes.Info, "Loading account data from path - " + fileName);
          

            using (Stream stream = await GenerateStreamFromString(await Framework.Device.Device.Instance.GetInternalFileManager(fileName).ReadAllText()))
            {
                var serializer = new XmlSerializer(typeof(PrivateData));

                await ErrorLog.Instance.AddRecord(ErrorTypes.Info, "Deserialize - DataManager.LoadAccountData - Begin");

                var output = (PrivateData)serializer.Deserialize(stream);

                await ErrorLog.Instance.AddRecord(ErrorTypes.Info, "Deserialize - DataManager.LoadAccountData - End");

                return output;
            }
        }

        /// <summary>
        /// Decides whether the cached account data can be returned without reading storage. A cache
        /// loaded from the current language's file is returned as Real. A cache loaded from the
        /// last language's file is returned as Cached, but only while the current language has no
        /// file of its own. Null makes GetAccountInfo reload. Example: the cache came from the en
        /// file and the current language is de; if the de file exists, the result is null and de is
        /// loaded.
        /// </summary>
        private static AccountInfo CheckAccountCache(AbsInternalFileManager fileManager, string fileName)
        {
            if (accountDataFileName == fileName)
            {
                return new AccountInfo { PrivateData = PrivateData, Source = AcountDataSource.Real };
            }

            if (!fileManager.Exists() && accountDataFileName == LanguageManager.XmlLastPrivateDataFileName)
            {
                return new AccountInfo { PrivateData = PrivateData, Source = AcountDataSource.Cached };
            }

            return null;
        }

        internal static bool AccountDataExists()
        {
            return Framework.Device.Device.Instance.GetInternalFileManager(LanguageManager.XmlPrivateDataFileName).Exists();
        }

        internal static bool LastAccountDataExists()
        {
            return Framework.Device.Device.Instance.GetInternalFileManager(LanguageManager.XmlLastPrivateDataFileName).Exists();
        }

        public static async Task ForceAccountDataRefresh()
        {
            try
            {
                await semaphoreAccount.WaitAsync();
                // Clears only the cached object. accountDataFileName is kept, but it is ignored
                // while PrivateData is null.
                PrivateData = null;
            }
            finally
            {
                semaphoreAccount.Release();
            }
        }

        internal static async Task DeleteAccountData()
        {
            try
            {
                await semaphoreAccount.WaitAsync();
                PrivateData = null;

                // Deletes the account files of every configured language, not only the current and
                // last ones, and skips names that do not exist.
                foreach (string fileName in LanguageManager.AllPrivateDataFiles)
                {
                    AbsInternalFileManager fileManager = Framework.Device.Device.Instance.GetInternalFileManager(fileName);

                    if (fileManager.Exists())
                    {
                        await fileManager.Delete();
                    }
                }
            }
            finally
            {
                semaphoreAccount.Release();
            }
        }

        public static async Task SaveNewNews(byte[] data)
        {
            try
            {
                // Overwrites the current language's news file under the data semaphore shared with
                // public-data writes. Reading news does not wait on any semaphore.
                await semaphoreData.WaitAsync();
                await InternalStorage.CopyTo(data, LanguageManager.XmlNewsFileName);
            }
            finally
            {
                semaphoreData.Release();
            }
        }

        public static async Task<List<News>> GetNews()
        {
            return await LoadNewsData();
        }

        /// <summary>
        /// News is not cached, so each call reads and parses the file again. Returns null when the
        /// current language has no news file. Otherwise it returns one News per NewsResult in file
        /// order, copying the fields across, with DisplayName becoming Title.
        /// </summary>
        private static async Task<List<News>> LoadNewsData()
        {
            string fileName = LanguageManager.XmlNewsFileName;

            await ErrorLog.Instance.AddRecord(ErrorTypes.Info, "Loading news data from path - " + fileName);


            AbsInternalFileManager fileManager = Framework.Device.Device.Instance.GetInternalFileManager(fileName);
            if (!fileManager.Exists())
            {
                return null;
            }

            using (Stream stream = await GenerateStreamFromString(await fileManager.ReadAllText()))
            {
                var serializer = new JsonSerializer();

                await ErrorLog.Instance.AddRecord(ErrorTypes.Info, "Deserialize - DataManager.LoadNewsData - Begin");

                List<NewsResult> newsResult;

                using (var sr = new StreamReader(stream))
                {
                    using (var reader = new JsonTextReader(sr))
                    {
                        newsResult = serializer.Deserialize<List<NewsResult>>(reader);
                    }
                }

                await ErrorLog.Instance.AddRecord(ErrorTypes.Info, "Deserialize - DataManager.LoadNewsData - End");

                var output = new List<News>();
                foreach (NewsResult result in newsResult)
                {
                    output.Add(new News
                    {
                        Id = result.ID,
                        Date = result.DateUpdate,
                        Perex = result.Perex,
                        Title = result.DisplayName,
                        DocumentId = result.ID_Document,
                        DocumentHash = result.DocumentHash,
                        CustomPageId = result.ID_CustomPage
                    });
                }

                return output;
            }
        }

        /// <summary>
        /// Writes the downloaded bytes over the current language's public file, then clears the
        /// public and configuration caches so the next request parses the new file.
        /// </summary>
        internal static async Task SaveNewPublicData(byte[] data)
        {
            try
            {
                ErrorLog.Instance.StartAddRecord(ErrorTypes.Info, "DataManager - SaveNewPublicData - copy to internal storage started");
                await semaphoreData.WaitAsync();
                await InternalStorage.CopyTo(data, LanguageManager.XmlDataFileName);

                ErrorLog.Instance.StartAddRecord(ErrorTypes.Info, "DataManager - SaveNewPublicData - copy to internal storage finished");
            }
            finally
            {
                semaphoreData.Release();
                // The data semaphore is released before this call because ForcePublicDataRefresh
                // waits on it again; calling it while still holding the semaphore would wait
                // forever. Because the call sits in finally, the caches are cleared even when the
                // copy fails.
                await ForcePublicDataRefresh();
            }
        }

        /// <summary>
        /// Lazily loads public data under the data semaphore, so concurrent callers trigger a
        /// single load. The cache is not keyed by language, so after a language change it keeps
        /// returning the old data until ForcePublicDataRefresh clears it.
        /// </summary>
        internal static async Task<PublicData> GetPublicData()
        {
            PublicData result;

            try
            {
                await semaphoreData.WaitAsync();

                if (PublicData == null)
                {
                    PublicData = await LoadData();
                    await ErrorLog.Instance.AddRecord(ErrorTypes.Info, "INIT DATA - LoadData end");
                }
            }
            finally
            {
                result = PublicData;

                semaphoreData.Release();
                await ErrorLog.Instance.AddRecord(ErrorTypes.Info, "INIT DATA - SemaphoreData.Release");
            }

            return result;
        }

        /// <summary>
        /// Parses the current language's public XML file. Read or parse errors propagate to the
        /// caller.
        /// </summary>
        private static async Task<PublicData> LoadData()
        {
            await ErrorLog.Instance.AddRecord(ErrorTypes.Info, "Loading public data from path - " + LanguageManager.XmlDataFileName);

            using (Stream stream = await GenerateStreamFromString(await Framework.Device.Device.Instance.GetInternalFileManager(LanguageManager.XmlDataFileName).ReadAllText()))
            {
                var serializer = new XmlSerializer(typeof(PublicData));

                await ErrorLog.Instance.AddRecord(ErrorTypes.Info, "Deserialize - DataManager.LoadData - Begin");

                var output = (PublicData)serializer.Deserialize(stream);

                await ErrorLog.Instance.AddRecord(ErrorTypes.Info, "Deserialize - DataManager.LoadData - End");

                return output;
            }
        }

        /// <summary>
        /// Writes the account file for the current language. The cached PrivateData is not cleared
        /// here. If the cache came from this same file name, GetAccountInfo keeps returning the
        /// previous content until ForceAccountDataRefresh is called.
        /// </summary>
        internal static async Task SaveNewPrivateData(byte[] data)
        {
            try
            {
                ErrorLog.Instance.StartAddRecord(ErrorTypes.Info, "DataManager - SaveNewPrivateData - copy to internal storage started");
                await semaphoreAccount.WaitAsync();
                await InternalStorage.CopyTo(data, LanguageManager.XmlPrivateDataFileName);
                ErrorLog.Instance.StartAddRecord(ErrorTypes.Info, "DataManager - SaveNewPrivateData - copy to internal storage finished");
            }
            finally
            {
                semaphoreAccount.Release();
            }
        }

        internal static async Task<PrivateData> GetPrivateData()
        {
            AccountInfo accountInfo = await GetAccountInfo();
            // Null when GetAccountInfo failed before creating a result, or when loading the data
            // threw.
            return accountInfo?.PrivateData;
        }

        /// <summary>
        /// Returns the first configured language whose code matches exactly, using an ordinal,
        /// case-sensitive comparison. Returns null when none matches.
        /// </summary>
        public static Language GetAppLanguage(string languageCode)
        {
            var list = BackendConfigurationFactory.GetLanguageList();

            Language language = null;

            foreach (var item in list)
            {
                if (item.Code == languageCode)
                {
                    language = item;
                    break;
                }
            }

            return language;
        }

        public static Language GetAppDefaultLanguage()
        {
            // The first configured language marked IsBase, or null when there is none.
            return BackendConfigurationFactory.GetLanguageList().FirstOrDefault(x => x.IsBase);
        }

        private static class LoadingDataTools
        {
            /// <summary>
            /// Copies the XML configuration into the model and turns each minute count into a
            /// TimeSpan. For example, a PublicUpdateTimeoutMinutes of 30 becomes a 30-minute
            /// PublicUpdateTimeout.
            /// </summary>
            public static Models.Configuration LoadConfiguration(XMLConfiguration configuration)
            {
                return new Models.Configuration
                {
                    ProjectName = configuration.ProjectName,
                    ForgottenPasswordLink = configuration.ForgottenPasswordLink,
                    Email = configuration.Email,
                    Web = configuration.Web,
                    PrivateUpdateTimeout = TimeSpan.FromMinutes(configuration.PrivateUpdateTimeoutMinutes),
                    PublicUpdateTimeout = TimeSpan.FromMinutes(configuration.PublicUpdateTimeoutMinutes),
                    CustomPagesUpdateTimeout = TimeSpan.FromMinutes(configuration.CustomPagesUpdateTimeoutMinutes),
                    NewsUpdateTimeout = TimeSpan.FromMinutes(configuration.NewsUpdateTimeoutMinutes),
                    NewsCustomPagesUpdateTimeout = TimeSpan.FromMinutes(configuration.NewsCustomPagesUpdateTimeoutMinutes),
                    HomepageId = configuration.HomepageId,
                    LoggedHomepageId = configuration.LoggedHomepageId
                };
            }
        }
    }
}
