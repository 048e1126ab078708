/*
 * Android web view renderer that reacts when a SkeletonWebView raises its Pause event: it turns
 * JavaScript on if needed and runs pauseSkeletonFunc() in the page.
 */
using System;
using Skeleton.Mobile.TeldaNex.Controls;
using Xamarin.Forms.Platform.Android;
using Xamarin.Forms;
using Android.Content;
[assembly: ExportRenderer(typeof(SkeletonWebView), typeof(Skeleton.Mobile.TeldaNex.Droid.Renderers.SkeletonWebViewRenderer))]

namespace Skeleton.Mobile.TeldaNex.Droid.Renderers
{
    class SkeletonWebViewRenderer : WebViewRenderer
    {
        public SkeletonWebViewRenderer(Context c) : base(c)
        {

        }

        /// <summary>
        /// The handler is removed from the old element before it is added to the new one, so a
        /// reused renderer neither keeps a replaced view subscribed nor handles one pause twice.
        /// </summary>
        protected override void OnElementChanged(ElementChangedEventArgs<WebView> e)
        {
            base.OnElementChanged(e);

            if (e.OldElement != null)
            {
                var iWebView = e.OldElement as SkeletonWebView;

                if (iWebView != null)
                {
                    iWebView.Pause -= SkeletonWebView_Pause;
                }
            }

            if (e.NewElement != null)
            {
                var iWebView = e.NewElement as SkeletonWebView;

                if (iWebView != null)
                {
                    iWebView.Pause += SkeletonWebView_Pause;
                }
            }
        }

        private void SkeletonWebView_Pause(object sender, EventArgs e)
        {
            if (Control != null)
            {
                if (!Control.Settings.JavaScriptEnabled)
                {
                    Control.Settings.JavaScriptEnabled = true;
                }

                // The result callback is null, so anything the script returns is ignored. Nothing
                // runs at all while Control is null.
                Control.EvaluateJavascript("pauseSkeletonFunc()", null);
            }
        }
    }
}
