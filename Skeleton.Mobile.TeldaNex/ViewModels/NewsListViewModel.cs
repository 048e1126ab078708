/*
 * Shows the news as a list that is handed to the view in batches of ten and can be narrowed by a
 * search text. On load, any news already held by DataManager are shown at once. InitApp is then
 * asked for fresh news, and the list is rebuilt only when the result differs. Custom pages are
 * refreshed in the background, and navigation waits on that task. items holds every news item,
 * FilteredItems holds the part bound to the view, and photos are fetched on a worker thread after
 * each rebuild.
 */
using Skeleton.Mobile.Framework.Controls.Forms.ViewModels;
using Skeleton.Mobile.Framework.Tools.Collections;
using Skeleton.Mobile.TeldaNex.Backend.Managers;
using Skeleton.Mobile.TeldaNex.Backend.Models;
using Skeleton.Mobile.TeldaNex.Tools;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using System.Windows.Input;
using Xamarin.Forms;

namespace Skeleton.Mobile.TeldaNex.ViewModels
{
    class NewsListViewModel : CancellationViewModel
    {
        /// <summary>
        /// Page size: the first page, each LoadMore call and each search result all take this many
        /// items.
        /// </summary>
        private const int BatchSize = 10;

        /// <summary>
        /// Set when a LoadMore call got fewer than BatchSize items, which turns off LoadMoreCommand
        /// through its can-execute check; Search and Reload set it back to false.
        /// </summary>
        private bool allLoaded;

        /// <summary>
        /// Background refresh of custom pages, started after the news load and on Reload; both
        /// GoToDetail overloads wait for it before opening a page.
        /// </summary>
        private Task customPagesUpdateTask;
        /// <summary>
        /// News id to open once loading finishes; it is cleared after use.
        /// </summary>
        private int? detailId;
        /// <summary>
        /// All news items in backend order; FilteredItems shows a leading part of them or of the
        /// search matches.
        /// </summary>
        private List<TeldaNex.ViewModels.ItemViewModels.NewsItemViewModel> items;
        private ObservableRangeCollection<TeldaNex.ViewModels.ItemViewModels.NewsItemViewModel> filteredItems;
        private string searchText;
        private bool isRefreshing;

        public NewsListViewModel(int? detailId = null)
        {
            items = new List<TeldaNex.ViewModels.ItemViewModels.NewsItemViewModel>();
            // FilteredItems starts as an empty collection, so the view has something to bind
            // before LoadDataInternal runs.
            this.FilteredItems = new ObservableRangeCollection<TeldaNex.ViewModels.ItemViewModels.NewsItemViewModel>(items);
            allLoaded = false;

            this.LoadMoreCommand = new Command(this.LoadMore, () => !allLoaded);
            this.ReloadCommand = new Command(this.Reload);

            this.detailId = detailId;
        }

        protected override async Task<bool> LoadDataInternal()
        {
            // The news load starts only after the base load has completed.
            await base.LoadDataInternal();
            await LoadNewsData();
            return true;
        }

        private async Task LoadNewsData()
        {
            // News already held locally, read before any update so the list can appear without
            // waiting for it.
            var news = await DataManager.GetNews();

            if (detailId.HasValue)
            {
                // With a detail id the update is forced and shown as busy, so the requested item
                // is in items before GoToDetail looks it up.
                this.SetBackgroundWorking(true, "NewsList_Loading".LocalizeResx());
                await UpdateNews(true);
                this.SetBackgroundWorking(false);
            }
            else if (news != null && news.Count > 0)
            {
                // With cached news, the first batch is shown and photos start loading before the
                // update; UpdateNews then replaces the list only if the new result differs.
                items = this.LoadItems(news);
                StartLoadPhotos();
                this.FilteredItems = new ObservableRangeCollection<TeldaNex.ViewModels.ItemViewModels.NewsItemViewModel>(items.Take(BatchSize));

                await UpdateNews();
            }
            else
            {
                // With no cached news, a loading state stays on screen until the first update
                // returns.
                this.SetBackgroundWorking(true, "NewsList_Loading".LocalizeResx());
                await UpdateNews();
                this.SetBackgroundWorking(false);
            }

            // The task is not awaited, so the list is usable while custom pages refresh; it is
            // stored for GoToDetail to wait on.
            customPagesUpdateTask = UpdateNewsCustomPages();

            if (detailId.HasValue)
            {
                await GoToDetail(detailId.Value);
                // Cleared so a later LoadDataInternal call does not open the same detail again.
                detailId = null;
            }
        }

        private async Task UpdateNews(bool force = false, bool showErrorDialog = false)
        {
            // InitApp fetches news as of now, passing force and showErrorDialog through; the
            // result is read back from DataManager on the next line.
            await InitApp.CheckForUpdateNews(DateTime.Now, force, showErrorDialog);

            List<TeldaNex.ViewModels.ItemViewModels.NewsItemViewModel> newItems = this.LoadItems(await DataManager.GetNews());

            // Rebuilding only on a change keeps the current FilteredItems and the photos already
            // loaded when nothing is new.
            if (!ListsEqual(newItems, items))
            {
                items = newItems;

                if (items != null)
                {
                    // Resets the view to the first batch, so items added earlier by LoadMore are
                    // dropped.
                    this.FilteredItems = new ObservableRangeCollection<TeldaNex.ViewModels.ItemViewModels.NewsItemViewModel>(items.Take(BatchSize));
                }

                StartLoadPhotos();
            }
        }

        /// <summary>
        /// Compares by position using Equals, so the same items in another order count as
        /// different: [A,B] against [B,A] returns false at i = 0.
        /// </summary>
        private bool ListsEqual(List<TeldaNex.ViewModels.ItemViewModels.NewsItemViewModel> l1, List<TeldaNex.ViewModels.ItemViewModels.NewsItemViewModel> l2)
        {
            if (l1.Count != l2.Count)
            {
                return false;
            }

            for (int i = 0; i < l1.Count; i++)
            {
                if (!l1[i].Equals(l2[i]))
                {
                    return false;
                }
            }

            return true;
        }

        /// <summary>
        /// Wraps each News in an item view model; null or empty input gives an empty list rather
        /// than null.
        /// </summary>
        private List<TeldaNex.ViewModels.ItemViewModels.NewsItemViewModel> LoadItems(List<News> news)
        {
            List<TeldaNex.ViewModels.ItemViewModels.NewsItemViewModel> output = new List<TeldaNex.ViewModels.ItemViewModels.NewsItemViewModel>();

            if (news != null && news.Count > 0)
            {
                foreach (var item in news)
                {
                    output.Add(new ViewModels.ItemViewModels.NewsItemViewModel(item));
                }
            }

            return output;
        }

        private async Task UpdateNewsCustomPages(bool showErrorDialog = false)
        {
            // Always forced, unlike UpdateNews, where force is optional.
            await InitApp.CheckForUpdateNewsCustomPages(DateTime.Now, true, showErrorDialog);
        }

        private void StartLoadPhotos()
        {
            // Read on the calling thread before the worker starts.
            int size = NewsManager.Instance.DefaultPictureSize;
            Task.Run(async () =>
            {
                if (items != null)
                {
                    foreach (var item in items)
                    {
                        // Stops fetching once the token is cancelled; the visible list is still
                        // rebuilt below.
                        if (this.CancelToken.IsCancellationRequested) break;
                        if (item.DocumentId != null)
                        {
                            // Photos are fetched one after another; items with no DocumentId are
                            // skipped and keep their current Photo.
                            item.Photo = await NewsManager.Instance.GetNewsPhoto(item.DocumentId.Value, item.DocumentHash, size, this.CancelToken);
                        }
                    }

                    // Rebuilt on the UI thread, keeping at least as many items as are shown now:
                    // with 25 visible, 25 filtered items are kept; with 3 visible, 10 are kept.
                    Device.BeginInvokeOnMainThread(() => this.FilteredItems = new ObservableRangeCollection<TeldaNex.ViewModels.ItemViewModels.NewsItemViewModel>(Filtered().Take(Math.Max(BatchSize, filteredItems.Count))));
                }
            });
        }

        /// <summary>
        /// Returns null when there are no items, every item when there is no search text, and
        /// otherwise the first BatchSize matches, turning paging back on.
        /// </summary>
        private ObservableRangeCollection<TeldaNex.ViewModels.ItemViewModels.NewsItemViewModel> Search(List<ViewModels.ItemViewModels.NewsItemViewModel> items)
        {
            if (this.items == null)
                return null;

            if (string.IsNullOrEmpty(this.searchText))
                return new ObservableRangeCollection<TeldaNex.ViewModels.ItemViewModels.NewsItemViewModel>(this.items);

            allLoaded = false;
            return new ObservableRangeCollection<TeldaNex.ViewModels.ItemViewModels.NewsItemViewModel>(Filtered().ToList().Take(BatchSize));
        }

        /// <summary>
        /// The items that match the search text; all of them without one.
        /// </summary>
        private IEnumerable<TeldaNex.ViewModels.ItemViewModels.NewsItemViewModel> Filtered()
        {
            // The text may occur anywhere in Title, or in Perex when Perex is present, ignoring
            // case under the current culture; a null Perex makes the lifted comparison false.
            return string.IsNullOrEmpty(this.searchText) ? items :
                items.Where((item) => item.Title.IndexOf(this.searchText, StringComparison.CurrentCultureIgnoreCase) >= 0 || item.Perex?.IndexOf(this.searchText, StringComparison.CurrentCultureIgnoreCase) >= 0);
        }

        /// <summary>
        /// Opens a custom page picked from the list; if the custom pages refresh is still running,
        /// it waits for it and shows a busy state meanwhile.
        /// </summary>
        private async Task GoToDetail(int customPageId, string title)
        {
            // Pokud je aktuálně spouštěn updateTask, tak se počká na dokončení
            if (customPagesUpdateTask != null && !customPagesUpdateTask.IsCompleted)
            {
                this.SetBackgroundWorking(true);
                await customPagesUpdateTask;
                this.SetBackgroundWorking(false);
            }

            Views.Abstract.TeldaNexPage.SafeGoToPage(new Views.CustomPage(title, new ViewModels.NewsDetailViewModel(customPageId)));
        }

        /// <summary>
        /// Relies on customPagesUpdateTask being set, which LoadNewsData does just before calling
        /// this; the busy state is cleared at the end whether or not the id was found.
        /// </summary>
        private async Task GoToDetail(int newsId)
        {
            // Pokud je aktuálně spouštěn updateTask, tak se počká na dokončení
            if (!customPagesUpdateTask.IsCompleted)
            {
                this.SetBackgroundWorking(true);
                await customPagesUpdateTask;
            }

            // SingleOrDefault gives null when the id is absent and throws if the id occurs twice.
            var news = this.items.Where((a) => a.Id == newsId).SingleOrDefault();
            if (news != null)
            {
                Views.Abstract.TeldaNexPage.SafeGoToPage(new Views.CustomPage(news.Title, new ViewModels.NewsDetailViewModel(news.CustomPageId)));
            }
            this.SetBackgroundWorking(false);
        }

        #region LoadMoreCommand
        public ICommand LoadMoreCommand { get; private set; }

        /// <summary>
        /// Appends the next batch after what is shown. With 10 of 23 matches shown, it skips 10 and
        /// takes 10, and allLoaded stays false; the next call takes 3, so allLoaded becomes true.
        /// </summary>
        private void LoadMore()
        {
            // načtu se další položky
            var nextItems = Filtered().Skip(this.filteredItems.Count).Take(BatchSize).ToList();

            // Jsou všechny načteny?
            allLoaded = nextItems.Count < BatchSize;

            // Načtu se jen nové položky bez refreshe obrazovky
            this.FilteredItems.AddRange(nextItems);
        }
        #endregion

        #region ReloadCommand
        public ICommand ReloadCommand { get; private set; }

        /// <summary>
        /// Forces an update that shows error dialogs, restarts the custom pages refresh, clears the
        /// search, then ends the pull-to-refresh state.
        /// </summary>
        private async void Reload()
        {
            await UpdateNews(true, true);
            customPagesUpdateTask = UpdateNewsCustomPages(true);

            // Clearing the search text goes through the setter, which resets FilteredItems to the
            // first batch of items.
            this.SearchText = string.Empty;
            allLoaded = false;

            this.IsRefreshing = false;
        }
        #endregion

        #region Properties

        public ObservableRangeCollection<TeldaNex.ViewModels.ItemViewModels.NewsItemViewModel> FilteredItems
        {
            get => filteredItems;
            set
            {
                // Replacing the collection raises a change notification so the view rebinds;
                // LoadMore instead grows the current collection in place with AddRange.
                filteredItems = value;
                OnPropertyChanged(nameof(FilteredItems));
            }
        }

        public TeldaNex.ViewModels.ItemViewModels.NewsItemViewModel SelectedItem
        {
            // Always null, so the same item can be chosen again; the setter serves only to trigger
            // navigation.
            get => null;
            set
            {
                // The navigation task is not awaited, and the change notification makes the view
                // read the null getter value and drop the selection.
                if (value != null)
                {
                    // We cant use await here, because this methods should not be async (just for skeleton app)
                    GoToDetail(value.CustomPageId, value.Title);

                    // resets hover state in app
                    OnPropertyChanged(nameof(SelectedItem));
                }
            }
        }

        public string SearchText
        {
            get => this.searchText;
            set
            {
                this.searchText = value;

                OnPropertyChanged(nameof(SearchText));
                // Non-empty text shows the first batch of matches; empty or null text shows the
                // first batch of all items.
                if (!string.IsNullOrEmpty(value))
                {
                    this.FilteredItems = Search(this.items);
                }
                else if(items != null)
                {
                    this.FilteredItems = new ObservableRangeCollection<TeldaNex.ViewModels.ItemViewModels.NewsItemViewModel>(this.items.Take(BatchSize));
                }
            }
        }

        public bool IsRefreshing
        {
            get => isRefreshing;
            set
            {
                isRefreshing = value;
                OnPropertyChanged(nameof(IsRefreshing));
            }
        } 

        #endregion
    }
}
