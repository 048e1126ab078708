/*
 * Adds a bindable CornerRadius to BoxView, a double defaulting to 0.0 and bound one-way; this
 * class only stores the value and does no drawing with it.
 */
using Xamarin.Forms;

namespace Skeleton.Mobile.Framework.Controls.Forms.Inputs
{
    public class RoundedBox: BoxView
    {
        public double CornerRadius
        {
            get { return (double)this.GetValue(CornerRadiusProperty); }
            set { this.SetValue(CornerRadiusProperty, value); }
        }

        public static readonly BindableProperty CornerRadiusProperty =
            BindableProperty.Create("CornerRadius", typeof(double), typeof(RoundedBox), 0.0,
                                    BindingMode.OneWay);
    }
}
