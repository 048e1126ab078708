/*
 * Loads a custom page by id into CustomPageContent and publishes it through CustomPage. The
 * content holds the HTML text, an optional skip-URL pattern built from the page's links, and the
 * base path for relative resources.
 */
using System;
using System.Threading.Tasks;
using Skeleton.Mobile.TeldaNex.Backend.Managers;
using Skeleton.Mobile.TeldaNex.ViewModels.Abstract;
using Skeleton.Mobile.TeldaNex.Tools;
using Xamarin.Forms;

namespace Skeleton.Mobile.TeldaNex.ViewModels
{
    public class CustomPageViewModel : AbsCustomPageViewModel
    {
        public CustomPageViewModel(int id) : base(id)
        {
        }

        protected override async Task<bool> LoadDataInternal()
        {
            await base.LoadDataInternal();

            var pageContent = new CustomPageContent();

            pageContent.Html = await CustomPagesManager.Instance.GetCustomPageText(Id);

            // A missing page only shows a dialog. Loading continues, and content with empty HTML
            // is still assigned below.
            if (String.IsNullOrEmpty(pageContent.Html))
            {
                Framework.Device.Device.Instance.Dialogs.ShowDialog("CustomPage_NotFoundTitle".LocalizeResx(), "CustomPage_NotFoundMessage".LocalizeResx());
            }

            var links = await CustomPagesManager.Instance.GetCustomPageLinks(Id);

            if (!String.IsNullOrEmpty(links))
            {
                pageContent.SkipUrlsRegex = SkipUrlsRegex(links);
            }

            pageContent.BaseUrl = await CustomPagesManager.Instance.GetCustomPageBasePath(Id);
            if (Device.RuntimePlatform == Device.Android)
            {
                pageContent.BaseUrl = "file://" + pageContent.BaseUrl;
            }

            CustomPage = pageContent;

            // Returns true in every path, including when the HTML is missing.
            return true;
        }
    }
}
