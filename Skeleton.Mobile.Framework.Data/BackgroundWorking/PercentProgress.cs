/*
 * Progress as a fraction, where 1 means done.
 */
namespace Skeleton.Mobile.Framework.Data.BackgroundWorking {
    public class PercentProgress {
        public int TotalItems { get; set; }
        public int CurrentItems { get; set; }
        public bool IsCompleted { get; set; }

        public float Percent {
            get {
                // 1 once completed, otherwise CurrentItems over TotalItems; for example, 3 of 12
                // gives 0.25. With TotalItems zero, float division gives NaN or infinity.
                return IsCompleted ? 1 : ((float)CurrentItems / (float)TotalItems);
            }
        }
    }
}
