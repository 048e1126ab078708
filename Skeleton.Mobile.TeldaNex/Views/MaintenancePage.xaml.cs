/*
 * Shows the maintenance page: the constructor builds a view model from the configuration factory
 * and binds the page to it, and each appearance asks that view model to load its data.
 */
using Skeleton.Mobile.Framework.Controls.Forms.ViewModels;
using Skeleton.Mobile.Framework.Controls.Forms.ViewModels.Abstracts;
using Skeleton.Mobile.Framework.Data.Configuration;
using Skeleton.Mobile.TeldaNex.Views.Abstract;
using Xamarin.Forms.Xaml;

namespace Skeleton.Mobile.TeldaNex.Views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class MaintenancePage : TeldaNexPage
    {
        MaintenancePageViewModel viewModel;

        public MaintenancePage(AbsConfigurationFactory configuration) : base(true)
        {
            InitializeComponent();

            viewModel = new MaintenancePageViewModel(configuration);

            BindingContext = viewModel;
        }

        protected override async void OnAppearing()
        {
            base.OnAppearing();

            // This runs on every appearance, so the data is reloaded each time the user returns to
            // the page.
            await viewModel.LoadData();
        }
    }
}
