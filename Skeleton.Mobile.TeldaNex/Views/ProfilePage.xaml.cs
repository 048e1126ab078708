/*
 * Builds the profile page from compiled XAML and binds it to a new view model.
 */
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace Skeleton.Mobile.TeldaNex.Views
{
    using ViewModels;
    using Views.Abstract;

    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class ProfilePage : TeldaNexPage
    {
        public ProfilePage()
            : base(true)
        {
            InitializeComponent();

            // Each page instance gets its own view model, set after the XAML controls exist.
            this.BindingContext = new ProfileViewModel();
        }
    }
}
