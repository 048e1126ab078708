using Skeleton.Mobile.Framework.Device;
using Skeleton.Mobile.Framework.Error.Log;
using Skeleton.Mobile.TeldaNex.Tools;
using Skeleton.Mobile.TeldaNex.ViewModels;
using Skeleton.Mobile.TeldaNex.Views.Abstract;
using System;
using System.Net;
using System.Text.RegularExpressions;
using Xamarin.Forms;
using Xamarin.Forms.Internals;
using Xamarin.Forms.Xaml;


namespace Skeleton.Mobile.TeldaNex.Views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class WebViewPage : TeldaNexPage
    {
        /// <summary>
        /// URLs matching this pattern are not intercepted, so the web view loads them itself; when
        /// null, no URL is exempted.
        /// </summary>
        protected Regex SkipUrlsRegex { get; set; }

        public WebViewPage(bool useSafeArea) : base(useSafeArea)
        {
            InitializeComponent();
        }

        protected override void OnAppearing()
        {
            base.OnAppearing();

            WebView.Navigating += WebView_Navigating;
        }

        private void WebView_Navigating(object sender, WebNavigatingEventArgs e)
        {
            // Leaves alone navigations that something else has already cancelled.
            if (e.Cancel == false)
            {
                if (!e.Url.StartsWith("file://") && !UrlIsBlocked(e.Url))
                {
                    try
                    {
                        // Pokud je URL na custom page - navigujeme na ni
                        if (e.Url.StartsWith("custompage://"))
                        {
                            var splittedUrl = e.Url.Replace("custompage://", "").Split('/');

                            if (splittedUrl.Length == 2)
                            {
                                var isIdParsed = int.TryParse(splittedUrl[0], out int id);
                                var title = WebUtility.UrlDecode(splittedUrl[1]);

                                if (isIdParsed)
                                {
                                    var page = new CustomPage(title, new CustomPageViewModel(id));
                                    var navigationStack = RootPage.RootNavigationPage.Navigation.NavigationStack;

                                    // The new page is pushed when the top of the stack is another
                                    // page type or a content page with a different id; the same id
                                    // is reloaded in place, and only when this page is itself a
                                    // CustomPage.
                                    if (navigationStack[navigationStack.Count - 1] is CustomPage currentPage)
                                    {
                                        if (currentPage.DataId != id)
                                        {
                                            RootPage.RootNavigationPage.PushAsync(page);
                                        }
                                        else if (this is CustomPage thisPage)
                                        {
                                            thisPage.ReloadPage();
                                        }
                                    }
                                    else
                                    {
                                        RootPage.RootNavigationPage.PushAsync(page);
                                    }
                                }
                                else
                                {
                                    throw new Exception("Nepodařilo se parsnout ID custom page.");
                                }
                            }
                            else
                            {
                                throw new Exception("Url pro navigaci na jinou custom page není ve správném formátu custompage://id/title");
                            }
                        }
                        else
                        {
                            Xamarin.Forms.Device.OpenUri(new Uri(e.Url));
                        }
                    }
                    catch (Exception ex)
                    {
                        // Any failure, whether a bad format, an unparsable id or a URI that cannot
                        // be opened, is logged and shown to the user instead of propagating.
                        ErrorLog.Instance.StartAddRecord(Framework.Error.Log.ErrorTypes.Error, "Nepodařilo se otevřít URL: " + e.Url, ex.Message, true);
                        Skeleton.Mobile.Framework.Device.Device.Instance.Dialogs.ShowErrorDialog(null, "ErrorDialog_OpenUrlFailed".LocalizeResx(), e.Url, false);
                    }



                    // Cancelled even after a failure, so the web view never loads the link itself.
                    e.Cancel = true;
                }
            }
        }

        protected override void OnDisappearing()
        {
            base.OnDisappearing();

            // Detaching here stops the handler being attached twice when the page appears again.
            WebView.Navigating -= WebView_Navigating;

            WebView.OnPause();
        }

        /// <summary>
        /// With useAsHtml true, data is loaded as markup and baseUrl is applied only when given;
        /// otherwise data is treated as the address to load.
        /// </summary>
        public void SetData(string data, bool useAsHtml, string baseUrl = null)
        {
            if (useAsHtml == true)
            {
                var htmlWebViewSource = new HtmlWebViewSource();

                htmlWebViewSource.Html = data;

                if (baseUrl != null)
                    htmlWebViewSource.BaseUrl = baseUrl;

                WebView.Source = htmlWebViewSource;
            }
            else
            {
                WebView.Source = new UrlWebViewSource { Url = data };
            }
        }

        private bool UrlIsBlocked(string url)
        {
            if (SkipUrlsRegex != null && SkipUrlsRegex.IsMatch(url))
                return true;

            return false;
        }
    }
}
