/*
 * Keeps the signed-in user in a lazily created singleton and manages the push-notification
 * registration. Login sends the credentials to UserWebRepository. On success it either updates
 * private data or records the check time, saves the credentials if they changed, refreshes account
 * data and calls LoadUser. LoadUser builds CurrentUser from DataManager's account info and raises
 * LoginChanged. Permanent and offline login reuse credentials from AccountStorage and fall back to
 * locally stored account data. The push token lives in device settings under two keys: a refresh
 * unsubscribes the stored token for every configured language and then subscribes it again along
 * with the previous token.
 */
using System;
using System.Threading;
using System.Threading.Tasks;
using Skeleton.Mobile.Framework.Data.Manager;
using Skeleton.Mobile.Framework.Data.SF.Notification;
using Skeleton.Mobile.Framework.Device;
using Skeleton.Mobile.Framework.Error.Log;
using Skeleton.Mobile.TeldaNex.Backend.Configuration;
using Skeleton.Mobile.TeldaNex.Backend.DataAccess.AccountStorage;
using Skeleton.Mobile.TeldaNex.Backend.DataAccess.WebService;
using Skeleton.Mobile.TeldaNex.Backend.Models;
using Skeleton.Mobile.Framework.Data.Models.Exceptions;

namespace Skeleton.Mobile.TeldaNex.Backend.Managers
{
    public class UserManager : AbsManager
    {
        /// <summary>
        /// TokenKey holds the current push token. OldTokenKey holds the token it replaced, which is
        /// passed to SubscribeDevice.
        /// </summary>
        private const string TokenKey = "TeldaNex.UserManager.PushToken";
        private const string OldTokenKey = "TeldaNex.UserManager.PushOldToken";

        #region Singleton

        private static UserManager instance;

        /// <summary>
        /// The instance is created on first access and reused after that. The getter takes no lock.
        /// </summary>
        public static UserManager Instance
        {
            get
            {
                if (instance == null)
                {
                    instance = new UserManager();
                }
                return instance;
            }
        }

        #endregion
        
        #region Events
        
        /// <summary>
        /// LoadUser and Logout both raise this event, so handlers run after CurrentUser has been
        /// set or cleared.
        /// </summary>
        public event EventHandler LoginChanged;

        private void OnLoginChanged()
        {
            LoginChanged?.Invoke(this, EventArgs.Empty);
        }

        #endregion

        #region Public Methods

        /// <summary>
        /// Returns true only when both the stored user name and the stored password are non-empty.
        /// </summary>
        public bool IsAccountSaved()
        {
            string login = AccountStorage.UserName;
            string password = AccountStorage.Password;

            if (!String.IsNullOrEmpty(login) && !String.IsNullOrEmpty(password))
            {
                return true;
            }
            return false;
        }

        /// <summary>
        /// Makes no network call. The user is loaded only when credentials are saved and either
        /// current or last account data exists; otherwise CurrentUser stays as it was.
        /// </summary>
        public async Task TryOfflinePermanentLogin()
        {
            if (IsAccountSaved())
            {               
                if (DataManager.AccountDataExists() || DataManager.LastAccountDataExists())
                {
                    await LoadUser();
                }
            }
        }

        /// <summary>
        /// Trace: with saved credentials, a failed online Login (no dialog shown) falls back to
        /// local data. Current account data gives LoginSuccess true. Only last account data gives
        /// LoginSuccess and LoadedOldData both true. With no data, or no saved credentials, the new
        /// LoginResult is returned unchanged. DataUpdated is copied only after an online success.
        /// </summary>
        public async Task<LoginResult> TryPermanentLogin()
        {
            LoginResult result = new LoginResult();

            string login = AccountStorage.UserName;
            string password = AccountStorage.Password;

            if (!String.IsNullOrEmpty(login) && !String.IsNullOrEmpty(password))
            {
                LoginResult loginResult = await Login(login, password, false);
                if (loginResult.LoginSuccess)
                {                    
                    result.DataUpdated = loginResult.DataUpdated;
                    result.LoginSuccess = true;
                }
                else
                {
                    if (DataManager.AccountDataExists())
                    {
                        await LoadUser();
                        result.LoginSuccess = true;
                    }
                    else if (DataManager.LastAccountDataExists())
                    {
                        await LoadUser();
                        result.LoginSuccess = true;
                        result.LoadedOldData = true;
                    }
                }
            }
            return result;
        }


        /// <summary>
        /// A null Code means success. A non-null Code is turned into a ServiceUnavailableException,
        /// and like any other exception it goes to HandleException, with a dialog when
        /// showErrorDialog is true. The returned LoginResult then has nothing set by this method.
        /// </summary>
        public async Task<LoginResult> Login(String login, String password, bool showErrorDialog = true)
        {
            UserWebRepository userWebRepository = new UserWebRepository();
            LoginResult loginResult = new LoginResult();
            try
            {

                var result = await userWebRepository.TeldaNexUserLogin(login, password, SettingsManager.Instance.LoadLanguage());
                if (result.Code == null)
                {
                    DataUpdateManager dataUpdateManager = DataUpdateManager.Instance;
                    // Private data is updated only when the server reports a change and supplies a
                    // date. Otherwise only the private check time is recorded.
                    if (result.IsChange && result.Date != null)
                    {
                        loginResult.DataUpdated = await dataUpdateManager.UpdatePrivateData(result.Url, result.Date.Value);
                    }
                    else
                    {
                        dataUpdateManager.SetPrivateCheckedTime();
                    }
                    //Save new credentials
                    string savedLogin = AccountStorage.UserName;
                    string savedPassword = AccountStorage.Password;
                    // Credentials are written to AccountStorage only when they differ from the
                    // stored pair.
                    if (savedLogin != login || savedPassword != password)
                    {
                        AccountStorage.SaveCredentials(login, password);
                    }
                    // The refresh runs before LoadUser, which reads account info through
                    // DataManager.GetAccountInfo.
                    await DataManager.ForceAccountDataRefresh();
                    await LoadUser();
                    loginResult.LoginSuccess = true;
                }
                else
                {
                    throw new ServiceUnavailableException($"{result.Code} - {result.Message}");
                }
            }
            catch (Exception exception)
            {
                await HandleException(exception, showErrorDialog);
            }
            return loginResult;
        }

        /// <summary>
        /// IsLoggedIn is derived from CurrentUser, which LoadUser sets and Logout clears.
        /// </summary>
        public bool IsLoggedIn => CurrentUser != null;

        public User CurrentUser { get; set; }

        /// <summary>
        /// Stored account data is deleted first, so LoadUser has to obtain account info again. The
        /// source it reports is returned.
        /// </summary>
        public async Task<AcountDataSource> TryChangeLanguageData()
        {
            await DataManager.DeleteAccountData();
            return await LoadUser();
        }

        /// <summary>
        /// Before the new token is stored, a non-empty previous token is copied to OldTokenKey. If
        /// there is no previous token, OldTokenKey keeps its earlier value.
        /// </summary>
        public async Task RefreshDeviceRegistration(string token, CancellationToken cancellationToken)
        {
            string oldtoken = Device.Instance.Settings.GetVariable(TokenKey, String.Empty);
            if (String.IsNullOrEmpty(oldtoken) == false)
            {
                Device.Instance.Settings.SetVariable(oldtoken, OldTokenKey);
            }
            Device.Instance.Settings.SetVariable(token, TokenKey);
            await RefreshDeviceRegistration(cancellationToken);
        }

        /// <summary>
        /// The unsubscribe runs first and reads TokenKey itself. When this method is reached
        /// through the token overload, TokenKey already holds the new token at that point.
        /// </summary>
        public async Task RefreshDeviceRegistration(CancellationToken cancellationToken)
        {
            await UnregisterDevice(cancellationToken);

            // Get saved old token
            string oldToken =  Device.Instance.Settings.GetVariable(OldTokenKey, String.Empty);
            // An empty stored old token is sent to SubscribeDevice as null.
            if (oldToken == String.Empty)
            {
                oldToken = null;
            }
            // Get saved new token
            string token = Device.Instance.Settings.GetVariable(TokenKey, String.Empty);
            
            // Subscribe
            Language language = SettingsManager.Instance.LoadLanguage();
            // The app id is "TeldaNex_" followed by the notification client id. The language code
            // is sent in the argument logged as UserId.
            string appId = "TeldaNex_"+BackendConfigurationFactory.NotificationClientId;
            await ErrorLog.Instance.AddRecord(ErrorTypes.Info, $"AppId - {appId}\r\nUserId={language.Code}\r\nToken - {token}\r\nOld token - {oldToken}", "Register push notifications via SkeletonDeviceTokenManager");
            SkeletonDeviceTokenManager skeletonManager = new SkeletonDeviceTokenManager(new TeldaNexConfigurationFactory());
            await skeletonManager.SubscribeDevice(appId, Device.Instance.CurrentDeviceManager.PushNotificationPlatformId, language.Code, token, cancellationToken, oldToken);
        }

        /// <summary>
        /// With a stored token, UnsubscribeDevice is awaited once for each language in the
        /// configured list, one after another. Without a token, nothing is sent and only an error
        /// record is logged.
        /// </summary>
        public async Task UnregisterDevice(CancellationToken cancellationToken)
        {
            string token = Device.Instance.Settings.GetVariable(TokenKey, string.Empty);
            if (!string.IsNullOrEmpty(token))
            {
                SkeletonDeviceTokenManager skeletonManager = new SkeletonDeviceTokenManager(new TeldaNexConfigurationFactory());
                var list = BackendConfigurationFactory.GetLanguageList();
                foreach (var item in list)
                {
                    await skeletonManager.UnsubscribeDevice(item.ShortCode, token, "TeldaNex", cancellationToken);
                }
            }
            else
            {
                await ErrorLog.Instance.AddRecord(ErrorTypes.Error, $"Device wasn't unregistred because DeviceID was null");
            }
        }

        /// <summary>
        /// Clears the user, the credentials and the account data, then refreshes public data. The
        /// private check and load times are reset to DateTime.MinValue, the value this code uses
        /// for "never loaded". LoginChanged is raised last.
        /// </summary>
        public async Task Logout()
        {
            CurrentUser = null;
            AccountStorage.DeleteCredentials();
            await DataManager.DeleteAccountData();
            await DataManager.ForcePublicDataRefresh();
            SettingsManager settingsManager = SettingsManager.Instance;
            settingsManager.SaveLastCheckedPrivateData(DateTime.MinValue);
            settingsManager.SaveLastLoadedPrivateData(DateTime.MinValue);
            LoginChanged?.Invoke(this, EventArgs.Empty);
        }

        #endregion

        #region Private Methods

        /// <summary>
        /// The photo is fetched at Normal size without cancellation, and only when the account has
        /// a non-empty photo id; otherwise it is null. Public data is refreshed after CurrentUser
        /// is built, and LoginChanged is raised once that refresh finishes.
        /// </summary>
        private async Task<AcountDataSource> LoadUser()
        {
            AccountInfo account = await DataManager.GetAccountInfo();

            byte[] photo;
            DocumentManager manager = new DocumentManager();
            if (String.IsNullOrEmpty(account.PrivateData.Account.Photo) == false)
            {
                photo = await manager.GetDocument(account.PrivateData.Account.Photo, DocumentSize.Normal, CancellationToken.None);
            }
            else
            {
                photo = null;
            }
            
            CurrentUser = new User
            {
                Id = account.PrivateData.Account.Id,
                Login = account.PrivateData.Account.Login,
                FirstName = account.PrivateData.Account.FirstName,
                Lastname = account.PrivateData.Account.LastName,

                Photo = photo
            };
            await DataManager.ForcePublicDataRefresh();
            LoginChanged?.Invoke(this, EventArgs.Empty);
            // Source reports where GetAccountInfo obtained the account info, and
            // TryChangeLanguageData passes it on to its caller.
            return account.Source;
        }

        #endregion
    }
}
