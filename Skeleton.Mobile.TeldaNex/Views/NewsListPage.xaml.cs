/*
 * Lists news, loading the first data in OnPageLoaded and further pages as the user scrolls. A news
 * id travels in a bundle dictionary built by GetBundleData and is read back in the constructor,
 * where it goes to the view model. The view model is created once as the BindingContext and is
 * cast back from it in each handler.
 */
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;

using Skeleton.Mobile.TeldaNex.Tools;
using Skeleton.Mobile.TeldaNex.ViewModels;

using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace Skeleton.Mobile.TeldaNex.Views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class NewsListPage : Abstract.TeldaNexPage
    {
        private const string NewsIdKey = "NewsId";

        public NewsListPage() : this(null)
        {
        }

        /// <summary>
        /// A bundle made by GetBundleData opens the detail of that news once the list is loaded.
        /// </summary>
        public NewsListPage(NavigationBundle bundle) : base(true)
        {
            InitializeComponent();

            object newsId = null;
            // When there is no bundle, no data or no key, newsId stays null. A value that is not
            // an int also becomes null through the int? cast.
            bundle?.Data?.TryGetValue(NewsIdKey, out newsId);
            BindingContext = new NewsListViewModel(newsId as int?);
        }

        public static Dictionary<string, object> GetBundleData(int newsId)
        {
            return new Dictionary<string, object> { { NewsIdKey, newsId } };
        }

        public async override Task OnPageLoaded()
        {
            await base.OnPageLoaded();
            await (BindingContext as NewsListViewModel).LoadData();
        }

        private void NewsListView_ItemAppearing(object sender, ItemVisibilityEventArgs e)
        {
            var viewModel = BindingContext as NewsListViewModel;
            // Only the appearance of the last item of the filtered list starts the next page. The
            // CanExecute check stops the call whenever the command reports that it cannot run.
            if (e.Item == viewModel.FilteredItems?.LastOrDefault() && viewModel.LoadMoreCommand.CanExecute(null))
            {
                viewModel.LoadMoreCommand.Execute(null);
            }
        }
    }
}
