/*
 * Wraps list item content in a padded, framed container: setting MainContent stores the view, puts
 * it inside the XAML-declared MainFrame and raises a property change so bindings see the new
 * value.
 */
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace Skeleton.Mobile.TeldaNex.Views.CustomViews
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class ItemFrameView : ContentView
    {
        private ContentView mainContent;

        public ItemFrameView()
        {
            InitializeComponent();
        }

        public ContentView MainContent
        {
            get { return mainContent; }
            set
            {
                mainContent = value;

                MainFrame.Content = mainContent;

                OnPropertyChanged("MainContent");
            }
        }
    }
}
