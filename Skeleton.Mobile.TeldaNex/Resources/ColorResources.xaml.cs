/*
 * Loads the shared colour definitions from the XAML file compiled together with this class.
 */
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace Skeleton.Mobile.TeldaNex.Resources
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class ColorResources : ResourceDictionary
    {
        public ColorResources()
        {
            InitializeComponent();
        }
    }
}
