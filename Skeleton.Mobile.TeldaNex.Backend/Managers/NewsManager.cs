/*
 * Keeps the app's downloaded news and news custom pages up to date and serves the stored pages to
 * the rest of the app. The check methods ask the web service what changed. The update methods
 * download the content, hand the news file to DataManager, and unpack each custom page archive
 * into a per-language, per-id folder. Only after a download succeeds are the last-loaded and
 * last-checked timestamps written through SettingsManager. One static semaphore makes archive
 * extraction and every page read take turns, so a read never sees a folder that is half deleted or
 * half written.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.CompilerServices;
using System.Threading;
using System.Threading.Tasks;


using Skeleton.Mobile.TeldaNex.Backend.DataAccess.WebService;
using Skeleton.Mobile.TeldaNex.Backend.Configuration;
using Skeleton.Mobile.Framework.Data.Manager;
using Skeleton.Mobile.Framework.Error.Log;
using Newtonsoft.Json;
using Skeleton.Mobile.TeldaNex.Backend.Models;
using System.IO.Compression;
using Skeleton.Mobile.Framework.Device;
using System.IO;
using Skeleton.Mobile.Framework.Device.Files;
using Skeleton.Mobile.TeldaNex.Backend.DataAccess.WebService.Models;
using Skeleton.Mobile.Framework.Tools;
using Skeleton.Mobile.Framework.Data.SF.Contracts;
using Skeleton.Mobile.Framework.Data.SF.Cache;
using Skeleton.Mobile.Framework.Data.SF.WebApi.Document;

namespace Skeleton.Mobile.TeldaNex.Backend.Managers
{
    public class NewsManager : AbsManager
    {
        /// <summary>
        /// Lazily created shared instance, filled by the Instance getter on first access.
        /// </summary>
        static NewsManager instance = null;

        /// <summary>
        /// Every later access returns the same object created on the first call.
        /// </summary>
        public static NewsManager Instance
        {
            get
            {
                if (instance == null)
                {
                    instance = new NewsManager();
                }
                return instance;
            }
        }

        private NewsManager()
            : base()
        {
        }

        public async Task<bool> UpdateNews(string lang, DateTime lastUpdateTime)
        {
            // A new repository is created for each call; nothing from it is kept between
            // downloads.
            FileWebRepository FileWebRepository = new FileWebRepository();
            try
            {
              

                string projectKey = BackendConfigurationFactory.ProjectKey;
                string url = new TeldaNexConfigurationFactory().AppWebServiceConfiguration.SelectedWebService.URL;

                // No separator is added before "news?Key=", so the configured URL must already end
                // with one; for example a URL ending in "/" becomes URL +
                // "news?Key=<key>&Lang=<lang>".
                byte[] data = await FileWebRepository.GetFileFromUrl(url + "news?Key=" + projectKey + "&Lang=" + lang);
                // The timestamps below are written only after SaveNewNews returns; if the download
                // or the save throws, they stay unchanged and the next timed check tries again.
                await DataManager.SaveNewNews(data);
                // Stores the caller's lastUpdateTime, the newest DateUpdate among the check
                // results, not the current clock.
                SettingsManager.Instance.SaveLastLoadedNews(lastUpdateTime);
                SetNewsCheckedTime();
                return true;
            }
            catch (Exception ex)
            {
                // On failure the error goes to the base class handler and the caller gets false;
                // no settings are touched.
                await HandleException(ex, false);
                return false;
            }
        }
        internal async Task<List<NewsResult>> CheckForUpdateNews(string lang)
        {
            DataWebRepository DataWebRepository = new DataWebRepository();
            try
            {
                string projectKey = BackendConfigurationFactory.ProjectKey;

           
                // Passes null instead of a stored date, so this query is not narrowed by the
                // last-loaded news time.
                var result = await DataWebRepository.News(projectKey, null, lang: lang);
                // Only an empty, non-null list marks the check as done here; a non-empty list
                // leaves that to UpdateNews, and null (a failed request) leaves the old time so
                // the next call retries.
                if (result!=null && result.Count == 0)
                {
                    SetNewsCheckedTime();
                }

                return result;
            }
            catch (Exception ex)
            {
                await HandleException(ex, true);
                // Null tells the caller the check failed, which is different from an empty list
                // meaning nothing changed.
                return null;
            }
        }

        internal void SetNewsCheckedTime()
        {
            SettingsManager.Instance.SaveLastCheckedNews(DateTime.Now);
        }

        internal void SetNewsCustomPagesCheckedTime()
        {
            SettingsManager.Instance.SaveLastCheckedNewsCustomPages(DateTime.Now);
        }

        /// <summary>
        /// Downloads and extracts each listed page in order, then records the newest DateUpdate as
        /// the last-loaded time for the next incremental check.
        /// </summary>
        internal async Task<bool> UpdateNewsCustomPages(string lang, List<NewsResult> newsResult)
        {
            FileWebRepository webRepository = new FileWebRepository();
            try
            {
                // Starts at MinValue, so an empty list, or one where every DateUpdate is null,
                // stores MinValue.
                DateTime lastUpdateTime = DateTime.MinValue;
                foreach (var news in newsResult)
                {
                    byte[] data = await webRepository.GetFileFromUrl(news.Url);
                    await SaveNewsCustompages(lang, news.ID_CustomPage, data);
                    // A null DateUpdate compares as false and is skipped; with updates at T1 and a
                    // later T2, lastUpdateTime ends as T2.
                    if(news.DateUpdate > lastUpdateTime)
                    {
                        lastUpdateTime = news.DateUpdate.Value;
                    }
                }
                // If any page fails, control jumps to the catch before this line, so the old
                // last-loaded date remains and the next check returns the same pages again; pages
                // already extracted stay on disk.
                SettingsManager.Instance.SaveLastLoadedNewsCustomPages(lastUpdateTime);
                SetNewsCustomPagesCheckedTime();

                // Records the current language as the one the custom pages were last loaded for.
                SettingsManager.Instance.UpdateLastLanguageCode();

                return true;
            }
            catch (Exception ex)
            {
                await HandleException(ex, true);
                return false;
            }
        }

        internal async Task<List<NewsResult>> CheckForUpdateNewsCustomPages(string lang)
        {
            DataWebRepository DataWebRepository = new DataWebRepository();
            try
            {
                string projectKey = BackendConfigurationFactory.ProjectKey;
                DateTime lastUpdateDate = SettingsManager.Instance.LoadLastLoadedNewsCustomPages();

                // Unlike CheckForUpdateNews, this query is narrowed by the stored last-loaded
                // date, which starts at MinValue until the first successful update.
                var result = await DataWebRepository.News(projectKey, lastUpdateDate, lang);

                if (result != null && result.Count == 0)
                {
                    SetNewsCustomPagesCheckedTime();
                }

                return result;
            }
            catch (Exception ex)
            {
                await HandleException(ex, true);
                return null;
            }
        }

        /// <summary>
        /// Relative root under the app's internal storage; pages go to
        /// newsCustomPages/&lt;lang&gt;/id&lt;id&gt;.
        /// </summary>
        private static string newsCustomPagesFolder = "newsCustomPages";

        /// <summary>
        /// Initial count 1 makes this a single lock shared by every instance, held by extraction
        /// and by each page read.
        /// </summary>
        static SemaphoreSlim semaphoreNews = new SemaphoreSlim(1);
        /// <summary>
        /// Replaces the whole folder of one page with the contents of a zip archive.
        /// </summary>
        public async Task SaveNewsCustompages(string lang, int id, byte[] data)
        {
            try
            {
                // Waiting happens inside the try, so the finally below releases the lock on every
                // exit path, including the exception thrown for a bad archive.
                await semaphoreNews.WaitAsync();
            
                using var archive = new ZipArchive(new MemoryStream(data), ZipArchiveMode.Read);

                // Directory entries have an empty Name and are dropped; file entries keep their
                // FullName, so sub-folders inside the archive are recreated under the page folder.
                List<ZipArchiveEntry> fileEntries = archive.Entries.Where(x => !String.IsNullOrWhiteSpace(x.Name)).ToList();


                // For lang "en-GB" and id 5 this gives newsCustomPages/en-GB/id5.
                String newsCustomPagePath = Path.Combine(newsCustomPagesFolder,lang, "id" + id);

                // Every entry is checked before anything is deleted, so an archive that is
                // rejected leaves the previous version of the page in place.
                if (fileEntries.Any(x => !IsInsideFolder(newsCustomPagePath, x.FullName)))
                {
                    throw new InvalidDataException(String.Format("NewsCustomPage ID = {0}/id{1}: archive entry points outside the page folder", lang, id));
                }

                AbsInternalFileManager newsCustomPageManager = Device.Instance.GetInternalFileManager(newsCustomPagePath);

                // The old folder is removed recursively first, so files that are missing from the
                // new archive do not survive.
                if (newsCustomPageManager.ExistsDirectory())
                {
                    await newsCustomPageManager.DeleteDirectory(true);
                    await ErrorLog.Instance.AddRecord(ErrorTypes.Information, String.Format("NewsCustomPage ID = {0}/id{1}", lang, id), "Old directory deleted", false);
                }

                foreach (var zipArchiveEntry in fileEntries)
                {
                    String saveFilePath = Path.Combine(newsCustomPagePath, zipArchiveEntry.FullName);

                    using (var mso = new MemoryStream())
                    using (var entryStream = zipArchiveEntry.Open())
                    {
                        // The whole entry is read into memory and then written with one call per
                        // file.
                        entryStream.CopyTo(mso);
                        await Device.Instance.GetInternalFileManager(saveFilePath).CreateAndWriteBytes(mso.ToArray());
                    }
                }

                await ErrorLog.Instance.AddRecord(ErrorTypes.Information, String.Format("NewsCustomPage ID = {0}/id{1}", lang, id), "NewsCustomPage directory extracted and saved", false);
            }
            finally
            {
                semaphoreNews.Release();
            }
        }

        /// <summary>
        /// Returns true when entryName, joined to folder and normalised, still lies inside folder.
        /// </summary>
        private static bool IsInsideFolder(string folder, string entryName)
        {
            // GetFullPath resolves ".." segments against the current directory. The trailing
            // separator stops a sibling from matching by prefix: ".../id5/" does not match
            // ".../id50/a".
            string basePath = Path.GetFullPath(folder).TrimEnd(Path.DirectorySeparatorChar, Path.AltDirectorySeparatorChar) + Path.DirectorySeparatorChar;
            // An entry "../id6/x" under folder .../en-GB/id5 resolves to .../en-GB/id6/x, fails
            // the prefix test and is rejected; the comparison is ordinal, so it is case-sensitive.
            string fullPath = Path.GetFullPath(Path.Combine(folder, entryName));
            return fullPath.StartsWith(basePath, StringComparison.Ordinal);
        }

        /// <summary>
        /// Reads index.html of a page for the currently selected language, which may differ from
        /// the language the page was saved under.
        /// </summary>
        public async Task<String> GetNewsCustomPageText(int id)
        {
            try
            {
                await semaphoreNews.WaitAsync();
            
                var lang = SettingsManager.Instance.LoadLanguage();

                AbsInternalFileManager newsCustomPageManager = Device.Instance.GetInternalFileManager(Path.Combine(newsCustomPagesFolder, lang.Code, ("id" + id), "index.html"));
                if (newsCustomPageManager.Exists())
                {
                    return await newsCustomPageManager.ReadAllText();;
                }
                // A missing file yields an empty string, not an exception.
                return String.Empty;
            }
            finally
            {
                semaphoreNews.Release();
            }
        }

        /// <summary>
        /// Same lookup as GetNewsCustomPageText but for blockAddresses.txt.
        /// </summary>
        public async Task<string> GetNewsCustomPageLinks(int id)
        {
            try
            {
                await semaphoreNews.WaitAsync();

                var lang = SettingsManager.Instance.LoadLanguage();

                AbsInternalFileManager filemanager = Device.Instance.GetInternalFileManager(Path.Combine(newsCustomPagesFolder, lang.Code, ("id" + id), "blockAddresses.txt"));
                if (filemanager.Exists())
                {
                    return await filemanager.ReadAllText(); ;
                }
                return String.Empty;
            }
            finally
            {
                semaphoreNews.Release();
            }
        }

        /// <summary>
        /// Same lookup, reading index.txt.
        /// </summary>
        public async Task<String> GetNewsCustomPageSearchText(int id)
        {
            try
            {
                await semaphoreNews.WaitAsync();
            
                var lang = SettingsManager.Instance.LoadLanguage();

                AbsInternalFileManager newsCustomPageManager = Device.Instance.GetInternalFileManager(Path.Combine(newsCustomPagesFolder, lang.Code, ("id" + id), "index.txt"));
                if (newsCustomPageManager.Exists())
                {
                    return await newsCustomPageManager.ReadAllText(); ;
                }
                return String.Empty;
            }
            finally
            {
                semaphoreNews.Release();
            }
        }

        public async Task<String> GetNewsCustomPageBasePath(int id)
        {
            try
            {
                await semaphoreNews.WaitAsync();

                var lang = SettingsManager.Instance.LoadLanguage();

                // Path.Combine ignores the empty last segment, so this is the page folder itself.
                AbsInternalFileManager newsCustomPageManager = Device.Instance.GetInternalFileManager(Path.Combine(newsCustomPagesFolder ,lang.Code, ("id" + id), ""));
                // A "/" is appended so relative file names can be attached directly to the
                // returned path.
                return newsCustomPageManager.AbsolutePath + "/";
            }
            finally
            {
                semaphoreNews.Release();
            }
        }

        public async Task<byte[]> GetNewsPhoto(int documentId, string documentHash, int sizePx, CancellationToken token)
        {
            // A new caching manager is built for each call with the requested pixel size and does
            // the fetch.
            CachingDocumentManager manager = new CachingDocumentManager(sizePx);

            return await manager.GetNewsDocument(documentId, documentHash, token);

        }



        public int DefaultPictureSize
        {
            get
            {
                // 70 density-independent units converted to pixels for the current display.
                return Device.Instance.DisplayMeasures.DpToPx(70);
            }
        }
    }
}
