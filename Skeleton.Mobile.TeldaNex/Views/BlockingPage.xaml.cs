/*
 * Shows a blocking message page whose view model gets the bundle, flags and message and serves as
 * the binding context, then caps the logo's width once layout gives it a size.
 */
using Skeleton.Mobile.TeldaNex.Tools;
using Skeleton.Mobile.TeldaNex.ViewModels;
using Skeleton.Mobile.TeldaNex.Views.Abstract;
using Xamarin.Forms.Xaml;

namespace Skeleton.Mobile.TeldaNex.Views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class BlockingPage : TeldaNexPage
    {
        BlockingViewModel viewModel;
        public BlockingPage(NavigationBundle bundle, bool showContinue, bool showUpdate, string message) : base(true)
        {
            InitializeComponent();
            viewModel = new BlockingViewModel(bundle, showContinue, showUpdate, message);
            BindingContext = viewModel;

            // Subscribed after InitializeComponent, which creates LogoImage.
            LogoImage.SizeChanged += LogoImage_SizeChanged;
        }

        void LogoImage_SizeChanged(object sender, System.EventArgs e)
        {
            // Width is known only after layout; e.g. 320 becomes a 200 request.
            if (LogoImage.Width > 200)
            {
                LogoImage.WidthRequest = 200;
            }
        }
    }
}
