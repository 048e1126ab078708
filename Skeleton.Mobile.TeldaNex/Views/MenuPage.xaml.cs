using System;
using System.Linq;
using System.Threading.Tasks;
using Skeleton.Mobile.Framework.Controls.Forms.Effects;
using Skeleton.Mobile.TeldaNex.Backend.Models;
using Skeleton.Mobile.TeldaNex.ViewModels;
using Skeleton.Mobile.TeldaNex.ViewModels.ItemViewModels;
using Skeleton.Mobile.TeldaNex.Views.Abstract;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace Skeleton.Mobile.TeldaNex.Views
{
	[XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class MenuPage : TeldaNexPage
    {
		public MenuPage() : base(true)
		{
			InitializeComponent();
            
			ViewModel = new MenuViewModel();
            BindingContext = ViewModel;
        }
        /// <summary>
        /// Call back functions called when the users taps the profile picture
        /// or name. Navigates to ProfilePage.
        /// </summary>
        /// <param name="sender"> The sender (Profile) </param>
        /// <param name="e"> The sent event </param>
        void Profile_Tapped(object sender, EventArgs e)
        {
            (Application.Current.MainPage as RootPage).GoToPage(new ProfilePage(), null);
            ViewModel.MarkItemAsSelected();
        }
        /// <summary>
        /// Selects an item for the chosen ID.
        /// </summary>
        /// <param name="targetId"> The ID of the item to be selected </param>
        public async void SelectItem(int targetId)
        {
            MenuItemViewModel item = ViewModel.MenuItems.Where((a) => a.ItemId == targetId).FirstOrDefault();

            if (item == null) return;

            MenuListView.SelectedItem = item;

            await Task.Yield();
        }        

        /// <summary>
        /// Gets the viewmodel of type MenuViewModel.
        /// </summary>
        public MenuViewModel ViewModel { get; private set; }
	}
}
