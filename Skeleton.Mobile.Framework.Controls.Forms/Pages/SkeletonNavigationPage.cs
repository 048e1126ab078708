/*
 * The navigation page of the framework's pages: a NavigationPage started on its root page.
 */
using Xamarin.Forms;

namespace Skeleton.Mobile.Framework.Controls.Forms.Pages
{
    public class SkeletonNavigationPage : NavigationPage
    {
        public SkeletonNavigationPage(Page root) : base(root)
        {
        }
    }
}
