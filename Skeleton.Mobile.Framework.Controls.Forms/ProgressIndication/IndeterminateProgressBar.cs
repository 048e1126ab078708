/*
 * A busy indicator without a known end: it runs while IsEnabled is true (the default) and stops
 * when IsEnabled is set to false.
 */
using Xamarin.Forms;

namespace Skeleton.Mobile.Framework.Controls.Forms.ProgressIndication
{
    public class IndeterminateProgressBar : ActivityIndicator
    {
        public IndeterminateProgressBar()
        {
            IsRunning = IsEnabled;
        }

        protected override void OnPropertyChanged(string propertyName = null)
        {
            base.OnPropertyChanged(propertyName);
            if (propertyName == IsEnabledProperty.PropertyName)
            {
                IsRunning = IsEnabled;
            }
        }
    }
}
