/*
 * Hands out leases on the shared HTTP client, one at a time. GetSafetyHttpClient waits on the
 * client lock under its own lock, so no other lease holds the client while it creates the client or
 * changes its timeout, and wraps the storage in a SafetyHttpClient. Disposing that lease, usually
 * through a using block, releases the client lock for the next caller.
 */
using System;
using System.Net.Http;
using System.Threading.Tasks;
using Skeleton.Mobile.Framework.Error.Log;
using System.Threading;

namespace Skeleton.Mobile.Framework.Data.Http.Tools
{
	public static class HttpClientStorage
	{
		/// <summary>
		/// Guards client creation and timeout changes. It stays held while the caller waits for the
		/// client lock, so later callers queue here.
		/// </summary>
		static SemaphoreSlim instanceSemaphore = new SemaphoreSlim(1);

		public static async Task<SafetyHttpClient> GetSafetyHttpClient(int timeoutInSeconds = 0)
		{
			try
			{
				await instanceSemaphore.WaitAsync();

				ErrorLog.Instance.StartAddRecord(ErrorTypes.Info, "Http lock - wait - begin", false);
				await ClientStorage.Instance.Semaphore.WaitAsync();
				ErrorLog.Instance.StartAddRecord(ErrorTypes.Info, "Http lock - wait - end", false);

				if (ClientStorage.Instance.HttpClient == null)
				{
					// 0 means no timeout was given: a missing client gets the 20 s default, and an
					// existing client keeps its timeout.
					if (timeoutInSeconds != 0)
					{
						ClientStorage.Instance.CreateNewClient(timeoutInSeconds);
                    }
					else
					{
						ClientStorage.Instance.CreateNewClient();
                    }
				}
				else
				{
					if (timeoutInSeconds != 0)
					{
						if (ClientStorage.Instance.HttpClient.Timeout.TotalSeconds != timeoutInSeconds)
						{
							ClientStorage.Instance.CreateNewClient(timeoutInSeconds);
                        }
					}
				}

                return new SafetyHttpClient(ClientStorage.Instance);

			}
			finally
			{
				instanceSemaphore.Release();
			}
		}
	}

    public class SafetyHttpClient : IDisposable
    {
        private ClientStorage clientStorage;

        internal SafetyHttpClient(ClientStorage storage)
        {
            clientStorage = storage;
        }

        /// <summary>
        /// Read on each access, so it returns whichever client ClientStorage holds at that moment.
        /// </summary>
        public HttpClient Client { get { return clientStorage.HttpClient; } }


        #region IDisposable implementation

        public void Dispose()
        {
            ErrorLog.Instance.StartAddRecord(ErrorTypes.Info, "Http lock - release", false);
            clientStorage.Semaphore.Release();
        }

        #endregion
    }
}
