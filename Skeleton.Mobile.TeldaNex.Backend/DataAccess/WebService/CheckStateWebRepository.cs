/*
 * Asks the web service's CheckState endpoint about this app, sending the project key, app version,
 * device OS and language code, and returns the parsed result. Info log records are added before
 * the request and after it returns.
 */
using System.Threading.Tasks;
using Skeleton.Mobile.Framework.Data.Rest.RestWebRepository;
using Skeleton.Mobile.Framework.Device;
using Skeleton.Mobile.Framework.Error.Log;
using Skeleton.Mobile.TeldaNex.Backend.Configuration;
using Skeleton.Mobile.TeldaNex.Backend.DataAccess.WebService.Models;
using Skeleton.Mobile.TeldaNex.Backend.Models;

namespace Skeleton.Mobile.TeldaNex.Backend.DataAccess.WebService
{
    class CheckStateWebRepository
    {
        /// <summary>
        /// The key comes from BackendConfigurationFactory, and the OS and version come from the
        /// Device singleton, so the caller supplies only the language.
        /// </summary>
        public async Task<CheckStateResult> CheckState(Language language)
        {
            string ProjectKey = BackendConfigurationFactory.ProjectKey;
            string OS = Device.Instance.CurrentDeviceManager.OS;
            string AppVer = Device.Instance.CurrentAppManager.Version;

            ErrorLog.Instance.StartAddRecord(ErrorTypes.Info, $"Key={ProjectKey}&Version={AppVer}&Platform={OS}&Lang={language.Code}", "", "CheckPageWebRepository.CheckPage started");

            // A new RestManager is built for each call, aimed at the URL of the currently selected
            // web service from a fresh TeldaNexConfigurationFactory.
            RestManager<CheckStateResult> webApiManager = new RestManager<CheckStateResult>(new TeldaNexConfigurationFactory().AppWebServiceConfiguration.SelectedWebService.URL, "");
            ErrorLog.Instance.StartAddRecord(ErrorTypes.Info, $" methodUrl: CheckPage; Key={ProjectKey}&Version={AppVer}&Platform={OS}&Lang={language.Code}",
                "CheckPageWebRepository.CheckPage - SendGetRequest");            
            // The query is built by hand without escaping, so it is sent exactly as the values
            // read above produce it.
            CheckStateResult result = await webApiManager.SendGetRequest("CheckState", $"?Key={ProjectKey}&Version={AppVer}&Platform={OS}&Lang={language.Code}");

            // The finish record logs the result's text form before it is returned unchanged.
            ErrorLog.Instance.StartAddRecord(ErrorTypes.Info, result.ToString(), "", "CheckPageWebRepository.CheckPage finished");
            return result;
        }
    }
}
