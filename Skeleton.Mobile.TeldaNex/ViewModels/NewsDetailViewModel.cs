/*
 * Loads a news detail page by id into CustomPageContent, as the custom page view model does. When
 * the HTML is not stored yet, it triggers one news page update and retries once before giving up.
 */
using System;
using System.Threading.Tasks;
using Skeleton.Mobile.TeldaNex.Backend.Managers;
using Skeleton.Mobile.TeldaNex.ViewModels.Abstract;
using Skeleton.Mobile.TeldaNex.Tools;
using Xamarin.Forms;

namespace Skeleton.Mobile.TeldaNex.ViewModels
{
    class NewsDetailViewModel : AbsCustomPageViewModel
    {
        public NewsDetailViewModel(int id) : base(id)
        {
        }

        protected override async Task<bool> LoadDataInternal()
        {
            await base.LoadDataInternal();

            var pageContent = new CustomPageContent();

            pageContent.Html = await NewsManager.Instance.GetNewsCustomPageText(Id);

            if (String.IsNullOrEmpty(pageContent.Html))
            {
                // The busy indicator is shown only around the update check and the single retry.
                SetBackgroundWorking(true, "");

                await InitApp.CheckForUpdateNewsCustomPages(DateTime.Now, true);

                pageContent.Html = await NewsManager.Instance.GetNewsCustomPageText(Id);

                SetBackgroundWorking(false, "");
            }

            var links = await NewsManager.Instance.GetNewsCustomPageLinks(Id);

            if (!String.IsNullOrEmpty(links))
            {
                pageContent.SkipUrlsRegex = SkipUrlsRegex(links);
            }

            // Content is published only when HTML exists. Otherwise a not-found dialog is shown
            // and CustomPage is not assigned here. True is returned either way.
            if (!String.IsNullOrEmpty(pageContent.Html))
            {
                pageContent.BaseUrl = await NewsManager.Instance.GetNewsCustomPageBasePath(Id);
                if (Device.RuntimePlatform == Device.Android)
                {
                    // Android needs the base path as a file URL.
                    pageContent.BaseUrl = "file://" + pageContent.BaseUrl;
                }

                CustomPage = pageContent;
            }
            else
            {
                Framework.Device.Device.Instance.Dialogs.ShowDialog("NewsDetailPage_NotFoundTitle".LocalizeResx(), "NewsDetailPage_NotFoundMessage".LocalizeResx());
            }

            return true;
        }
    }
}
