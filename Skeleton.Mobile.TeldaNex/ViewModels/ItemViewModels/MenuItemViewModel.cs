using Skeleton.Mobile.Framework.Controls.Forms.ViewModels;
using System;
using Xamarin.Forms;

namespace Skeleton.Mobile.TeldaNex.ViewModels.ItemViewModels
{
    /// <summary>
    /// ViewModel pro jednotlivou položku v menu.
    /// </summary>
    public class MenuItemViewModel : ViewModel
    {
        /// <summary>
        /// Název menuItemu.
        /// </summary>
        public string Title { get; set; }

        /// <summary>
        /// Název souboru s ikonou menu.
        /// </summary>
        public string Icon { get; set; }

        /// <summary>
        /// Indikuje jestli menuItem je aktuálně zobrazen.
        /// </summary>
        public bool Selected
        {
            get
            {
                return selected;
            }
            set
            {
                if (selected != value)
                {
                    selected = value;
                    OnPropertyChanged(nameof(Selected));
                    OnPropertyChanged(nameof(BackgroundColor));
                    OnPropertyChanged(nameof(TextColor));
                }
            }
        }

        /// <summary>
        /// Typ setupu, který udává chování itemu.
        /// </summary>
        public Backend.Models.MenuItemType ItemType { get; set; }

        /// <summary>
        /// Print page font family.
        /// </summary>
        public string FontFamily { get; set; }

        /// <summary>
        /// Page by be shown after press MenuItem.
        /// </summary>
        public Func<Page> Page { get; set; }

        public bool UpperSeparator { get; set; }

        public Color BackgroundColor
        {
            get
            {
                if (!backgroundColor.IsDefault)
                {
                    return backgroundColor;
                }
                else
                {
                    return Selected 
                        ? (Color)Application.Current.Resources["PrimaryBackgroundColor"] 
                        : (Color)Application.Current.Resources["SecondaryBackgroundColor"];
                }
                
            }
            set
            {
                backgroundColor = value;
                OnPropertyChanged(nameof(BackgroundColor));
            }
        }

        public Color TextColor
        {
            get
            {
                return Selected ? (Color)Application.Current.Resources["PrimaryBackgroundTextColor"]
                    : (Color)Application.Current.Resources["SecondaryBackgroundTextColor"];
            }
        }

        public object Data { get; set; }

        public int ItemId { get; set; }

        public int Order { get; set; }

        private bool selected = false;
        private Color backgroundColor;
    }
}
