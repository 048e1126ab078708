/*
 * Decides when to refresh news, news custom pages, public data and custom pages, and runs each
 * refresh through its backend manager. Timed checks compare now minus the stored last-checked time
 * from SettingsManager with a timeout from the data configuration, and do nothing while the
 * timeout has not passed. Each refresh connects the backend manager to this one, asks the server
 * what changed, downloads only when something did, and then disconnects. The UpdateAndRefresh
 * methods skip the timeout and report through a ChangeLanguageResult whether fresh content was
 * fetched.
 */
using System;
using System.Threading.Tasks;

using Skeleton.Mobile.Framework.Data.Manager;
using Skeleton.Mobile.Framework.Data.SQLite;
using Skeleton.Mobile.Framework.Data.Http;
using Skeleton.Mobile.Framework.Data.Rest;
using Skeleton.Mobile.Framework.Error.Log;

using Skeleton.Mobile.TeldaNex.Backend.DataAccess.WebService.Models;
using Skeleton.Mobile.TeldaNex.Backend.Managers;
using Skeleton.Mobile.TeldaNex.Backend.Models;
using Skeleton.Mobile.TeldaNex.Backend.Configuration;
using System.Collections.Generic;

namespace Skeleton.Mobile.TeldaNex.Backend.Managers
{
    public class UpdateManager : AbsManager
    {
        /// <summary>
        /// forceUpdate skips the timeout test; the check and download still run only through
        /// NewsManager.
        /// </summary>
        public async Task CheckForUpdateNews(DateTime now, bool forceUpdate = false)
        {
            DateTime checkedNews = SettingsManager.Instance.LoadLastCheckedNews();

            var configuration = await DataManager.GetConfiguration();
            TimeSpan timeout = configuration.NewsUpdateTimeout;
            // A never-checked MinValue always passes; with a one-hour timeout and a check thirty
            // minutes ago, nothing happens unless forced.
            if (now - checkedNews >= timeout || forceUpdate)
            {
                NewsManager backendManager = NewsManager.Instance;
                // The backend manager is connected before its calls and disconnected after them,
                // each time it is used.
                this.ConnectToManager(backendManager);

                Language lang = SettingsManager.Instance.LoadLanguage();
                List<NewsResult> newsResult = null;

                    // An empty result has already set the checked time inside NewsManager; null
                    // means the request failed and leaves it unchanged.
                    newsResult = await backendManager.CheckForUpdateNews(lang.Code);

                if (newsResult != null && newsResult.Count > 0)
                {
                    // Finds the newest DateUpdate, skipping nulls: updates at T1, null and a later
                    // T2 give T2, which UpdateNews stores as the last-loaded time.
                    DateTime lastUpdateTime = DateTime.MinValue;
                    foreach (var news in newsResult)
                    {
                        if (news.DateUpdate != null)
                        {
                            if (news.DateUpdate > lastUpdateTime)
                            {
                                lastUpdateTime = news.DateUpdate.Value;
                            }
                        }
                    }
                    await backendManager.UpdateNews(lang.Code, lastUpdateTime);
                }
                this.DisconnectFromManager(backendManager);
            }
        }
        /// <summary>
        /// Always queries the server and reports OfflineRequested whenever no news came back,
        /// whether the request failed or simply found nothing.
        /// </summary>
        public async Task<ChangeLanguageResult> UpdateAndRefreshNews()
        {
            NewsManager backendManager = NewsManager.Instance;
            Language lang = SettingsManager.Instance.LoadLanguage();
            List<NewsResult> newsResult = null;
            this.ConnectToManager(backendManager);
            
                newsResult = await backendManager.CheckForUpdateNews(lang.Code);

            // Stays Online whenever news was listed, even if the following download fails, because
            // UpdateNews's result is not read.
            ChangeLanguageResult result = ChangeLanguageResult.Online;

            if (newsResult != null && newsResult.Count > 0)
            {
                DateTime lastUpdateTime = DateTime.MinValue;
                foreach (var news in newsResult)
                {
                    if (news.DateUpdate != null)
                    {
                        if (news.DateUpdate > lastUpdateTime)
                        {
                            lastUpdateTime = news.DateUpdate.Value;
                        }
                    }
                }
                await backendManager.UpdateNews(lang.Code, lastUpdateTime);
            }
            else
            {
                result = ChangeLanguageResult.OfflineRequested;
            }


            this.DisconnectFromManager(backendManager);

            return result;
        }

        /// <summary>
        /// Same flow as CheckForUpdateNews; NewsManager works out the newest date itself and stores
        /// it after extracting the pages.
        /// </summary>
        public async Task CheckForUpdateNewsCustomPages(DateTime now, bool forceUpdate = false)
        {
            DateTime checkedNews = SettingsManager.Instance.LoadLastCheckedNewsCustomPages();

            var configuration = await DataManager.GetConfiguration();
            TimeSpan timeout = configuration.NewsCustomPagesUpdateTimeout;
            if (now - checkedNews >= timeout || forceUpdate)
            {
                NewsManager backendManager = NewsManager.Instance;
                this.ConnectToManager(backendManager);

                Language lang = SettingsManager.Instance.LoadLanguage();
                List<NewsResult> newsResult = null;

                    // This query is narrowed by the stored last-loaded date, so after a successful
                    // update it lists only newer pages.
                    newsResult = await backendManager.CheckForUpdateNewsCustomPages(lang.Code);

                if (newsResult != null && newsResult.Count > 0)
                {
                    await backendManager.UpdateNewsCustomPages(lang.Code, newsResult);
                }
                this.DisconnectFromManager(backendManager);
            }
        }
        /// <summary>
        /// Result mapping matches UpdateAndRefreshNews: OfflineRequested for a null or empty list,
        /// otherwise Online whatever the extraction outcome.
        /// </summary>
        public async Task<ChangeLanguageResult> UpdateAndRefreshNewsCustomPages()
        {
            NewsManager backendManager = NewsManager.Instance;
            Language lang = SettingsManager.Instance.LoadLanguage();
            List<NewsResult> newsResult = null;
            this.ConnectToManager(backendManager);

                newsResult = await backendManager.CheckForUpdateNewsCustomPages(lang.Code);

            ChangeLanguageResult result = ChangeLanguageResult.Online;

            if (newsResult != null && newsResult.Count > 0)
            {
                await backendManager.UpdateNewsCustomPages(lang.Code, newsResult);
            }
            else
            {
                result = ChangeLanguageResult.OfflineRequested;
            }


            this.DisconnectFromManager(backendManager);

            return result;
        }

        /// <summary>
        /// Has no force flag, so the public data timeout always applies.
        /// </summary>
        public async Task CheckForUpdatePublicData(DateTime now)
        {
            DateTime checkedPublic = SettingsManager.Instance.LoadLastCheckedPublicData();

            var configuration = await DataManager.GetConfiguration();
            TimeSpan timeout = configuration.PublicUpdateTimeout;

            if (now - checkedPublic >= timeout)
            {



                DataUpdateManager backendManager = DataUpdateManager.Instance;
                this.ConnectToManager(backendManager);

                WSResult result = null;

                    result = await backendManager.CheckForUpdatePublicData();
           

                // The download runs only when the server reports a change and also gives a date,
                // which becomes the new last-loaded time.
                if (result != null && result.IsChange)
                {
                    if (result.Date != null)
                    {
                        bool isChanged = await backendManager.UpdatePublicData(result.Url, result.Date.Value);
                        if (isChanged)
                        {
                            // The local refresh runs only when UpdatePublicData reports that the
                            // data actually changed.
                            await DataManager.ForcePublicDataRefresh();
                        }
                    }
                }

                this.DisconnectFromManager(backendManager);
            }
        }

        /// <summary>
        /// Unlike the timed check, this always calls ForcePublicDataRefresh at the end, even when
        /// nothing was downloaded.
        /// </summary>
        public async Task<ChangeLanguageResult> UpdateAndRefreshPublicData()
        {
            WSResult result = null;

            DataUpdateManager backendManager = DataUpdateManager.Instance;
            this.ConnectToManager(backendManager);

            result = await backendManager.CheckForUpdatePublicData();

            ChangeLanguageResult ret = ChangeLanguageResult.Online;

            // No result, no change, or a missing date all give OfflineRequested.
            if (result != null && result.IsChange && result.Date != null)
            {
                await backendManager.UpdatePublicData(result.Url, result.Date.Value);
            }
            else
            {
                ret = ChangeLanguageResult.OfflineRequested;
            }

            this.DisconnectFromManager(backendManager);

            // Runs after disconnecting, so the local data is reloaded in every outcome.
            await DataManager.ForcePublicDataRefresh();

            return ret;
}

        /// <summary>
        /// Timed custom page refresh with no force flag; the download runs only for a non-empty
        /// change list.
        /// </summary>
        public async Task CheckForUpdateCustomPages(DateTime now)
        {
            DateTime checkedCustomPages = SettingsManager.Instance.LoadLastCheckedCustomPages();

            var configuration = await DataManager.GetConfiguration();
            TimeSpan timeout = configuration.CustomPagesUpdateTimeout;

            if (now - checkedCustomPages >= timeout)
            {
                CustomPagesManager backendManager = CustomPagesManager.Instance;
                this.ConnectToManager(backendManager);

                Language lang = SettingsManager.Instance.LoadLanguage();

                List<CustomPageResult> result = null;

           
                    result = await backendManager.CheckForUpdateCustomPages(lang.Code);

                
                if (result != null && result.Count > 0)
                {
                    await backendManager.UpdateCustomPages(lang.Code, result);
                }
                this.DisconnectFromManager(backendManager);
            }
           
        }
      
        /// <summary>
        /// Maps outcomes differently from the other refresh methods: an empty list counts as
        /// Online.
        /// </summary>
        public async Task<ChangeLanguageResult> UpdateAndRefreshCustomPages()
        {
            CustomPagesManager backendManager = CustomPagesManager.Instance;
            Language lang = SettingsManager.Instance.LoadLanguage();
            List<CustomPageResult> result = null;
            this.ConnectToManager(backendManager);

           
                result = await backendManager.CheckForUpdateCustomPages(lang.Code);
           
            ChangeLanguageResult ret = ChangeLanguageResult.Online;

            // A non-null result means the check reached the server; with no changes, ret stays
            // Online.
            if (result != null)
            {

                if (result.Count > 0)
                {
                    bool isSaved = await backendManager.UpdateCustomPages(lang.Code, result);
                    if (!isSaved)
                    {
                        // The pages listed as changed could not be saved, so the caller is told to
                        // keep using the ones already stored.
                        ret = ChangeLanguageResult.OfflineLastSaved;
                    }
                }
            }
            else
            {
            
                // A null result means the check failed, so the last saved pages stay in use.
                ret = ChangeLanguageResult.OfflineLastSaved;
            }


            this.DisconnectFromManager(backendManager);

            return ret;
        }
    }




}
