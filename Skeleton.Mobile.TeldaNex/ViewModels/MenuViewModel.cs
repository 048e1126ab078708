/*
 * Keeps the side menu in step with login state and data updates. FillMenu asks AllowedListManager
 * for private or public item types depending on login, rebuilds MenuItems through MenuFactory, and
 * re-applies the previous selection by item id. It runs again whenever UserManager reports a login
 * change or DataUpdateManager reports a public data update; the constructor subscribes to both
 * events. MarkItemAsSelected keeps the selectedItem field and each item's Selected flag in step,
 * while setting SelectedItem only asks RootPage to navigate.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using Skeleton.Mobile.Framework.Controls.Forms.ViewModels;
using Skeleton.Mobile.Framework.Device;
using Skeleton.Mobile.Framework.Error.Log;
using Skeleton.Mobile.TeldaNex.Backend.Configuration;
using Skeleton.Mobile.TeldaNex.Backend.Managers;
using Skeleton.Mobile.TeldaNex.DependencyServices;
using Skeleton.Mobile.TeldaNex.Tools;
using Skeleton.Mobile.TeldaNex.ViewModels.ItemViewModels;
using Skeleton.Mobile.TeldaNex.Views;
using Xamarin.Forms;

namespace Skeleton.Mobile.TeldaNex.ViewModels
{
    public class MenuViewModel : BackgroundViewModel
    {
        List<MenuItemViewModel> menuItems;
        MenuItemViewModel selectedItem;

        public async Task FillMenu()
        {
            AllowedListManager allowedListManager = new AllowedListManager();

            using (new ManagerAssistant(this, allowedListManager, string.Empty, false, false, true, true))
            {
                List<Backend.Models.MenuItemData> allowedList;

                if (IsLoggedIn)
                {
                    allowedList = await allowedListManager.PrivateTypes();
                }
                else
                {
                    allowedList = await allowedListManager.PublicTypes();
                }

                // The selected id is read before MenuItems is replaced, so the same entry can be
                // marked in the new list. On the first fill MenuItems is null, so the id is null.
                int? selectedId = GetSelectedItem();

                MenuItems = MenuFactory.GetMenu(allowedList);

                if (selectedId != null)
                {
                    MarkItemAsSelected(selectedId);
                }
            }
        }

        public MenuViewModel()
        {
            UserManager.Instance.LoginChanged += LoginChanged;
            DataUpdateManager.Instance.PublicDataUpdated += PublicDataUpdated;
        }

        /// <summary>
        /// With an id, the first item with that ItemId becomes the only selected item and all
        /// others are cleared. An id not in the list logs an error and leaves the selection
        /// unchanged. Without an id, every item is cleared.
        /// </summary>
        public void MarkItemAsSelected(int? id = null)
        {
            if (id != null)
            {
                var newSelectedItem = MenuItems.FirstOrDefault(x => x.ItemId == id.Value);

                if (newSelectedItem != null)
                {
                    selectedItem = newSelectedItem;
                    OnPropertyChanged(nameof(SelectedItem));

                    foreach (var item in MenuItems)
                    {
                        if (item == selectedItem)
                        {
                            item.Selected = true;
                        }
                        else
                        {
                            item.Selected = false;
                        }
                    }
                }
                else
                {
                    ErrorLog.Instance.StartAddRecord(ErrorTypes.Error, "MenuViewModel - MarkItemAsSelected - newSelectedItem je null", $"V kolekci MenuItems neexistuje item s id: {id}", false);
                }
            }
            else
            {
                selectedItem = null;
                OnPropertyChanged(nameof(SelectedItem));

                foreach (var item in MenuItems)
                {
                    item.Selected = false;
                }
            }
        }


        int? GetSelectedItem()
        {
            // SingleOrDefault relies on at most one item being Selected, which MarkItemAsSelected
            // maintains.
            return MenuItems?.SingleOrDefault(x => x.Selected)?.ItemId;
        }

        async void LoginChanged(object sender, EventArgs eventArgs)
        {
            // The assignment raises notifications for the login-dependent properties before the
            // menu is refilled; the setter does not store the value.
            IsLoggedIn = UserManager.Instance.IsLoggedIn;

            await FillMenu();
        }

        async void PublicDataUpdated(object sender, EventArgs e)
        {
            await FillMenu();
        }

        public async void RepairItemBackgroundColorOniOS()
        {
            // Items are set to the primary background, Task.Yield lets pending work run, and then
            // they return to the default colour. This forces a second colour change on each item.
            foreach (var item in MenuItems)
            {
                item.BackgroundColor = (Color)Xamarin.Forms.Application.Current.Resources["PrimaryBackgroundColor"];
            }

            await Task.Yield();

            foreach (var item in MenuItems)
            {
                item.BackgroundColor = Color.Default;
            }
        }

        public List<MenuItemViewModel> MenuItems
        {
            get => menuItems;
            private set
            {
                menuItems = value;
                OnPropertyChanged(nameof(MenuItems));
            }
        }

        public MenuItemViewModel SelectedItem
        {
            get => selectedItem;
            set
            {
                // The value is not stored here; selectedItem changes only through
                // MarkItemAsSelected.
                if (selectedItem != value)
                {
                    if (Application.Current?.MainPage is RootPage rootPage)
                    {
                        rootPage.GoToPage(value);
                    }
                }
            }
        }

        public bool IsLoggedIn
        {
            // Login state always comes from UserManager. The setter ignores its value and only
            // announces this property and the ones that depend on it.
            get => UserManager.Instance.IsLoggedIn;
            set
            {
                OnPropertyChanged(nameof(IsLoggedIn));
                OnPropertyChanged(nameof(IsFestivalLogoVisible));
                OnPropertyChanged(nameof(IsProfileInfoVisible));
                OnPropertyChanged(nameof(PersonPhoto));
                OnPropertyChanged(nameof(UserName));
            }
        }

        public bool IsFestivalLogoVisible => !IsProfileInfoVisible;

        /// <summary>
        /// Profile info needs both login enabled in the backend configuration and a logged-in user.
        /// For example, with login disabled the festival logo shows even for a logged-in user.
        /// </summary>
        public bool IsProfileInfoVisible => BackendConfigurationFactory.IsLoginEnabled && IsLoggedIn;

        public byte[] PersonPhoto => UserManager.Instance.CurrentUser?.Photo;

        public string UserName => UserManager.Instance.CurrentUser?.DisplayName;
    }
}
