/*
 * Owns one PercentProgress and raises ProgressChanged after every change. Each time it passes that
 * same object, so a handler that keeps it will see later updates.
 */
using System;

namespace Skeleton.Mobile.Framework.Data.BackgroundWorking {
    public class ProgressReport {
        PercentProgress progress;
        public event EventHandler<PercentProgress> ProgressChanged;

        void OnReport(PercentProgress e) {
            if (ProgressChanged != null) {
                ProgressChanged(this, e);
            }
        }

        public ProgressReport() {
            progress = new PercentProgress();
        }

        /// <summary>
        /// Sets only the total; CurrentItems and IsCompleted keep their old values.
        /// </summary>
        public void SetTotalItemsCount(int count) {
            progress.TotalItems = count;
            OnReport(progress);
        }

        public void IncrementCurrentItems(int count = 1) {
            // Clamps the count to TotalItems. With a total of 10 and 8 done, adding 5 gives 10,
            // not 13. Before SetTotalItemsCount the total is 0, so the count stays at 0.
            if(progress.CurrentItems + count <= progress.TotalItems) {
                progress.CurrentItems += count;
            }
            else {
                progress.CurrentItems = progress.TotalItems;
            }
            OnReport(progress);
        }

        public void SetProgressCompleted() {
            // Makes Percent report 1 whatever the counts are. Nothing here clears the flag again.
            progress.IsCompleted = true;
            OnReport(progress);
        }

        public bool IsCompleted {
            get {
                return progress.IsCompleted;
            }
        }
    }
}
