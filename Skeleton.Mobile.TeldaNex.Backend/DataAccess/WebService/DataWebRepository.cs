/*
 * Fetches public application data, custom pages and news through the base class's SendGetRequest,
 * and returns whatever that call deserialises. Each request may carry the time of the previous
 * load, sent in the round-trip "o" format. That parameter is left out when no earlier load is
 * known, which is either null or DateTime.MinValue. ApplicationPublic reads the project key, the
 * last load time and the language itself from BackendConfigurationFactory and SettingsManager.
 * CustomPages and News take those values as arguments. Every method adds an info record at its
 * start, before its request and at its finish.
 */
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using Skeleton.Mobile.Framework.Error.Log;
using Skeleton.Mobile.TeldaNex.Backend.Configuration;
using Skeleton.Mobile.TeldaNex.Backend.DataAccess.WebService.Abstract;
using Skeleton.Mobile.TeldaNex.Backend.DataAccess.WebService.Models;
using Skeleton.Mobile.TeldaNex.Backend.Managers;

namespace Skeleton.Mobile.TeldaNex.Backend.DataAccess.WebService
{
    class DataWebRepository: AbsCheckingWebRepository
    {
        public async Task<WSResult> ApplicationPublic()
        {
            string ProjectKey = BackendConfigurationFactory.ProjectKey;
            // DateTime.MinValue here stands for "no public data loaded yet" and changes the query
            // built below.
            DateTime LastLoaded = SettingsManager.Instance.LoadLastLoadedPublicData();
            var lang = SettingsManager.Instance.LoadLanguage();

            ErrorLog.Instance.StartAddRecord(ErrorTypes.Info, $"LastLoaded={LastLoaded.ToString("o")}, Lang={lang.Code}",
                "", "DataWebRepository.ApplicationPublic started");

            ErrorLog.Instance.StartAddRecord(ErrorTypes.Info, $" methodUrl: ApplicationPublic; LastLoaded={LastLoaded.ToString("o")}, Lang={lang.Code}",
               "DataWebRepository.ApplicationPublic - SendGetRequest");
            // For example, with key K and language code L, a MinValue LastLoaded gives
            // "?Key=K&Lang=L". Any other value appends "&Date=" followed by LastLoaded in "o"
            // format.
            WSResult result = await SendGetRequest<WSResult>("ApplicationPublic", $"?Key={ProjectKey}&Lang={lang.Code}" + (LastLoaded == DateTime.MinValue ? string.Empty : $"&Date={LastLoaded.ToString("o")}"));

            // The null-conditional operator lets a null result be logged and returned instead of
            // throwing here.
            ErrorLog.Instance.StartAddRecord(ErrorTypes.Info, result?.ToString(), "", "DataWebRepository.ApplicationPublic finished");
            return result;
        }

        /// <summary>
        /// A null date and a MinValue date are treated the same: both send no DateUpdate parameter.
        /// Any other value is sent as DateUpdate in "o" format.
        /// </summary>
        public async Task<List<CustomPageResult>> CustomPages(string projectKey, DateTime? lastLoadedCustomPages, string lang)
        {
            ErrorLog.Instance.StartAddRecord(ErrorTypes.Info, $"DateUpdate={lastLoadedCustomPages?.ToString("o") ?? "null"}, Lang={lang}", "", "DataWebRepository.CustomPages started");
            ErrorLog.Instance.StartAddRecord(ErrorTypes.Info, $" methodUrl: custompage; DateUpdate={lastLoadedCustomPages?.ToString("o") ?? "null"}, Lang={lang}",
                "DataWebRepository.CustomPages - SendGetRequest");
            List<CustomPageResult> result;
            // HasValue is checked first so that Value is never read from a null nullable.
            if (lastLoadedCustomPages.HasValue && lastLoadedCustomPages.Value != DateTime.MinValue)
            {
                result = await SendGetRequest<List<CustomPageResult>>("custompage", $"?Key={projectKey}&Lang={lang}&DateUpdate={lastLoadedCustomPages.Value.ToString("o")}");
            }
            else
            {
                result = await SendGetRequest<List<CustomPageResult>>("custompage", $"?Key={projectKey}&Lang={lang}");
            }

            ErrorLog.Instance.StartAddRecord(ErrorTypes.Info, result?.ToString(), "", "DataWebRepository.CustomPages finished");
            return result;
        }

        /// <summary>
        /// This follows the same rule as CustomPages, but it calls the "news" endpoint and puts
        /// DateUpdate before Lang in the query string.
        /// </summary>
        public async Task<List<NewsResult>> News(string projectKey, DateTime? lastLoadedNews, string lang)
        {
            ErrorLog.Instance.StartAddRecord(ErrorTypes.Info, $"LastLoaded={lastLoadedNews?.ToString("o") ?? "null"}, Lang={lang}", "", "NewsWebRepository.News started");
            ErrorLog.Instance.StartAddRecord(ErrorTypes.Info, $" methodUrl: News; LastLoaded={lastLoadedNews?.ToString("o") ?? "null"}, Lang={lang}",
                "NewsWebRepository.News - SendGetRequest");
            List<NewsResult> result;
            if (lastLoadedNews.HasValue && lastLoadedNews.Value != DateTime.MinValue)
            {                
                result = await SendGetRequest<List<NewsResult>>("news", $"?Key={projectKey}&DateUpdate={lastLoadedNews.Value.ToString("o")}&Lang={lang}");
            }
            else
            {
                result = await SendGetRequest<List<NewsResult>>("news", $"?Key={projectKey}&Lang={lang}");
            }

            ErrorLog.Instance.StartAddRecord(ErrorTypes.Info, result?.ToString(), "", "DataWebRepository.News finished");
            return result;
        }
    }
}
