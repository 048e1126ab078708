/*
 * Downloads files over HTTP and stores them on the device. DownloadFile checks the URL and gets
 * the bytes through GetFileFromUrl, which tries up to MaxTry times and writes the outcome to
 * ErrorLog. It then saves them with SaveFile under the folder given at construction and returns
 * the full path, or an empty string when the URL is unusable or no data came. GetImageName,
 * GetImageExtension and GetFileName build local file names from a URL.
 */
using System;
using System.Net.Http;
using System.Threading;
using System.Threading.Tasks;
using Skeleton.Mobile.Framework.Data.Http.Tools;
using Skeleton.Mobile.Framework.Device;
using Skeleton.Mobile.Framework.Device.Files;
using Skeleton.Mobile.Framework.Error.Log;

namespace Skeleton.Mobile.TeldaNex.Backend.DataAccess.WebService
{
    class FileWebRepository
    {
        internal const int TimeOut = 15000;
        /// <summary>
        /// At most two requests per download: the first, and one retry after any exception.
        /// </summary>
        const int MaxTry = 2;

        string folder;

        public FileWebRepository(string targetFolder = null)
        {
            folder = targetFolder;
        }

        public async Task<string> DownloadFile(string url, string newFileName, CancellationToken cancellationToken, int timeout = TimeOut)
        {
            if (!String.IsNullOrEmpty(url) && Uri.IsWellFormedUriString(url, UriKind.RelativeOrAbsolute))
            {
                byte[] data = await GetFileFromUrl(url, cancellationToken, timeout);
                if (data != null)
                {
                    // DownloadFile needs the repository built with a target folder, as
                    // Path.Combine throws on a null one.
                    string path =  System.IO.Path.Combine(folder, newFileName);
                    await SaveFile(path, data);
                    return path;
                }
                else
                    return String.Empty;
            }
            else
                return String.Empty;
        }

        public async Task<byte[]> GetFileFromUrl(string url, CancellationToken cancellationToken = default, int timeoutMiliseconds = TimeOut)
        {
            byte[] data = null;
            Exception exception = null;
            // The timeout is passed on divided by 1000 in integer arithmetic: the default 15000
            // becomes 15, and 1500 becomes 1.
            SafetyHttpClient safetyClient = await HttpClientStorage.GetSafetyHttpClient(timeoutMiliseconds / 1000);
            using (var client = safetyClient)
            {

                int retryCounter = 0;
                do
                {
                    try
                    {
                        retryCounter++;
                        // Cleared on each try, so a second try that succeeds ends the loop and
                        // nothing is thrown afterwards.
                        exception = null;
                        var response = await client.Client.GetAsync(url, cancellationToken);
                        // A non-success status throws here and so counts as a failed try, like a
                        // network or cancellation error.
                        response.EnsureSuccessStatusCode();
                        data = await response.Content?.ReadAsByteArrayAsync();
                    }
                    catch (Exception e)
                    {
                        exception = e;
                        data = null;
                    }
                } while (exception != null && retryCounter < MaxTry);
            }

            // The outcome is logged before any rethrow, so a failed download leaves an Error
            // record even though the caller gets the exception.
            if (data != null)
                await ErrorLog.Instance.AddRecord(ErrorTypes.Info, $"URL - {url}", "FileWebRepository.GetFileFromUrl", "Downloading File");
            else
                await ErrorLog.Instance.AddRecord(ErrorTypes.Error, $"File not downloaded - {url}", "FileWebRepository.GetFileFromUrl", "Downloading File");

            if (exception != null)
                throw exception;
            return data;
        }

        private async Task SaveFile(string path, byte[] data)
        {
            AbsInternalFileManager fileManager = Device.Instance.GetInternalFileManager(path);
            await ErrorLog.Instance.AddRecord(ErrorTypes.Info, string.Format("Path - {0}", fileManager.AbsolutePath), "FileWebRepository.SaveFile", "Saving File");
            fileManager.CreateDirectory();
            await fileManager.CreateAndWriteBytes(data);
        }

        public string GetImageName(int ID, string url)
        {
            if (!String.IsNullOrEmpty(url))
            {
                string extension = GetImageExtension(url).TrimStart('.');
                return string.Format("{0}.{1}", ID, extension);
            }
            else
                return string.Empty;
        }

        public string GetImageExtension(string url)
        {
            if (!String.IsNullOrEmpty(url))
            {
                string result = System.IO.Path.GetExtension(url);
                if (!result.Contains("gif") && !result.Contains("png"))
                    result = "jpg";
                return result;
            }
            else
                return string.Empty;
        }

        public string GetFileName(string url, string extension = "jpg")
        {
            if (!String.IsNullOrEmpty(url))
            {
                int iBegin = url.IndexOf("ID=");
                if (iBegin == -1)
                    return string.Format("{0}.{1}", System.IO.Path.GetFileNameWithoutExtension(url.Split('?')[0]), extension);
                iBegin += 3;
                string result = url.Substring(iBegin);
                return string.Format("{0}.{1}", result, extension);
            }
            else
                return string.Empty;
        }
    }
}
