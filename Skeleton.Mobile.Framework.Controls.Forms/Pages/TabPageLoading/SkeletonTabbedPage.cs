/*
 * TabbedPage version of SkeletonPage's appearing logic: it tracks IsActive and, on the first
 * OnAppearing, calls OnPageLoaded through OnFirstAppearing. Both branches of OnFirstAppearing call
 * OnPageLoaded, so it runs on iOS as well. There is no size, keyboard or error-dialog handling.
 */
using System;
using System.Threading.Tasks;
using Xamarin.Forms;

namespace Skeleton.Mobile.Framework.Controls.Forms.Pages.TabPageLoading
{
    public class SkeletonTabbedPage : TabbedPage
    {
        public bool IsActive { get; set; }
        private bool firstAppearing = true;

        public SkeletonTabbedPage()
        {
        }

        public virtual Task OnPageLoaded()
        {
            return Task.FromResult<object>(null);
        }

        /// <summary>
        /// As an async void override, the caller resumes at the first await, so OnPageLoaded may
        /// finish after the page has appeared.
        /// </summary>
        protected override async void OnAppearing()
        {
            base.OnAppearing();
            IsActive = true;

            if (firstAppearing)
            {
                firstAppearing = false;

                await OnFirstAppearing();
            }
        }

        protected override void OnDisappearing()
        {
            base.OnDisappearing();
            IsActive = false;
        }

        [Obsolete("Lepší použít metodu OnPageLoaded(), která je ošetřena pro jednotlivé platformy.")]
        protected virtual async Task OnFirstAppearing()
        {
            if (Xamarin.Forms.Device.OS != TargetPlatform.iOS)
            {
                await OnPageLoaded();
            }
            else
            {
                await OnPageLoaded();
            }
        }
    }
}
