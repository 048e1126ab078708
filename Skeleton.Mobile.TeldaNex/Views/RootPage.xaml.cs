/*
 * Hosts the app's master-detail shell, with a menu page in the master pane and a detail pane that
 * receives a new navigation page on each navigation. The constructor starts filling the menu. The
 * async factory GetRootPage waits for that, loads the configured home page ids, and then either
 * follows a navigation bundle or opens the home menu item. The GoToPage overloads resolve a menu
 * item or page and pass it to the private Page overload, which rebuilds the static
 * RootNavigationPage and closes the menu. Back presses return to the home page before the platform
 * default runs.
 */
using System;
using System.Linq;
using System.Threading.Tasks;

using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using Skeleton.Mobile.Framework.Error.Log;
using Skeleton.Mobile.Framework.Error;
using Skeleton.Mobile.TeldaNex.Tools;
using Skeleton.Mobile.TeldaNex.Views.Interfaces;
using Skeleton.Mobile.TeldaNex.ViewModels.ItemViewModels;
using Skeleton.Mobile.TeldaNex.Backend.Models;
using Skeleton.Mobile.TeldaNex.Backend.Managers;
using Skeleton.Mobile.Framework.Device;
using Skeleton.Mobile.Framework.Tools;
using Skeleton.Mobile.Framework.Controls.Forms.Pages;
using Device = Xamarin.Forms.Device;

namespace Skeleton.Mobile.TeldaNex.Views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class RootPage : MasterDetailPage
    {
        /// <summary>
        /// Values matched against NavigationBundle.Type in ProcessNavigationBundle; any other type
        /// opens the about page.
        /// </summary>
        public const int NewsNavigation = 0;
        public const int SettingsNavigation = 2;

        /// <summary>
        /// Replaced on every navigation through GoToPage(Page), so it refers to the detail's
        /// current navigation page.
        /// </summary>
        public static NavigationPage RootNavigationPage { get; protected set; }

        /// <summary>
        /// The constructor cannot await the menu fill, while InitRootPage needs the menu items to
        /// pick and select the start page, so this factory does both in order.
        /// </summary>
        public static async Task<RootPage> GetRootPage(NavigationBundle bundle = null)
        {
            RootPage rootPage = new RootPage();
            await rootPage.InitRootPage(bundle);
            return rootPage;
        }

        /// <summary>
        /// Null until InitRootPage has loaded the configuration; the back button and home checks
        /// treat null as no home page.
        /// </summary>
        protected int? HomePageId { get; set; }
        protected int? LoggedInHomePageId { get; set; }

        private Task menuInitTask;

        public RootPage()
		{
			InitializeComponent();

            // FillMenu is not awaited here; the task is kept so InitRootPage can wait for it or
            // rethrow its failure.
            menuInitTask = (MenuPage.BindingContext as Skeleton.Mobile.TeldaNex.ViewModels.MenuViewModel).FillMenu();

            IsPresentedChanged += OnIsPresentedChanged;
        }

        private void OnIsPresentedChanged(object sender, EventArgs e)
        {
            //Aj keď je isPresented vypnuté, aj tak sa v prípade ak používateľ klikol na aktuálnu stránku, pozadie stránky nezmení na "aktívne",
            //pretože klikom na tlačidlo sa tam vždy napevno pridá atribút "DarkPrimaryColor".
            //Preto tuto repotrujem aby som zrušil pozadie
            if (Device.RuntimePlatform == Device.iOS)
            {
                MenuPage.ViewModel.RepairItemBackgroundColorOniOS();
            }
        }

        private async Task InitRootPage(NavigationBundle bundle)
        {
            if (menuInitTask != null)
            {
                // An unfinished task is awaited, which rethrows its exception if it fails; a task
                // that has already faulted is thrown as its AggregateException.
                if (menuInitTask.IsCompleted == false)
                {
                    await menuInitTask;
                }
                else if (menuInitTask.IsFaulted == true && menuInitTask.Exception != null)
                {
                    throw menuInitTask.Exception;
                }
            }

            Skeleton.Mobile.TeldaNex.Backend.Models.Configuration configuration = await DataManager.GetConfiguration();
            HomePageId = configuration.HomepageId;

            configuration = await DataManager.GetConfiguration();
            LoggedInHomePageId = configuration.LoggedHomepageId;

            if (bundle != null)
            {
                ProcessNavigationBundle(bundle);
            }
            else
            {
                // A logged-in user gets LoggedInHomePageId when it is set, otherwise HomePageId.
                // For example, ids 5 and 3 give 5 when logged in, 3 when logged out, and 3 when
                // logged in with no logged-in id. HomePageId must have a value in the fallback
                // cases or .Value throws.
                int homeId = (!UserManager.Instance.IsLoggedIn || !LoggedInHomePageId.HasValue) ? HomePageId.Value : LoggedInHomePageId.Value;

                MenuItemViewModel homeMenuItem = (MenuPage.BindingContext as Skeleton.Mobile.TeldaNex.ViewModels.MenuViewModel).MenuItems.FirstOrDefault(a => a.ItemId == homeId);
                // The menu selection is set from the id even when no matching item exists.
                MenuPage.SelectItem(homeId);
                
                if (homeMenuItem != null)
                {
                    GoToPage(homeMenuItem);
                }
                else
                {
                    await ErrorLog.Instance.AddRecord(
                        ErrorTypes.Debug,
                        $"homeId:{homeId}, LoggedInHomePageId:{LoggedInHomePageId}, HomePageId:{HomePageId}",
                        "Home menu Item was not found!",
                        "Navigation Failed. Will chose first page and navigate there!");

                    // Falls back to the first menu item; with an empty menu this passes null,
                    // which GoToPage only logs.
                    GoToPage((MenuPage.BindingContext as Skeleton.Mobile.TeldaNex.ViewModels.MenuViewModel).MenuItems.FirstOrDefault());
                }
            }
        }

        private void ProcessNavigationBundle(NavigationBundle bundle)
        {
            // Only the news case passes the bundle's payload on to the new page.
            switch (bundle.Type)
            {
                //news
                case NewsNavigation:
                    GoToPage(new NewsListPage(bundle.Bundle));
                    break;
                //setting
                case SettingsNavigation:
                    GoToPage(new SettingsPage());
                    break;
                default:
                    GoToPage(new AboutAppPage());
                    break;
            }
        }

        public void GoToPage(int menuItemId)
        {
            // An unknown id yields null, so the call below only logs an info record.
            MenuItemViewModel item = MenuPage.ViewModel.MenuItems.FirstOrDefault(a => a.ItemId == menuItemId);
            GoToPage(item);
        }

        public void GoToPage(MenuItemViewModel item)
        {
            if (item != null)
            {
                Page page = item.Page();
                GoToPage(page);

                MenuPage.ViewModel.MarkItemAsSelected(item.ItemId);
            }
            else
            {
                ErrorLog.Instance.StartAddRecord(ErrorTypes.Info, "RootPage.xaml.cs - GoToPage - item je null");
            }
        }

        private void GoToPage(Page page)
        {
            try
            {
                // A new navigation page per call drops the previous detail's back stack; a missing
                // or mistyped colour resource ends in the catch below.
                RootNavigationPage = new SkeletonNavigationPage(page)
                {
                    BarBackgroundColor = (Color)Application.Current.Resources["PrimaryColor"],
                    BarTextColor = (Color)Application.Current.Resources["PrimaryTextColor"]
                };
                Detail = RootNavigationPage;
            }
            catch (Exception ex)
            {
                ErrorLog.Instance.StartAddExceptionRecord(true, ex);
            }

            // Runs even when building the page failed, so the menu is closed either way.
            IsPresented = false;
        }

        public void GoToPage(Page page, MenuItemType? itemType)
        {
            // The page is shown whether or not a menu item of that type exists; with no type, the
            // no-argument MarkItemAsSelected is used instead.
            if(itemType.HasValue == true)
            {
                MenuItemViewModel item = MenuPage.ViewModel.MenuItems.FirstOrDefault(a => a.ItemType == itemType);

                if (item != null)
                {
                    MenuPage.ViewModel.MarkItemAsSelected(item.ItemId);
                }
            }
            else
            {
                MenuPage.ViewModel.MarkItemAsSelected();
            }
            GoToPage(page);
        }

        public void GoToPage(MenuItemType itemType)
        {
            // A missing item is ignored without logging, unlike the int overload.
            MenuItemViewModel item = MenuPage.ViewModel.MenuItems.FirstOrDefault(a => a.ItemType == itemType);

            if (item != null)
            {
                GoToPage(item);
            }
        }

        /// <summary>
        /// Reruns the full start-up path with no bundle, reloading the configuration and opening
        /// the home item.
        /// </summary>
        public async Task RedirectToHomePage()
        {
            await InitRootPage(null);
        }

        /// <summary>
        /// Order matters: an open menu, the home page, or a detail stack deeper than one page all
        /// get the default handling; otherwise the page switches to home and the press is consumed.
        /// </summary>
        protected override bool OnBackButtonPressed()
        {
            if (IsPresented == true)
            {
                return base.OnBackButtonPressed();
            }

            if (Detail is NavigationPage)
            {
                if (CurrentPageIsHomePage() == true)
                {
                    if (Device.RuntimePlatform != Device.UWP)
                    {
                        // On platforms other than UWP the main page is replaced with an empty page
                        // before the default handling runs.
                        Application.Current.MainPage = new Page();
                    }
                    return base.OnBackButtonPressed();
                }
                if ((Detail as NavigationPage).Navigation.NavigationStack.Count > 1)
                {
                    return base.OnBackButtonPressed();
                }
            }

            // True whenever a home id can be computed by the same rule used in InitRootPage.
            if ((UserManager.Instance.IsLoggedIn && LoggedInHomePageId.HasValue) || HomePageId.HasValue)
            {
                int homeId = (!UserManager.Instance.IsLoggedIn || !LoggedInHomePageId.HasValue) ? HomePageId.Value : LoggedInHomePageId.Value;

                MenuItemViewModel item = MenuPage.ViewModel.MenuItems.FirstOrDefault(a => a.ItemId == homeId);
                if (item != null)
                {
                    GoToPage(item);
                }
                else
                {
                    // With the home item missing, the default back handling runs instead of a
                    // navigation.
                    ErrorLog.Instance.StartAddRecord(ErrorTypes.Debug, $"HomePage not found in MenuItems!");

                    //Použijem default akciu
                    return base.OnBackButtonPressed();
                }
            }

            // Returning true consumes the back press, so the app stays open after switching to
            // home, or does nothing when no home id is known.
            return true;
        }

        /// <summary>
        /// Callers must ensure Detail is a NavigationPage, as OnBackButtonPressed checks first. A
        /// current page that does not implement IIdPage gives a null id and so false.
        /// </summary>
        protected bool CurrentPageIsHomePage()
        {
            bool currentPageIsHomePage = false;

            // If neither id applies, the result stays false.
            if ((UserManager.Instance.IsLoggedIn && LoggedInHomePageId.HasValue) || HomePageId.HasValue)
            {
                int homeId = (!UserManager.Instance.IsLoggedIn || !LoggedInHomePageId.HasValue) ? HomePageId.Value : LoggedInHomePageId.Value;

                var currentRouteIsHomePage = (((Detail as NavigationPage).CurrentPage) as IIdPage)?.PageId == homeId;
                if (currentRouteIsHomePage == true)
                {
                    currentPageIsHomePage = true;
                }
            }

            return currentPageIsHomePage;
        }
    }
}
