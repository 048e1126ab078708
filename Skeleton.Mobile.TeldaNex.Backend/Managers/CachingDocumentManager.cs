/*
 * Extends the framework's caching document manager to fetch images from the document detail
 * endpoint of the selected web service, resized to one fixed square size.
 */
using System;
using System.Threading;
using System.Threading.Tasks;
using Skeleton.Mobile.Framework.Data.SF.Cache.Managers;
using Skeleton.Mobile.Framework.Data.SF.Contracts.WebRepositories;
using Skeleton.Mobile.Framework.Data.SF.WebApi.WebRepositories;
using Skeleton.Mobile.TeldaNex.Backend.Configuration;

namespace Skeleton.Mobile.TeldaNex.Backend.Managers
{
    public class CachingDocumentManager : Framework.Data.SF.Cache.Managers.CachingDocumentManager
    {
        /// <summary>
        /// Used as both width and height for every resize request, fixed at construction.
        /// </summary>
        private readonly int size;

        public CachingDocumentManager(int size)
        {
            this.size = size;
        }

        public async Task<byte[]> GetNewsDocument(int documentId, string documentHash, CancellationToken token)
        {
            // The size is passed twice, so every request asks for a size by size image; the id and
            // hash go through to the cached lookup unchanged.
            var document = await GetImageDocumentWithCache(documentId, documentHash, size, size, "resize", token);

            return document.Content;
        }

        protected override IDocumentWebRepository GetWebRepository()
        {
            // A new configuration factory is built on each call, so the URL is read from whichever
            // web service is selected at that moment.
            var conf = new TeldaNexConfigurationFactory();
            return new DocumentsWebRepository(conf.AppWebServiceConfiguration.SelectedWebService.URL, "Framework/Document/Detail", "DocumentDetail");
        }
    }
}
