/*
 * Keeps one shared HTTP client and a one-slot lock around it for the whole process. The single
 * ClientStorage instance is created on first access. CreateNewClient disposes the old client and
 * swaps in a fresh no-cache client with the given timeout. Callers in HttpClientStorage take
 * Semaphore before they use HttpClient and release it when they are done.
 */
using Skeleton.Mobile.Framework.Error.Log;
using System;
using System.Net.Http;
using System.Net.Http.Headers;
using System.Threading;
using System.Threading.Tasks;

namespace Skeleton.Mobile.Framework.Data.Http.Tools
{
    internal class ClientStorage
    {
        /// <summary>
        /// Seconds, used when CreateNewClient is given no timeout.
        /// </summary>
        private const int DefaultTimeout = 20;
        private static ClientStorage instance;

        public static ClientStorage Instance
        {
            get
            {
                if (instance == null)
                {
                    instance = new ClientStorage();
                }

                return instance;
            }

        }

        private HttpClient client;
        private SemaphoreSlim semaphore;


        private ClientStorage()
        {
            // A count of 1 means only one lease of the client exists at a time, so each WaitAsync
            // must be paired with one Release.
            semaphore = new SemaphoreSlim(1);
        }


        public HttpClient HttpClient { get { return client; } }

        public SemaphoreSlim Semaphore { get { return semaphore; } }

        public void CreateNewClient(int timeoutSec = DefaultTimeout)
        {
            ErrorLog.Instance.StartAddRecord(ErrorTypes.Info, string.Format("Timeout - {0}", timeoutSec), "New HTTP client instance", false);

            client?.Dispose();
            client = new HttpClientNoCacheNoStore();
            client.Timeout = TimeSpan.FromSeconds(timeoutSec);
        }


    }

    internal class HttpClientNoCacheNoStore : HttpClient
    {
        /// <summary>
        /// Always say - No And No store - cahce
        /// </summary>
        public override Task<HttpResponseMessage> SendAsync(HttpRequestMessage request, CancellationToken cancellationToken)
        {
            // The header value is created on the first send only; later sends just set the two
            // flags again.
            if (DefaultRequestHeaders.CacheControl == null)
            {
                DefaultRequestHeaders.CacheControl = new CacheControlHeaderValue();
            }

            DefaultRequestHeaders.CacheControl.NoCache = true;
            DefaultRequestHeaders.CacheControl.NoStore = true;

            return base.SendAsync(request, cancellationToken);
        }
    }
}
