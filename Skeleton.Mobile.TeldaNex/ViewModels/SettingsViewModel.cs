/*
 * Backs the settings screen, where the user picks the application language and switches push
 * notifications for news on or off. The constructor loads the saved language, throwing when there
 * is none, and preselects the Yes or No item that matches the stored flag. LoadDataInternal
 * fetches the allowed menu types for a logged-in or anonymous user and uses them to decide which
 * settings are visible. Picking a language switches the culture, saves it, and then
 * ChangeLanguageData downloads each data set again, rebuilds the root page and shows at most one
 * offline dialog.
 */
using Skeleton.Mobile.Framework.Controls.Forms.ViewModels;
using Skeleton.Mobile.Framework.Data.Models;
using Skeleton.Mobile.TeldaNex.Backend.Configuration;
using Skeleton.Mobile.TeldaNex.Backend.Managers;
using Skeleton.Mobile.TeldaNex.Backend.Models;
using Skeleton.Mobile.TeldaNex.DependencyServices;
using Skeleton.Mobile.TeldaNex.Tools;
using Skeleton.Mobile.TeldaNex.Views;
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Threading.Tasks;
using Xamarin.Forms;
using Skeleton.Mobile.Framework.Device;

namespace Skeleton.Mobile.TeldaNex.ViewModels
{
    internal class SettingsViewModel : CancellationViewModel
    {
        private List<Language> languages;
        private Language selectedLanguage;
        /// <summary>
        /// Always one of the two PushNotificationNews instances or null, because the setter
        /// compares references.
        /// </summary>
        private IDItem<bool> selectedPushNotificationNews;
        private bool isLanguagesVisible;
        private bool isPushNotificationNewsVisible;

        /// <summary>
        /// Labels are localized once, when the view model is built, so they keep the language that
        /// was active at that time.
        /// </summary>
        public List<IDItem<bool>> PushNotificationNews { get; }
            = new List<IDItem<bool>>()
            {
                new IDItem<bool>(true, "Yes".LocalizeResx()),
                new IDItem<bool>(false, "No".LocalizeResx())
            };

        public SettingsViewModel()
        {
            // Nastaví defaultně 
            selectedLanguage = SettingsManager.Instance.LoadLanguage();
            if (selectedLanguage == null)
            {
                throw new Exception("Language not found");
            }

            var pushNotificationNews = SettingsManager.Instance.LoadPushNotificationNews();
            // The IDs true and false are distinct, so at most one item matches; if none does, the
            // selection stays null.
            selectedPushNotificationNews = PushNotificationNews
                .SingleOrDefault(item => item.ID == pushNotificationNews);
        }

        protected override async Task<bool> LoadDataInternal()
        {
            // The base result is returned unchanged; the list loaded below only affects which
            // settings are visible.
            var success = await base.LoadDataInternal();

            var manager = new AllowedListManager();
            using (new ManagerAssistant(this, manager, string.Empty, startPageBackgroundWorking: false))
            {
                // Logged-in users get the private menu types, everyone else gets the public ones.
                var list = UserManager.Instance.IsLoggedIn 
                    ? await manager.PrivateTypes() : await manager.PublicTypes();
                // The language picker appears only when at least two languages are configured.
                IsLanguagesVisible = Languages.Count > 1;
                // Both are required: notifications enabled in the backend configuration, and a
                // NewNews item among the allowed types.
                IsPushNotificationNewsVisible = BackendConfigurationFactory.IsNotificationsEnabled
                    && list.Any(item => item.ItemType == MenuItemType.NewNews);
            }

            return success;
        }

        public List<Language> Languages
        {
            get
            {
                if (languages == null)
                {
                    // Loaded lazily and then cached for the life of this instance.
                    languages = BackendConfigurationFactory.GetLanguageList();
                }

                return languages;
            }
        }

        public Language SelectedLanguage
        {
            get
            {
                return selectedLanguage;
            }
            set
            {
                // Null and the already selected language are ignored. The culture is switched
                // first, so the localized loading texts used below are already in the new
                // language.
                if (selectedLanguage != value && value != null)
                {
                    selectedLanguage = value;
                    // A code that CultureInfo does not recognise throws CultureNotFoundException
                    // here, before anything is saved.
                    Framework.Device.Device.Instance.LanguageManager.SetApplicationLanguage(new CultureInfo(selectedLanguage.Code));
                    SaveLanguageCode(selectedLanguage);
                    // async void, so the setter returns while the data refresh is still running.
                    ChangeLanguageData();
                }
            }
        }

        public IDItem<bool> SelectedPushNotificationNews
        {
            get
            {
                return selectedPushNotificationNews;
            }
            set
            {
                if (selectedPushNotificationNews != value)
                {
                    selectedPushNotificationNews = value;
                    // Saved before PropertyChanged is raised; the save runs asynchronously and is
                    // not awaited.
                    SavePushNotificationNews(value.ID);
                    OnPropertyChanged(nameof(SelectedPushNotificationNews));
                }
            }
        }

        public bool IsLanguagesVisible
        {
            get
            {
                return isLanguagesVisible;
            }
            set
            {
                isLanguagesVisible = value;
                OnPropertyChanged(nameof(IsLanguagesVisible));
            }
        }

        public bool IsPushNotificationNewsVisible
        {
            get
            {
                return isPushNotificationNewsVisible;
            }
            set
            {
                isPushNotificationNewsVisible = value;
                OnPropertyChanged(nameof(IsPushNotificationNewsVisible));
            }
        }

        public int AttachedPageId { get; set; }

        private async void SavePushNotificationNews(bool value)
        {
            var manager = SettingsManager.Instance;
            using (new ManagerAssistant(this, manager, string.Empty, startPageBackgroundWorking: false))
            {
                manager.SavePushNotificationsNews(value);
                // True registers the device for news notifications, and false unregisters the
                // device through the user manager, which can be cancelled by the view model's
                // token.
                if (value)
                {
                    await DependencyService.Get<INotifications>().RegisterToPushNotificationNews();
                }
                else
                {
                    await UserManager.Instance.UnregisterDevice(CancelToken);
                }
            }
        }

        private void SaveLanguageCode(Language language)
        {
            var manager = SettingsManager.Instance;
            using (new ManagerAssistant(this, manager, "Settings_Loading".LocalizeResx(), startPageBackgroundWorking: false))
            {
                manager.SaveLanguage(language);
            }
        }

        private async void ChangeLanguageData()
        {
            // The overlay is set by hand because the assistant below has background working turned
            // off; it covers the registration refresh and all five updates until it is cleared
            // afterwards.
            SetBackgroundWorking(true, "Settings_Updating".LocalizeResx());

            await UserManager.Instance.RefreshDeviceRegistration(CancelToken);
            var manager = new UpdateManager();
            ChangeLanguageResult publicResult;
            ChangeLanguageResult customPagesResult;
            ChangeLanguageResult privateResult;
            ChangeLanguageResult newsResult;
            ChangeLanguageResult newsCustomPagesResult;
            using (new ManagerAssistant(this, manager, string.Empty, startPageBackgroundWorking: false, showDialogAfterError: false))
            {
                // Each data set's Clear call comes right before its own update, in the order
                // public, custom pages, private, news, news custom pages.
                SettingsManager.Instance.ClearPublicDataCheckedAndLoaded();
                publicResult = await manager.UpdateAndRefreshPublicData();
                SettingsManager.Instance.ClearCustomPagesCheckedAndLoaded();
                customPagesResult = await manager.UpdateAndRefreshCustomPages();
                SettingsManager.Instance.ClearPrivateDataCheckedAndLoaded();
                // NotAvaliable is kept when nobody is logged in, and it matches none of the dialog
                // conditions below.
                privateResult = ChangeLanguageResult.NotAvaliable;
                if (UserManager.Instance.CurrentUser != null)
                {
                    privateResult = await UpdateAndRefreshPrivateData();
                }
                SettingsManager.Instance.ClearNewsCheckedAndLoaded();
                newsResult = await manager.UpdateAndRefreshNews();
                SettingsManager.Instance.ClearNewsCustomPagesCheckedAndLoaded();
                newsCustomPagesResult = await manager.UpdateAndRefreshNewsCustomPages();
            }
            SetBackgroundWorking(false, "");
            // The root page is rebuilt after the overlay is cleared, so the navigation shows the
            // data in the new language.
            await RepeatNavigationToHere();

            // Only one dialog is shown, chosen by priority: old cached public or private data
            // first, then offline with no data, then old cached custom pages or news. For example,
            // public OfflineNoData together with news OfflineLastDataCached shows only the second
            // dialog.
            if (publicResult == ChangeLanguageResult.OfflineLastDataCached || privateResult == ChangeLanguageResult.OfflineLastDataCached)
            {
                Framework.Device.Device.Instance.Dialogs.ShowDialog("Settings_LanguageDialogTitle".LocalizeResx(),
                    "Settings_LanguageDialogOfflineLastSaved".LocalizeResx());
            }
            else if (publicResult == ChangeLanguageResult.OfflineNoData || privateResult == ChangeLanguageResult.OfflineNoData)
            {
                Framework.Device.Device.Instance.Dialogs.ShowDialog("Settings_LanguageDialogTitle".LocalizeResx(),
                    "Settings_LanguageDialogOffline".LocalizeResx());
            }
            else if (customPagesResult == ChangeLanguageResult.OfflineLastDataCached ||
                newsResult == ChangeLanguageResult.OfflineLastDataCached || 
                newsCustomPagesResult == ChangeLanguageResult.OfflineLastDataCached)
            {
                Framework.Device.Device.Instance.Dialogs.ShowDialog("Settings_LanguageDialogTitle".LocalizeResx(),
                    "Settings_LanguageDialogCustomPages".LocalizeResx());
            }
        }

        private async Task<ChangeLanguageResult> UpdateAndRefreshPrivateData()
        {
            
            // Errors stay silent here; if the login already brought in fresh data, no local
            // fallback is needed.
            var permanentLoginResult = await LoginAssistant.PermanentLoginForResult(showErrors: false, this, backgroundWorking: false);

            if (permanentLoginResult.DataUpdated)
            {
                return ChangeLanguageResult.DataUpdated;
            }
            else
            {
                // Otherwise the language change is tried on the data kept on the device: None
                // means there was nothing to use offline, and any other source means older cached
                // data was used.
                var localPrivateResult = await UserManager.Instance.TryChangeLanguageData();
                if (localPrivateResult == AcountDataSource.None)
                {
                    return ChangeLanguageResult.OfflineNoData;
                }
                else
                {
                    return ChangeLanguageResult.OfflineLastDataCached;
                }
            }
        }

        private async Task RepeatNavigationToHere()
        {
            // Replaces the whole main page with a new root built from a bundle that marks the
            // language change.
            var root = await RootPage.GetRootPage(NavigationBundleFactory.BundleLanguageChanged());
            App.Current.MainPage = root;
        }
    }
}
