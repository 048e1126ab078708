/*
 * A background view model whose work can be cancelled while its page is hidden. Cancel() cancels
 * CancelToken and puts a fresh token in its place; a load that was running then is marked, and
 * CheckAndRefreshCanceledOperations (called when the page shows again) runs LoadData once more.
 * Subclasses load in LoadDataInternal and await the base first.
 */
using System.Threading;
using System.Threading.Tasks;

namespace Skeleton.Mobile.Framework.Controls.Forms.ViewModels
{
    public class CancellationViewModel : BackgroundViewModel
    {
        private CancellationTokenSource tokenSource = new CancellationTokenSource();
        private int runningLoads;
        private bool loadCanceled;

        public CancellationToken CancelToken => tokenSource.Token;

        public async Task LoadData()
        {
            runningLoads++;
            try
            {
                await LoadDataInternal();
            }
            finally
            {
                runningLoads--;
            }
        }

        protected virtual Task<bool> LoadDataInternal()
        {
            return Task.FromResult(true);
        }

        public void Cancel()
        {
            CancellationTokenSource canceled = tokenSource;
            tokenSource = new CancellationTokenSource();
            loadCanceled |= runningLoads > 0;
            canceled.Cancel();
        }

        public async Task CheckAndRefreshCanceledOperations()
        {
            if (loadCanceled)
            {
                loadCanceled = false;
                await LoadData();
            }
        }
    }
}
