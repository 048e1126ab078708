/*
 * A background view model that tells its page when an error dialog of its manager assistant was
 * closed. SkeletonPage forwards ErrorDialogClosed to the page, which must be an
 * IErrorDialogListener.
 */
using System;
using Skeleton.Mobile.Framework.Controls.Assistant;

namespace Skeleton.Mobile.Framework.Controls.Forms.ViewModels
{
    public class ErrorDialogListenerViewModel : BackgroundViewModel, IErrorDialogListener
    {
        public event EventHandler ErrorDialogClosed;

        public void OnErrorDialogClosed()
        {
            ErrorDialogClosed?.Invoke(this, EventArgs.Empty);
        }
    }
}
