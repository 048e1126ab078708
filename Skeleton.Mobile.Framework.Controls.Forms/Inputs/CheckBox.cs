/*
 * A check box with its text beside it: ForegroundColor colours the box, TextColor the text, and a
 * tap on the text toggles IsChecked as a tap on the box does. IsChecked binds two-way by default.
 */
using Xamarin.Forms;

namespace Skeleton.Mobile.Framework.Controls.Forms.Inputs
{
    public class CheckBox : ContentView
    {
        public static readonly BindableProperty TextProperty =
            BindableProperty.Create(nameof(Text), typeof(string), typeof(CheckBox), null);
        public static readonly BindableProperty TextColorProperty =
            BindableProperty.Create(nameof(TextColor), typeof(Color), typeof(CheckBox), Color.Default);
        public static readonly BindableProperty ForegroundColorProperty =
            BindableProperty.Create(nameof(ForegroundColor), typeof(Color), typeof(CheckBox), Color.Default);
        public static readonly BindableProperty IsCheckedProperty =
            BindableProperty.Create(nameof(IsChecked), typeof(bool), typeof(CheckBox), false, BindingMode.TwoWay);

        public CheckBox()
        {
            // The inner box is the platform Xamarin.Forms.CheckBox; the full name is needed
            // because this class has the same name.
            var box = new Xamarin.Forms.CheckBox { VerticalOptions = LayoutOptions.Center };
            // Two-way with this control as source: a tick on the inner box writes this control's
            // IsChecked, and setting IsChecked from code or a binding ticks the box. Without
            // TwoWay here, taps on the box would never reach IsChecked.
            box.SetBinding(Xamarin.Forms.CheckBox.IsCheckedProperty, new Binding(nameof(IsChecked), BindingMode.TwoWay, source: this));
            // With the default Color.Default the box keeps its platform colour.
            box.SetBinding(Xamarin.Forms.CheckBox.ColorProperty, new Binding(nameof(ForegroundColor), source: this));
            var label = new Label { VerticalOptions = LayoutOptions.Center };
            label.SetBinding(Label.TextProperty, new Binding(nameof(Text), source: this));
            label.SetBinding(Label.TextColorProperty, new Binding(nameof(TextColor), source: this));
            // The tap only flips IsChecked; the inner box follows through the binding above, so a
            // tap on the label and a tap on the box end in the same property change.
            label.GestureRecognizers.Add(new TapGestureRecognizer { Command = new Command(() => IsChecked = !IsChecked) });
            // Box first, then the label to its right; both are centred vertically so text and box
            // line up.
            Content = new StackLayout { Orientation = StackOrientation.Horizontal, Children = { box, label } };
        }

        public string Text
        {
            get => (string)GetValue(TextProperty);
            set => SetValue(TextProperty, value);
        }

        public Color TextColor
        {
            get => (Color)GetValue(TextColorProperty);
            set => SetValue(TextColorProperty, value);
        }

        public Color ForegroundColor
        {
            get => (Color)GetValue(ForegroundColorProperty);
            set => SetValue(ForegroundColorProperty, value);
        }

        public bool IsChecked
        {
            get => (bool)GetValue(IsCheckedProperty);
            set => SetValue(IsCheckedProperty, value);
        }
    }
}
