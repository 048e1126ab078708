/*
 * A view model that is the IBackgroundPage of its manager assistants. SetBackgroundWorking(true)
 * and (false) calls may nest: the page's loader (BackgroundWorkingPage) shows IsBackgroundWorking
 * with LoadingText until every started work has ended or ResetAllProgressReport clears them all.
 * The page sets IsActive while it is shown, so dialogs of a hidden page are not shown, and handles
 * CloseRequested by leaving the page.
 */
using System;
using Skeleton.Mobile.Framework.Controls.Assistant;

namespace Skeleton.Mobile.Framework.Controls.Forms.ViewModels
{
    public class BackgroundViewModel : ViewModel, IBackgroundPage
    {
        private int workingCount;
        private string loadingText;

        public event EventHandler CloseRequested;

        public bool IsActive { get; set; }

        public bool IsBackgroundWorking => workingCount > 0;

        public string LoadingText
        {
            get => loadingText;
            private set
            {
                loadingText = value;
                OnPropertyChanged(nameof(LoadingText));
            }
        }

        public void SetBackgroundWorking(bool isInBackgroundWorking, string loadingText = "")
        {
            if (isInBackgroundWorking)
            {
                workingCount++;
                LoadingText = loadingText;
            }
            else if (workingCount > 0)
            {
                workingCount--;
            }
            OnPropertyChanged(nameof(IsBackgroundWorking));
        }

        public void ResetAllProgressReport()
        {
            workingCount = 0;
            OnPropertyChanged(nameof(IsBackgroundWorking));
        }

        public void ClosePage()
        {
            CloseRequested?.Invoke(this, EventArgs.Empty);
        }
    }
}
