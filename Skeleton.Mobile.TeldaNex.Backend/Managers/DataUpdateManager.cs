/*
 * Downloads new public or account data files from a given URL, hands the bytes to DataManager for
 * storage, and records the update and check times in SettingsManager. A single shared instance is
 * created on the first use of Instance. The download and check methods pass failures to
 * HandleException and report them to the caller as false or null instead of throwing.
 */
using System;
using System.Threading;
using System.Threading.Tasks;
using Skeleton.Mobile.TeldaNex.Backend.DataAccess.WebService;
using Skeleton.Mobile.TeldaNex.Backend.DataAccess.WebService.Models;

namespace Skeleton.Mobile.TeldaNex.Backend.Managers
{
    public class DataUpdateManager : Framework.Data.Manager.AbsManager
    {
        private static DataUpdateManager instance;


        #region Properties
        public event EventHandler PublicDataUpdated;
        #endregion

        #region Constructors

        private DataUpdateManager() { }

        #endregion Constructors
        #region Getters / Setters

        public static DataUpdateManager Instance
        {
            get
            {
                if (instance == null)
                {
                    instance = new DataUpdateManager();
                }
                return instance;
            }
        }

        #endregion
        #region Methods

        public async Task<bool> UpdatePrivateData(string url, DateTime lastUpdateTime)
        {
            FileWebRepository fileWebRepository = new FileWebRepository("");
            try
            {
                // Settings change only after the file has been saved. The server's lastUpdateTime
                // is stored as the last load, the check time becomes now, and the last language
                // code is updated so DataManager can fall back to this file after a language
                // switch.
                await DataManager.SaveNewPrivateData(await fileWebRepository.GetFileFromUrl(url, default(CancellationToken), FileWebRepository.TimeOut));
                SettingsManager.Instance.SaveLastLoadedPrivateData(lastUpdateTime);
                SetPrivateCheckedTime();
                SettingsManager.Instance.UpdateLastLanguageCode();
                return true;
            }
            catch (Exception ex)
            {
                await HandleException(ex, false);
                return false;
            }
        }

        public async Task<bool> UpdatePublicData(string url, DateTime lastUpdateTime)
        {
            FileWebRepository fileWebRepository = new FileWebRepository("");
            try
            {
                await DataManager.SaveNewPublicData(await fileWebRepository.GetFileFromUrl(url, default(CancellationToken), FileWebRepository.TimeOut));
                SettingsManager.Instance.SaveLastLoadedPublicData(lastUpdateTime);
                SetPublicCheckedTime();
                // Raised only after the save, which has already cleared DataManager's public
                // caches, so handlers that read public data get the new file.
                PublicDataUpdated?.Invoke(this, EventArgs.Empty);
                return true;
            }
            catch (Exception ex)
            {
                await HandleException(ex, false);
                return false;
            }
        }

        /// <summary>
        /// Asks the service whether public data changed. When it reports no change, the check time
        /// is set to now; when it reports a change, nothing is recorded. A null result means the
        /// call failed or returned nothing.
        /// </summary>
        internal async Task<WSResult> CheckForUpdatePublicData()
        {
            DataWebRepository repository = new DataWebRepository();
            try
            {
                var result = await repository.ApplicationPublic();
                if (result != null && !result.IsChange)
                {
                    SetPublicCheckedTime();
                }
                
                return result;
            }
            catch (Exception ex)
            {
                await HandleException(ex, false);
                return null;
            }
        }

        internal void SetPublicCheckedTime()
        {
            SettingsManager.Instance.SaveLastCheckedPublicData(DateTime.Now);
        }

        internal void SetPrivateCheckedTime()
        {
            SettingsManager.Instance.SaveLastCheckedPrivateData(DateTime.Now);
        }


        #endregion Methods
    }
}
