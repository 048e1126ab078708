/*
 * Base of the view models: raises PropertyChanged for the bindings of its page.
 */
using System.ComponentModel;

namespace Skeleton.Mobile.Framework.Controls.Forms.ViewModels
{
    public class ViewModel : INotifyPropertyChanged
    {
        public event PropertyChangedEventHandler PropertyChanged;

        /// <summary>
        /// A null or empty name tells the bindings that every property changed.
        /// </summary>
        protected virtual void OnPropertyChanged(string propertyName)
        {
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));
        }
    }
}
