/*
 * Base page for the app. It applies the shared background colour and the iOS safe-area setting. It
 * also ties a CancellationViewModel binding context to page visibility: the view model's work is
 * cancelled on disappearing, and it is asked to check and refresh canceled operations on
 * appearing.
 */
using System;
using Skeleton.Mobile.Framework.Controls.Forms.ProgressIndication;
using Skeleton.Mobile.Framework.Controls.Forms.ViewModels;
using Skeleton.Mobile.TeldaNex.Views.Interfaces;
using Xamarin.Forms;
using Xamarin.Forms.PlatformConfiguration;
using Xamarin.Forms.PlatformConfiguration.iOSSpecific;
using Application = Xamarin.Forms.Application;
using Page = Xamarin.Forms.Page;

namespace Skeleton.Mobile.TeldaNex.Views.Abstract
{
    public class TeldaNexPage : BackgroundWorkingPage, IIdPage
    {
        public int? PageId { get; set; }

        public TeldaNexPage(bool useSafeArea = true)
        {
            BackgroundColor = (Color) Application.Current.Resources["PrimaryBackgroundColor"];

            On<iOS>().SetUseSafeArea(useSafeArea);
        }

        protected override void OnDisappearing()
        {
            base.OnDisappearing();
            if (BindingContext is CancellationViewModel)
            {
                (BindingContext as CancellationViewModel).Cancel();
            }
        }

        protected override async void OnAppearing()
        {
            base.OnAppearing();
            if (BindingContext is CancellationViewModel)
            {
                await (BindingContext as CancellationViewModel).CheckAndRefreshCanceledOperations();
            }
        }

        /// <summary>
        /// Pushes onto the root navigation stack only when the top page is of a different type.
        /// Opening a page already on top, such as a second MaintenancePage, does nothing.
        /// </summary>
        public static void SafeGoToPage(Page page)
        {
            var navigationStack = RootPage.RootNavigationPage.Navigation.NavigationStack;

            if (navigationStack[navigationStack.Count - 1].GetType() != page.GetType())
            {
                RootPage.RootNavigationPage.PushAsync(page);
            }
        }
    }
}
