/*
 * A web view whose host calls OnPause to raise the Pause event for any subscribers.
 */
using System;
using Xamarin.Forms;

namespace Skeleton.Mobile.TeldaNex.Controls
{
    /// <summary>
    /// Webview s událostí na pauzu
    /// </summary>
    public class SkeletonWebView : WebView
    {
        /// <summary>
        /// Událost pro pauzu
        /// </summary>
        public event EventHandler Pause;

        /// <summary>
        /// Does nothing when no handler is attached.
        /// </summary>
        public void OnPause()
        {
            Pause?.Invoke(this, EventArgs.Empty);
        }
    }
}
