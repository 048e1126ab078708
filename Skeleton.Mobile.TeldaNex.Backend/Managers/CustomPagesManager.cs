/*
 * Keeps downloaded custom pages on device storage, one folder per language and page id under
 * custompages, and reads their files back. CheckForUpdateCustomPages asks the server which pages
 * changed since the last load. UpdateCustomPages downloads each one and hands the zip bytes to
 * SaveNewCustomPage, which replaces the page folder with the archive contents. The read methods
 * resolve files under the language currently saved in settings. One static semaphore serializes
 * the save and every read method, so none of these readers runs while a page is being extracted.
 */
using Skeleton.Mobile.Framework.Data.Manager;
using Skeleton.Mobile.TeldaNex.Backend.DataAccess.WebService.Models;
using Skeleton.Mobile.TeldaNex.Backend.Configuration;
using Skeleton.Mobile.TeldaNex.Backend.DataAccess.WebService;
using System;
using System.Collections.Generic;
using System.IO;
using System.IO.Compression;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using Skeleton.Mobile.Framework.Device.Files;
using Skeleton.Mobile.Framework.Error.Log;
using Skeleton.Mobile.TeldaNex.Backend.Models;
using Skeleton.Mobile.Framework.Device;

namespace Skeleton.Mobile.TeldaNex.Backend.Managers
{
    public class CustomPagesManager : AbsManager
    {
        static readonly string CustomPagesFolder = "custompages";
        /// <summary>
        /// With a count of 1, only one save or read runs at a time.
        /// </summary>
        static readonly SemaphoreSlim semaphoreCustomPages = new SemaphoreSlim(1);
        private static CustomPagesManager instance = null;

        public static CustomPagesManager Instance
        {
            get
            {
                if (instance == null)
                {
                    instance = new CustomPagesManager();
                }
                return instance;
            }
        }

        private CustomPagesManager() { }

        internal async Task<bool> UpdateCustomPages(string lang, List<CustomPageResult> customPagesResult)
        {
            FileWebRepository webRepository = new FileWebRepository("");
            try
            {
                DateTime lastUpdateTime = DateTime.MinValue;
                // A failed download or save stops the loop. Pages saved so far stay on disk, but
                // the load and check times are not updated, and false is returned once
                // HandleException returns.
                foreach (CustomPageResult page in customPagesResult)
                {
                    byte[] data = await webRepository.GetFileFromUrl(page.Url, default(CancellationToken), FileWebRepository.TimeOut);

                    await SaveNewCustomPage(lang, page.ID, data);

                    // Tracks the newest DateUpdate among the pages; a null DateUpdate compares as
                    // false and is skipped. With an empty list the stored time stays
                    // DateTime.MinValue.
                    if (page.DateUpdate > lastUpdateTime)
                        lastUpdateTime = (DateTime)page.DateUpdate;
                }
                SettingsManager.Instance.SaveLastLoadedCustomPages(lastUpdateTime);
                SetCustomPagesCheckedTime();
                SettingsManager.Instance.UpdateLastLanguageCode();
                return true;
            }            
            catch (Exception ex)
            {
                await HandleException(ex, false);
            }
            return false;
        }

        public async Task SaveNewCustomPage(string lang, int id, byte[] data)
        {
            try
            {
                await semaphoreCustomPages.WaitAsync();

                using ZipArchive zip = new ZipArchive(new MemoryStream(data), ZipArchiveMode.Read);
                // Directory entries have an empty Name, so only file entries are extracted.
                List<ZipArchiveEntry> fileEntries = zip.Entries.Where(x => !string.IsNullOrWhiteSpace(x.Name)).ToList();

                string customPagePath = Path.Combine(CustomPagesFolder, lang, $"id{id}");

                AbsInternalFileManager customPagePathManager = Device.Instance.GetInternalFileManager(customPagePath);

                if (customPagePathManager.ExistsDirectory())
                {
                    // The whole old folder is removed first so files dropped from the new archive
                    // do not remain beside the new ones.
                    await customPagePathManager.DeleteDirectory(true);

                    await ErrorLog.Instance.AddRecord(Skeleton.Mobile.Framework.Error.Log.ErrorTypes.Information, $"CustomPage ID = {lang}/id{id}", "Old directory deleted", false);
                }

                foreach (ZipArchiveEntry fileEntry in fileEntries)
                {
                    string fileName = Path.Combine(customPagePath, fileEntry.FullName);

                    // Entries whose path resolves outside the page folder, such as ../x.html, are
                    // skipped rather than written.
                    if (!IsInsideFolder(customPagePath, fileName))
                        continue;

                    using (MemoryStream ms = new MemoryStream())
                    using (Stream entryStream = fileEntry.Open())
                    {
                        entryStream.CopyTo(ms);
                        await Device.Instance.GetInternalFileManager(fileName).CreateAndWriteBytes(ms.ToArray());
                    }
                }

                await ErrorLog.Instance.AddRecord(Skeleton.Mobile.Framework.Error.Log.ErrorTypes.Information, $"CustomPage ID = {lang}/id{id}", "CustomPage directory extracted and saved", false);
            }
            finally
            {
                semaphoreCustomPages.Release();
            }
        }

        private static bool IsInsideFolder(string folder, string path)
        {
            // The trailing separator keeps sibling folders from matching. For folder
            // custompages/en/id1, an entry ../id10/a.html resolves to .../id10/a.html, which
            // starts with .../id1 but not with .../id1/, so it is rejected.
            string basePath = Path.GetFullPath(folder).TrimEnd(Path.DirectorySeparatorChar, Path.AltDirectorySeparatorChar) + Path.DirectorySeparatorChar;
            return Path.GetFullPath(path).StartsWith(basePath, StringComparison.Ordinal);
        }

        public async Task<string> GetCustomPageText(int id)
        {
            try
            {
                await semaphoreCustomPages.WaitAsync();

                // The language comes from settings, not from the lang used when saving, so a page
                // is found only under the current language; a missing file yields an empty string.
                Language lang = SettingsManager.Instance.LoadLanguage();
                AbsInternalFileManager fileManager = Device.Instance.GetInternalFileManager(Path.Combine(CustomPagesFolder, lang.Code, $"id{id}", "index.html"));
                if (fileManager.Exists())
                {
                    return await fileManager.ReadAllText();
                }

                return string.Empty;
            }
            finally
            {
                semaphoreCustomPages.Release();
            }
        }

        public async Task<string> GetCustomPageLinks(int id)
        {
            try
            {
                await semaphoreCustomPages.WaitAsync();

                Language lang = SettingsManager.Instance.LoadLanguage();
                AbsInternalFileManager fileManager = Device.Instance.GetInternalFileManager(Path.Combine(CustomPagesFolder, lang.Code, $"id{id}", "blockAddresses.txt"));
                if (fileManager.Exists())
                {
                    return await fileManager.ReadAllText();
                }

                return string.Empty;
            }
            finally
            {
                semaphoreCustomPages.Release();
            }
        }

        public async Task<string> GetCustomPagePlainText(int id)
        {
            try
            {
                await semaphoreCustomPages.WaitAsync();

                Language lang = SettingsManager.Instance.LoadLanguage();
                AbsInternalFileManager fileMan = Device.Instance.GetInternalFileManager(Path.Combine(CustomPagesFolder, lang.Code, $"id{id}", "index.txt"));

                if (fileMan.Exists())
                {
                    return await fileMan.ReadAllText();
                }

                return string.Empty;
            }
            finally
            {
                semaphoreCustomPages.Release();
            }
        }

        public async Task<string> GetCustomPageBasePath(int id)
        {
            try
            {
                await semaphoreCustomPages.WaitAsync();

                Language lang = SettingsManager.Instance.LoadLanguage();
                // Combining with an empty segment yields the page folder itself. The slash
                // appended to AbsolutePath lets callers add relative file names directly; whether
                // the folder exists is not checked.
                AbsInternalFileManager customPagePath = Device.Instance.GetInternalFileManager(Path.Combine(CustomPagesFolder, lang.Code, $"id{id}", ""));
                return customPagePath.AbsolutePath + "/";
            }
            finally
            {
                semaphoreCustomPages.Release();
            }
        }

        internal async Task<List<CustomPageResult>> CheckForUpdateCustomPages(string lang)
        {
            DataWebRepository dataWebRepository = new DataWebRepository();
            try
            {
                string projectKey = BackendConfigurationFactory.ProjectKey;
                DateTime lastUpateDate = SettingsManager.Instance.LoadLastLoadedCustomPages();
                // Asks for pages changed since the last loaded time, which UpdateCustomPages
                // advances to the newest DateUpdate it saw.
                List<CustomPageResult> result = await dataWebRepository.CustomPages(projectKey, lastUpateDate, lang);
                // An empty answer means nothing to download, so the check time is recorded here; a
                // non-empty one is recorded by UpdateCustomPages after saving. On failure null is
                // returned once HandleException returns.
                if (result != null && result.Count == 0)
                {
                    SetCustomPagesCheckedTime();
                }
                return result;
            }
            catch (Exception ex)
            {
                await HandleException(ex, false);
            }
            return null;
        }

        internal void SetCustomPagesCheckedTime()
        {
            SettingsManager.Instance.SaveLastCheckedCustomPages(DateTime.Now);
        }
    }
}
