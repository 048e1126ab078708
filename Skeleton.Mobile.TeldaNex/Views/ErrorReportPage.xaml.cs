/*
 * Code-behind for a compiled XAML page that derives from TeldaNexPage and passes true to its base
 * constructor.
 */
using Skeleton.Mobile.TeldaNex.Views.Abstract;
using Xamarin.Forms.Xaml;

namespace Skeleton.Mobile.TeldaNex.Views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class ErrorReportPage : TeldaNexPage
    {
        public ErrorReportPage() : base(true)
        {
            // Builds the page's controls from its compiled XAML, after the base constructor has
            // run.
            InitializeComponent();
        }
    }
}
