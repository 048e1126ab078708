/*
 * Tabbed page that starts with a single LoadingPage tab. On first appearance OnPageLoaded has that
 * tab load the view model from CreateLoadingViewModel. When the tab raises DataLoaded, the pages
 * from GetPages replace it and OnDataLoaded is called. StartLoadingAnimation and
 * StopLoadingAnimation set the current tabs aside behind a new loading page and later put them
 * back.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using Skeleton.Mobile.Framework.Controls.Forms.ViewModels;
using Xamarin.Forms;

namespace Skeleton.Mobile.Framework.Controls.Forms.Pages.TabPageLoading
{
    public abstract class AbsLoadingTabPage : SkeletonTabbedPage
    {
        private List<Page> tempChildren;
        private LoadingPage loadingPage;

        public AbsLoadingTabPage()
        {
            InitializeLoadingPage();
        }

        public abstract void OnDataLoaded();

        protected abstract List<Page> GetPages();

        protected abstract CancellationViewModel CreateLoadingViewModel();

        private void InitializeLoadingPage()
        {
            Children.Clear();

            loadingPage = new LoadingPage();
            loadingPage.DataLoaded += Page_DataLoaded;

            Children.Add(loadingPage);
        }

        private async void Page_DataLoaded(object sender, EventArgs e)
        {
            // Yielding lets the tab changes below run after the DataLoaded invocation has
            // returned, not inside it.
            await Task.Yield();

            (sender as LoadingPage).DataLoaded -= Page_DataLoaded;

            List<Page> tabPages = GetPages();

            if (tabPages != null && tabPages.Count > 0)
            {
                foreach (Page page in tabPages)
                {
                    Children.Add(page);
                }
                // The first real tab is selected before the loading tab is removed.
                SelectedItem = tabPages.First();

                //Pouze OnDisappearing bez OnAppearing
                Children.Remove((LoadingPage)sender);
            }
            else
            {
                // A null or empty page list removes the loading tab too, leaving no tabs.
                Children.Clear();
            }
            // Clearing the field lets a later StartLoadingAnimation create a new loading page.
            loadingPage = null;

            OnDataLoaded();
        }

        public void StartLoadingAnimation()
        {
            // Does nothing while a loading page exists, including during the initial load.
            if (loadingPage != null)
                return;
            tempChildren = new List<Page>();
            foreach (Page page in Children)
            {
                tempChildren.Add(page);
            }
            Children.Clear();

            // This loading page is not subscribed to DataLoaded, so only StopLoadingAnimation
            // removes it.
            loadingPage = new LoadingPage();

            Children.Add(loadingPage);
        }

        public void StopLoadingAnimation()
        {
            // Does nothing unless StartLoadingAnimation set tabs aside.
            if (tempChildren != null)
            {
                loadingPage.StopAnimation();
                loadingPage = null;

                Children.Clear();
                foreach (Page page in tempChildren)
                {
                    Children.Add(page);
                }
                tempChildren = null;
            }
        }

        //Pouze OnAppearing
        public override async Task OnPageLoaded()
        {
            // Requires loadingPage to be set, which holds on first appearance before DataLoaded
            // has fired.
            await loadingPage.LoadData(CreateLoadingViewModel());
        }
    }
}
