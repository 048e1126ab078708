/*
 * Search page that creates its XAML view, binds a new SearchViewModel, and on page load runs the
 * base loading before asking that view model for data.
 */
using System;

using Skeleton.Mobile.TeldaNex.ViewModels;

using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using System.Threading.Tasks;

namespace Skeleton.Mobile.TeldaNex.Views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class SearchPage: Abstract.TeldaNexPage
    {
        public SearchPage():base(true)
        {
            InitializeComponent();

            BindingContext = new SearchViewModel();
        }

        public async override Task OnPageLoaded()
        {
            await base.OnPageLoaded();
            // BindingContext must still be a SearchViewModel here, or the cast yields null and the
            // call throws.
            await (BindingContext as SearchViewModel).LoadData();
        }
    }
}
