/*
 * Fetches one document from the server, sized for display. Null when the server has no such
 * document.
 */
using System.Threading;
using System.Threading.Tasks;

namespace Skeleton.Mobile.Framework.Data.SF.Contracts.WebRepositories
{
    public interface IDocumentWebRepository
    {
        Task<WebApi.Document.Document> GetDocument(int id, string hash, int width, int height, string mode, CancellationToken token);
    }
}
