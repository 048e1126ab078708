/*
 * Code-behind for a compiled XAML content view that adds no logic beyond loading its markup.
 */
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace Skeleton.Mobile.TeldaNex.Views.CustomViews
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class NewsItemView : ContentView
    {
        public NewsItemView()
        {
            // Builds the controls declared in the paired XAML; they don't exist before this call.
            InitializeComponent();
        }
    }
}
