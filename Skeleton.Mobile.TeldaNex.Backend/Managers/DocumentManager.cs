/*
 * Caches downloaded documents on the device. A database row maps each size-adjusted URL to a
 * GUID-named file under DocumentCache/ and records when it was last used. GetDocument serves the
 * document from that file, downloading it when there is no row or the file is missing. PurgeCache
 * removes files and rows not used within CacheTimeout days. A failed download yields null instead
 * of an exception.
 */
using System;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using Skeleton.Mobile.Framework.Data.Http.Files;
using Skeleton.Mobile.Framework.Device;
using Skeleton.Mobile.Framework.Error.Log;
using Skeleton.Mobile.TeldaNex.Backend.DataAccess.Database;
using Skeleton.Mobile.TeldaNex.Backend.DataAccess.Database.Models;

namespace Skeleton.Mobile.TeldaNex.Backend.Managers
{
    public class DocumentManager : Framework.Data.Manager.AbsManager
    {
        public async Task<byte[]> GetDocument(string documentUrl, DocumentSize size, CancellationToken cancellationToken)
        {
            DocumentDataDatabase db = new DocumentDataDatabase();

            // The sized URL is also the database key, so each size of a document has its own row
            // and its own file.
            documentUrl = GetSizedUrl(documentUrl, size);

            try
            {
                var document = db.GetItem(documentUrl);
                byte[] output;

                if (document != null)
                {
                    var internalFileManager = Device.Instance.GetInternalFileManager(GetFileName(document.Guid));
                    if (!internalFileManager.Exists())
                    {
                        await ErrorLog.Instance.AddRecord(ErrorTypes.Info, $"dGUID={document.Guid} dURL={document.DocumentUrl} dbID={document.DocumentDataId}", string.Empty, "Document - File not in Storage");
                        var data = await DownloadPhoto(documentUrl, cancellationToken);
                        internalFileManager.CreateDirectory();
                        await internalFileManager.WriteBytes(data);
                    }


                    // Marks the row as used now, so PurgeCache keeps it.
                    db.UpdateUsage(document);

                    output = await internalFileManager.GetBytes();
                    await ErrorLog.Instance.AddRecord(ErrorTypes.Info, $"dGUID={document.Guid} dURL={document.DocumentUrl} dbID={document.DocumentDataId}", string.Empty, "Document - File loaded from Storage");
                }
                else
                {
                    var newdocument = new DocumentData
                    {
                        DocumentUrl = documentUrl,
                        LastUsed = DateTime.Now,
                        Guid = Guid.NewGuid().ToString()
                    };
                    
                    output = await DownloadPhoto(documentUrl, cancellationToken);

                    // A row is inserted only when the download produced data. A failed download
                    // therefore leaves no entry, and the next call tries again.
                    if (output != null)
                    {
                        await ErrorLog.Instance.AddRecord(ErrorTypes.Info, "dURL=" + documentUrl, string.Empty, "Document - downloaded");

                        db.InsertItem(newdocument);

                        var internalFileManager = Device.Instance.GetInternalFileManager(GetFileName(newdocument.Guid));
                        internalFileManager.CreateDirectory();
                        await internalFileManager.WriteBytes(output);
                    }

                }

                return output;
            }
            catch (Exception ex)
            {
                // Any database or storage error is handled here, and the caller receives null.
                await HandleException(ex, true);
                return null;
            }
        }

        /// <summary>
        /// vsechny soubory stareji o 7 dni -> pokud stary soubor nenacte nikdo jiny , vymazeme jej
        /// </summary>
        /// <returns></returns>
        public async Task PurgeCache()
        {
            // The cutoff is now minus CacheTimeout days; for example, a call on the 10th at noon
            // selects rows last used before the 3rd at noon. All files are deleted before the rows
            // are removed in a single call. If a file deletion throws, the rows stay, and the next
            // purge tries them again.
            DocumentDataDatabase db = new DocumentDataDatabase();
            var itemsToDelete =  db.GetUnusedItems(DateTime.Now.Subtract(TimeSpan.FromDays(CacheTimeout)));

            if (itemsToDelete != null)
            {
                foreach (var item in itemsToDelete)
                {
                    await ErrorLog.Instance.AddRecord(ErrorTypes.Info, $"dGUID={item.Guid} dURL={item.DocumentUrl} dbId={item.DocumentDataId}", string.Empty, "Cache Purge Deleting");
                    var internalFileManager = Device.Instance.GetInternalFileManager(GetFileName(item.Guid));
                    await internalFileManager.Delete();
                }
                db.DeleteItems(itemsToDelete);
            }
        }

        private async Task<byte[]> DownloadPhoto(string documentUrl, CancellationToken cancellationToken)
        {
            // Download errors are handled here and turned into null, so GetDocument's own catch
            // never sees them.
            FileWebRepository webRepository = new FileWebRepository(DocumentFolder);
            try
            {
                return await webRepository.GetFileFromUrl(documentUrl, cancellationToken, 15000);
            }
            catch (Exception ex)
            {
                await HandleException(ex, false);
                return null;
            }
        }

        private string GetFileName(string guid)
        {
            return DocumentFolder + guid + ".dat";
        }

        public const string DocumentFolder = "DocumentCache/";
        public const int CacheTimeout = 7;

        public const string TinySize = "_tiny";
        public const string NormalSize = "_normal";
        public const string SmallSize = "_small";

        /// <summary>
        /// Rewrites the size marker in the URL to the requested size. Markers are checked in the
        /// order _normal, _tiny, _small, and only the first one found is used; every occurrence of
        /// it is replaced. A URL without any marker is returned unchanged, and sizes other than
        /// Tiny and Small map to _normal. Example: photo_small.jpg with Tiny becomes
        /// photo_tiny.jpg. url must not be null.
        /// </summary>
        public static string GetSizedUrl(string url, DocumentSize size)
        {
            string replace = null;
            if (url.Contains(NormalSize))
            {
                replace = NormalSize;
            }
            else if (url.Contains(TinySize))
            {
                replace = TinySize;
            }
            else if (url.Contains(SmallSize))
            {
                replace = SmallSize;
            }

            if (replace == null)
            {
                return url;
            }

            string replaceWith = NormalSize;
            if (size == DocumentSize.Tiny)
            {
                replaceWith = TinySize;
            }
            else if (size == DocumentSize.Small)
            {
                replaceWith = SmallSize;
            }

            return url.Replace(replace, replaceWith);
        }
    }
}
