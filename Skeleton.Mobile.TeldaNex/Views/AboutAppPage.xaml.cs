/*
 * Page code-behind that builds its XAML controls and binds them to a new about-app view model,
 * created once per page instance.
 */
using Skeleton.Mobile.Framework.Data;
using Skeleton.Mobile.Framework.Device;
using Skeleton.Mobile.Framework.Error;
using Skeleton.Mobile.TeldaNex.Extensions;
using Skeleton.Mobile.TeldaNex.Views.Abstract;
using Xamarin.Forms;

namespace Skeleton.Mobile.TeldaNex.Views
{
    public partial class AboutAppPage : TeldaNexPage
    {
        ViewModels.AboutAppViewModel viewModel;

        public AboutAppPage() : base(true)
        {
            InitializeComponent();

            viewModel = new ViewModels.AboutAppViewModel();
			
            // Assigned after the view model is built, so this page's data bindings resolve against
            // that instance.
            BindingContext = viewModel;
        }   
    }
}
