/*
 * Calls a REST web API with GET through the shared HTTP client of Data.Http and reads the JSON
 * answer into T with Newtonsoft. The URL is the base address, the controller part, the method and
 * the query, joined as they are. A non-success status is mapped as FileWebRepository does: 401/403
 * VerificationException, 400 NetworkConnectionError, 503 ServiceUnavailableException, 500
 * InternalServerErrorException, and any other status gives null. An answer that is not JSON of T
 * raises BadContentFormatException with the body.
 */
using System;
using System.Net;
using System.Net.Http;
using System.Security;
using System.Threading;
using System.Threading.Tasks;
using Newtonsoft.Json;
using Skeleton.Mobile.Framework.Data.Http.Tools;
using Skeleton.Mobile.Framework.Data.Models.Exceptions;
using Skeleton.Mobile.Framework.Device.Exceptions;
using Skeleton.Mobile.Framework.Error.Log;
using Skeleton.Mobile.Framework.Tools.Nullable;

namespace Skeleton.Mobile.Framework.Data.Rest.RestWebRepository
{
    public class RestManager<T> where T : class
    {
        /// <summary>
        /// Seconds; the same as FileWebRepository, so the shared client is not rebuilt between them.
        /// </summary>
        private const int TimeoutSeconds = 15;

        private readonly string baseAddress;
        private readonly string controllerUrl;

        /// <summary>
        /// controllerUrl is put between the base address and every method.
        /// </summary>
        public RestManager(string baseAddress, string controllerUrl, object headers = null)
        {
            this.baseAddress = baseAddress;
            this.controllerUrl = controllerUrl ?? string.Empty;
        }

        /// <summary>
        /// GET base + controller + methodUrl + parameters (parameters start with '?'). withoutOutput
        /// keeps the answer out of the log.
        /// </summary>
        public async Task<T> SendGetRequest(string methodUrl, string parameters, bool withoutOutput = false, CancellationToken cancellationToken = default(CancellationToken))
        {
            string url = baseAddress + controllerUrl + methodUrl + parameters;
            string content;

            using (var client = await HttpClientStorage.GetSafetyHttpClient(TimeoutSeconds))
            {
                HttpResponseMessage response = await client.Client.GetAsync(url, cancellationToken);
                content = response.Content == null ? string.Empty : await response.Content.ReadAsStringAsync();
                await ErrorLog.Instance.AddRecord(ErrorTypes.Info, withoutOutput ? string.Empty : content, "RestManager.SendGetRequest", $"GET {url} - {(int)response.StatusCode}");

                if (!response.IsSuccessStatusCode)
                {
                    switch (response.StatusCode)
                    {
                        case HttpStatusCode.Unauthorized:
                        case HttpStatusCode.Forbidden:
                            throw new VerificationException(response.ReasonPhrase + " \r\n " + content);
                        case HttpStatusCode.BadRequest:
                            throw new NetworkConnectionError("Bad Request - " + content, response.StatusCode);
                        case HttpStatusCode.ServiceUnavailable:
                            throw new ServiceUnavailableException(content);
                        case HttpStatusCode.InternalServerError:
                            throw new InternalServerErrorException(content);
                        default:
                            return null;
                    }
                }
            }

            try
            {
                return JsonConvert.DeserializeObject<T>(content);
            }
            catch (JsonException ex)
            {
                throw new BadContentFormatException(content, ex);
            }
        }
    }
}
