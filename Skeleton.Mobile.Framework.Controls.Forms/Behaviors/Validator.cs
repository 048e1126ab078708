/*
 * A generic behavior that keeps a validity flag and runs a bindable bool command each time the
 * flag changes. Setting IsValid stores the new value, then executes ValidityChanged with it if the
 * command is set and CanExecute allows it.
 */
using Xamarin.Forms;

namespace Skeleton.Mobile.Framework.Controls.Forms.Behaviors
{
    public class Validator<T> : Behavior<T>
        where T : BindableObject
    {
        public static readonly BindableProperty ValidityChangedProperty =
            BindableProperty.Create("ValidityChanged", typeof(Command<bool>), typeof(Validator<T>), null, BindingMode.TwoWay);

        private bool isValid;

        public bool IsValid
        {
            get
            {
                return isValid;
            }
            set
            {
                // Assigning the same value again fires nothing, and since the flag starts false, a
                // first assignment of false does not fire.
                if (isValid != value)
                {
                    isValid = value;
                    if (ValidityChanged?.CanExecute(isValid) ?? false)
                    {
                        ValidityChanged.Execute(isValid);
                    }
                }
            }
        }

        public Command<bool> ValidityChanged
        {
            get
            {
                return (Command<bool>)GetValue(ValidityChangedProperty);
            }
            set
            {
                SetValue(ValidityChangedProperty, value);
            }
        }
    }
}
