/*
 * Extends the platform label with three one-way bindable values: MaxLines (default 3) and Lines
 * (default 0) are only stored here for other code to read, while IsTruncated can be changed from
 * outside only through SetIsTruncated because its setter is private. Each CLR wrapper reads or
 * writes the value held on the bindable object, so bindings and styles see every change.
 */
using Xamarin.Forms;
namespace Skeleton.Mobile.Framework.Controls.Forms.Inputs
{
    public class LinesLabel : Label
    {
        public int MaxLines
        {
            get { return (int)this.GetValue(LinesLabel.MaxLinesProperty); }
            set { this.SetValue(LinesLabel.MaxLinesProperty, value); }
        }
                                              
        public int Lines
        {
            get { return (int)this.GetValue(LinesLabel.LinesProperty); }
            set { this.SetValue(LinesLabel.LinesProperty, value); }
        }

        public bool IsTruncated
        {
            get { return (bool)this.GetValue(LinesLabel.IsTruncatedProperty); }
            private set { SetValue(LinesLabel.IsTruncatedProperty, value); }
        }

        /// <summary>
        /// Public route for code outside the label to report truncation; it writes through the
        /// private setter, so anything bound to IsTruncated is notified.
        /// </summary>
        public void SetIsTruncated(bool isTruncated)
        {
            IsTruncated = isTruncated; 
        }

        public static readonly BindableProperty MaxLinesProperty =
            BindableProperty.Create("MaxLines", typeof(int), typeof(LinesLabel), 3,
                                    BindingMode.OneWay);

        public static readonly BindableProperty LinesProperty =
            BindableProperty.Create("Lines", typeof(int), typeof(LinesLabel), 0,
                                    BindingMode.OneWay);

        public static readonly BindableProperty IsTruncatedProperty =
            BindableProperty.Create("IsTruncated", typeof(bool), typeof(LinesLabel), false,
                                    BindingMode.OneWay);
    }
}
