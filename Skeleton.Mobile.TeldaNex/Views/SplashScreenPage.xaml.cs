/*
 * Builds the start screen: the constructor creates the view model from the navigation bundle and
 * this page's Navigation and binds it, and each time the page appears it awaits the view model's
 * data check.
 */
using Skeleton.Mobile.Framework.Tools;
using Skeleton.Mobile.TeldaNex.Tools;
using Skeleton.Mobile.TeldaNex.Views.Abstract;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;


namespace Skeleton.Mobile.TeldaNex.Views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class SplashScreenPage : TeldaNexPage
    {
        private ViewModels.SplashScreenViewModel viewModel;

        public SplashScreenPage(NavigationBundle navigationData) : base(true)
        {
            InitializeComponent();

            this.viewModel = new ViewModels.SplashScreenViewModel(navigationData, Navigation);

            BindingContext = this.viewModel;
        }

        protected override async void OnAppearing()
        {
            base.OnAppearing();

            await this.viewModel.CheckData();
        }
    }
}
