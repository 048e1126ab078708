/*
 * Downloads files over HTTP with the shared client and saves them on the device. DownloadFile
 * checks the URL and fetches the bytes through GetFileFromUrl. GetFileFromUrl tries at most twice
 * and turns error statuses into typed exceptions. SaveFile then writes the bytes under the target
 * folder. The image name helpers build names such as "5.png" from an ID and a URL.
 */
using System;
using System.IO;
using System.Net;
using System.Net.Http;
using System.Threading;
using System.Threading.Tasks;
using Skeleton.Mobile.Framework.Data.Http.Tools;
using Skeleton.Mobile.Framework.Device;
using Skeleton.Mobile.Framework.Device.Exceptions;
using Skeleton.Mobile.Framework.Device.Files;
using Skeleton.Mobile.Framework.Error.Log;
using Skeleton.Mobile.Framework.Data.Models.Exceptions;

namespace Skeleton.Mobile.Framework.Data.Http.Files
{
	/// <summary>
	/// File web repository.
	/// </summary>
	public class FileWebRepository
	{
		/// <summary>
		/// Milliseconds; GetFileFromUrl turns this into 15 s for the client.
		/// </summary>
		const int TimeOut = 15000;
		/// <summary>
		/// Total attempts, counting the first one.
		/// </summary>
		const int MaxTry = 2;
		string folder;

		/// <summary>
		/// Files the web repository constructor.
		/// </summary>
		/// <param name="targetFolder">Target folder.</param>
		public FileWebRepository(string targetFolder)
		{
			folder = targetFolder;
		}


		/// <summary>
		/// Downloads the file.
		/// </summary>
		/// <returns>The file.</returns>
		/// <param name="url">URL.</param>
		public async Task<string> DownloadFile(string url, string newFileName, CancellationToken cancellationToken, int timeout = TimeOut)
		{
			// An empty or malformed URL returns an empty string without sending a request.
			// Exceptions from GetFileFromUrl are not caught here.
			if ((String.IsNullOrEmpty(url) == false) && (Uri.IsWellFormedUriString(url, UriKind.RelativeOrAbsolute)))
			{
				byte[] data = await GetFileFromUrl(url, cancellationToken, timeout);

                if (data != null)
                {
                    // E.g. folder "img" and name "5.jpg" give "img/5.jpg" on Unix-style paths, and
                    // that path is returned.
                    string path = Path.Combine(folder, newFileName);
                    await SaveFile(path, data);
                    
                    return path;
                }
                else
                {
                    return string.Empty;
                }

			}
            else
            {
                return string.Empty;
            }
		}


        [Obsolete("Method is obsolete, because its name is misledaing, use method GetFileFromUrl() instead")]
		public async Task<byte[]> DownloadFileToStorage(string url, CancellationToken cancellationToken, int timeoutMiliseconds = TimeOut )
		{
			return await GetFileFromUrl(url, cancellationToken, timeoutMiliseconds);
		}


		public async Task<byte[]> GetFileFromUrl(string url, CancellationToken cancellationToken, int timeoutMiliseconds = TimeOut )
		{
			byte[] data = null;
			Exception error = null;
			int numberOfTry = 0;

			// Integer division: 15000 ms gives 15 s, but anything under 1000 ms gives 0. A 0 keeps
			// the existing client's timeout or uses the 20 s default. The lease is released when
			// the using block ends, even after an exception.
			using(var client = await HttpClientStorage.GetSafetyHttpClient(timeoutMiliseconds / 1000))
			{
				do
				{
					try
					{
						// Cleared on each pass, so the loop repeats only after an exception, never
						// after a plain non-success status.
						error = null;
						numberOfTry++;

						HttpResponseMessage response = await client.Client.GetAsync (url, cancellationToken);

						//dle atributu trida HTTPClient nevyhazuje vimku u 404 a pod, o 500 necham vimku vyhodit ...
						if(response.IsSuccessStatusCode)
						{
							data = await response.Content?.ReadAsByteArrayAsync(); 
						}
						else
						{
							//toto muze byt text/plain a nebo html
							string message = await response.Content?.ReadAsStringAsync();

							if(response.StatusCode == HttpStatusCode.Forbidden || response.StatusCode == HttpStatusCode.Unauthorized)
							{
								await ErrorLog.Instance.AddRecord(ErrorTypes.CriticalError, "Verification failed", false);
								throw new System.Security.VerificationException(response.ReasonPhrase + " \r\n " + message);
							}

							if (response.StatusCode == HttpStatusCode.BadRequest)//400
							{
								throw new NetworkConnectionError("Bad Request - " + message, response.StatusCode);
							}
							else if (response.StatusCode == HttpStatusCode.ServiceUnavailable)
							{
								throw new ServiceUnavailableException(message);
							}
							else if (response.StatusCode == HttpStatusCode.InternalServerError)
							{
								throw new InternalServerErrorException(message);
							}
                            else
                            {
                                // Statuses other than 401, 403, 400, 503 and 500 throw nothing.
                                // Data stays null, no retry happens and the method returns null.
                                message = null;
                            }


                            response = null;
						}

					}
					catch(Exception ex)
					{
						// Every exception is caught, including the typed ones above and
						// cancellation, so each one uses up an attempt. After the second failure,
						// the last exception is rethrown.
						error = ex;
						data = null;
					}

				} while(error != null && numberOfTry < MaxTry);
			}

			// The result is logged before any rethrow, so a failed download is recorded as
			// critical even when an exception follows.
			if (data != null)
			{
				await ErrorLog.Instance.AddRecord(ErrorTypes.Info, string.Format("URL - {0}", url), "FileWebRepository.GetFileFromUrl", "Downloading File");
			}
			else
			{
				await ErrorLog.Instance.AddRecord(ErrorTypes.CriticalError, "File not downloaded - " + url, "FileWebRepository.GetFileFromUrl", "Downloading File");
			}

			if (error != null)
			{
				throw error;
			}

			return data;
		}

		async Task SaveFile(string path, byte[] data)
		{
			AbsInternalFileManager fileManager = Skeleton.Mobile.Framework.Device.Device.Instance.GetInternalFileManager(path);
            await ErrorLog.Instance.AddRecord(ErrorTypes.Info, string.Format("Path - {0}", fileManager.AbsolutePath), "FileWebRepository.SaveFile", "Saving File");

            fileManager.CreateDirectory();

			await fileManager.CreateAndWriteBytes(data);
		}


        public string GetImageName(int ID, string url)
        {
            if (string.IsNullOrEmpty(url) == false)
            {
                // GetImageExtension may return ".png" or "jpg", and trimming the dot gives a
                // single form. So ID 5 with "a/b.png" yields "5.png", and with "a/b.bmp" yields
                // "5.jpg".
                string extension = GetImageExtension(url).TrimStart('.');

                return string.Format("{0}.{1}", ID, extension);
            }
            else
            {
                return string.Empty;
            }
        }

       
        public string GetImageExtension(string url)
        {
            if (string.IsNullOrEmpty(url) == false)
            {
                string extension = Path.GetExtension(url);
                // Any extension text without gif or png, including a URL with no extension,
                // becomes "jpg" with no dot. Kept extensions keep their dot, e.g. ".gif".
                if ((extension.Contains("gif") == false) && (extension.Contains("png") == false))
                {
                    extension = "jpg";
                }

                return extension;
            }
            else
            {
                return string.Empty;
            }
        }


        public string GetFileName(string url, string extension = "jpg")
        {
            if (string.IsNullOrEmpty(url) == false)
            {
                //zkusim ziskat ID file a nastavim mu priponu; bez ID pouziju nazev souboru
                //z metody GetFileNameWithoutExtension

                int index = url.IndexOf("ID=");
                if (index == -1)
                {
                    return string.Format("{0}.{1}", System.IO.Path.GetFileNameWithoutExtension(url.Split('?')[0]), extension);
                }
                index += "ID=".Length;
                string fileID = url.Substring(index);
                    
                return string.Format("{0}.{1}", fileID, extension);

            }
            else
            {
                return string.Empty;
            }
        }
	}
}
