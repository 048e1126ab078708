/*
 * Base for web repositories that send a GET request only after CheckStateManager reports that the
 * web service can be reached. Each call builds a new REST manager for the currently selected
 * service URL, so a change of the selected service takes effect on the next request.
 */
using Skeleton.Mobile.TeldaNex.Backend.Configuration;
using Skeleton.Mobile.TeldaNex.Backend.Managers;
using Skeleton.Mobile.Framework.Error.Log;
using Skeleton.Mobile.Framework.Data.Rest.RestWebRepository;
using System.Threading.Tasks;

namespace Skeleton.Mobile.TeldaNex.Backend.DataAccess.WebService.Abstract
{
    abstract class AbsCheckingWebRepository
    {
        protected async Task<T> SendGetRequest<T>(string methodUrl, string parameters, bool withoutOutput = false) where T : class
        {
            string BaseAddress = new TeldaNexConfigurationFactory().AppWebServiceConfiguration.SelectedWebService.URL;
            RestManager<T> restService = new RestManager<T>(BaseAddress, string.Empty, null);
            CheckStateManager checkStateManager = new CheckStateManager();
            if (await checkStateManager.CanAccessWebService())
            {
                return await restService.SendGetRequest(methodUrl, parameters, withoutOutput);
            }
            else
            {
                // When access is refused, an info record is logged and null is returned, so
                // callers must handle a null result.
                ErrorLog.Instance.StartAddRecord(ErrorTypes.Info, "AbsCheckingWebRepository - SendGetRequest returning null. Cannot access WS", "CheckStateManager.CanAccesWebService returned false", "SendGetRequest finished");
                return null;
            }
        }
    }
}
