/*
 * The document web API: GET {url}{methodUrl}?id=&hash=&width=&height=&mode= answered with the
 * document as JSON, through RestManager (so its status mapping applies; 404 gives null). The name
 * only labels the calls in the log.
 */
using System;
using System.Threading;
using System.Threading.Tasks;
using Skeleton.Mobile.Framework.Data.Rest.RestWebRepository;
using Skeleton.Mobile.Framework.Data.SF.Contracts.WebRepositories;
using Skeleton.Mobile.Framework.Error.Log;

namespace Skeleton.Mobile.Framework.Data.SF.WebApi.WebRepositories
{
    public class DocumentsWebRepository : IDocumentWebRepository
    {
        private readonly string url;
        private readonly string methodUrl;
        private readonly string name;

        public DocumentsWebRepository(string url, string methodUrl, string name)
        {
            this.url = url;
            this.methodUrl = methodUrl;
            this.name = name;
        }

        public async Task<Document.Document> GetDocument(int id, string hash, int width, int height, string mode, CancellationToken token)
        {
            string parameters = $"?id={id}&hash={Uri.EscapeDataString(hash ?? string.Empty)}&width={width}&height={height}&mode={Uri.EscapeDataString(mode ?? string.Empty)}";
            ErrorLog.Instance.StartAddRecord(ErrorTypes.Info, parameters, name + " started");
            var manager = new RestManager<Document.Document>(url, string.Empty);
            return await manager.SendGetRequest(methodUrl, parameters, true, token);
        }
    }
}
