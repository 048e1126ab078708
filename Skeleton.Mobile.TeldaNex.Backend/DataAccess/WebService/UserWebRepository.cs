/*
 * Sends the login request to the TeldaNexUserLogin endpoint through the base class's checked GET
 * and logs the start, the request parameters and the result. The password is never written to the
 * log, but the user name is. The language must not be null, because its Code is read while
 * building the log text.
 */
using Skeleton.Mobile.TeldaNex.Backend.Configuration;
using Skeleton.Mobile.TeldaNex.Backend.DataAccess.WebService.Abstract;
using Skeleton.Mobile.TeldaNex.Backend.DataAccess.WebService.Models;
using Skeleton.Mobile.TeldaNex.Backend.Managers;
using Skeleton.Mobile.TeldaNex.Backend.Models;
using Skeleton.Mobile.Framework.Error.Log;
using System;
using System.Threading.Tasks;

namespace Skeleton.Mobile.TeldaNex.Backend.DataAccess.WebService
{
    class UserWebRepository : AbsCheckingWebRepository
    {
        public async Task<WSResult> TeldaNexUserLogin(string login, string password, Language language)
        {
            string projectKey = BackendConfigurationFactory.ProjectKey;
            // Returns DateTime.MinValue when no date was stored, and the query below tests for
            // that value.
            DateTime date = SettingsManager.Instance.LoadLastLoadedPrivateData();
            string BaseAddress = new TeldaNexConfigurationFactory().AppWebServiceConfiguration.SelectedWebService.URL;
            ErrorLog.Instance.StartAddRecord(ErrorTypes.Info, "UserName = " + login + ", LastLoaded=" + date.ToString("o") + ", Lang=" + language.Code, "", "UserWebRepository.TeldaNexUserLogin started" );
            ErrorLog.Instance.StartAddRecord(ErrorTypes.Info, " methodUrl: TeldaNexUserLogin; UserName = " + login + ", LastLoaded=" + date.ToString("o") + ", Lang=" + language.Code, "UserWebRepository.TeldaNexUserLogin - SendGetRequest", false);
            // Key, user name and password are escaped, with null sent as empty. The language code
            // is sent unescaped. Date is left out for DateTime.MinValue, and otherwise uses the
            // round-trip "o" format.
            WSResult response = await SendGetRequest<WSResult>("TeldaNexUserLogin", "?Key=" + Uri.EscapeDataString(projectKey ?? string.Empty) + "&UserName=" + Uri.EscapeDataString(login ?? string.Empty) + "&Password=" + Uri.EscapeDataString(password ?? string.Empty) + "&Lang=" + language.Code + (date == DateTime.MinValue ? string.Empty : "&Date=" + date.ToString("o")), false);
            // The response is null when the service could not be reached; the null-conditional
            // keeps the logging from throwing, and the null is passed on to the caller.
            ErrorLog.Instance.StartAddRecord(ErrorTypes.Info, response?.ToString(), "", "UserWebRepository.TeldaNexUserLogin finished");
            return response;
        }
    }
}
