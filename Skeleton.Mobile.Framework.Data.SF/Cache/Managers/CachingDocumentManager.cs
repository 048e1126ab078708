/*
 * Gives documents from a cache in internal storage ("DocumentsCache/{id}.json") while the cached
 * copy has the asked hash, and otherwise from the web repository that the subclass supplies, then
 * caches that answer in place of the old copy. Without a hash nothing is cached. Errors go through
 * HandleException and give null.
 */
using System;
using System.IO;
using System.Text;
using System.Threading;
using System.Threading.Tasks;
using Newtonsoft.Json;
using Skeleton.Mobile.Framework.Data.Manager;
using Skeleton.Mobile.Framework.Data.SF.Contracts.WebRepositories;
using Skeleton.Mobile.Framework.Data.SF.WebApi.Document;

namespace Skeleton.Mobile.Framework.Data.SF.Cache.Managers
{
    public abstract class CachingDocumentManager : AbsManager
    {
        private const string CacheFolder = "DocumentsCache";

        protected abstract IDocumentWebRepository GetWebRepository();

        public async Task<Document> GetImageDocumentWithCache(int id, string hash, int width, int height, string mode, CancellationToken token)
        {
            try
            {
                var file = Device.Device.Instance.GetInternalFileManager(Path.Combine(CacheFolder, id + ".json"));
                bool cacheable = !string.IsNullOrEmpty(hash);
                if (cacheable && file.Exists())
                {
                    var cached = JsonConvert.DeserializeObject<Document>(await file.ReadAllText());
                    if (cached != null && cached.Hash == hash)
                    {
                        return cached;
                    }
                }

                var document = await GetWebRepository().GetDocument(id, hash, width, height, mode, token);
                if (cacheable && document?.Content != null)
                {
                    if (file.Exists())
                    {
                        await file.Delete();
                    }
                    await file.CreateAndWriteBytes(Encoding.UTF8.GetBytes(JsonConvert.SerializeObject(document)));
                }
                return document;
            }
            catch (Exception ex)
            {
                await HandleException(ex);
                return null;
            }
        }
    }
}
