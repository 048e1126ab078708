/*
 * Searches the plain text of the custom pages in the menu allowed for the user. Loading picks
 * private or public menu types by login state, keeps only custom page entries, and fetches each
 * page's plain text. The results are then filtered by SearchText, ignoring case. A login change
 * reloads the list and applies the filter again, and choosing a result asks the root page to
 * navigate to it.
 */
using Skeleton.Mobile.TeldaNex.ViewModels.ItemViewModels;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using Skeleton.Mobile.Framework.Controls.Forms.ViewModels;
using Skeleton.Mobile.Framework.Tools.Text;
using Xamarin.Forms;

namespace Skeleton.Mobile.TeldaNex.ViewModels
{
	class SearchViewModel : CancellationViewModel
	{
		List<SearchCustomPageMenuItemViewModel> allCustomMenuItems;
		string searchText;
		List<SearchCustomPageMenuItemViewModel> menuItems;

		public SearchViewModel()
		{
			// Login changes can alter the allowed menu, so they trigger a reload.
			Skeleton.Mobile.TeldaNex.Backend.Managers.UserManager.Instance.LoginChanged += UserManager_LoginChanged;
		}

		protected override async Task<bool> LoadDataInternal()
		{
			// Načítám pouze z důvodu vyvolání Error dialogu
			bool result = await base.LoadDataInternal();

			// Custom items load only after a successful base load, and filtering runs only if they
			// loaded.
			if (result)
				result = await LoadCustomMenuItems();

			if (result)
				OnSearchTextChanged();

			return result;
		}

		public async Task<bool> LoadCustomMenuItems()
		{
			var manager = new Skeleton.Mobile.TeldaNex.Backend.Managers.AllowedListManager();

			using (new Tools.ManagerAssistant(this, manager, string.Empty, true))
			{
				var allItems = Backend.Managers.UserManager.Instance.IsLoggedIn
					? await manager.PrivateTypes()
					: await manager.PublicTypes();

				var customPages = allItems.Where(x => x.ItemType == Skeleton.Mobile.TeldaNex.Backend.Models.MenuItemType.CustomPage).ToList();
				allCustomMenuItems = await LoadPlainTexts(Tools.MenuFactory.GetMenu(customPages));
			}

			// True whenever LoadPlainTexts returned, because it always returns a list, even an
			// empty one.
			return allCustomMenuItems != null;
		}

		private async Task<List<SearchCustomPageMenuItemViewModel>> LoadPlainTexts(List<MenuItemViewModel> customItems)
		{
			var output = new List<SearchCustomPageMenuItemViewModel>(customItems.Count);

			foreach (var item in customItems)
			{
				// Entries whose Data does not parse as an integer id are skipped; with Data 42,
				// the plain text of page 42 is loaded.
				if (int.TryParse(item.Data?.ToString(), out int id))
				{
					var text = await Backend.Managers.CustomPagesManager.Instance.GetCustomPagePlainText(id);
					output.Add(new SearchCustomPageMenuItemViewModel(item) { PlainText = text });
				}
			}

			return output;
		}

		private async void UserManager_LoginChanged(object sender, System.EventArgs e)
		{
			await LoadCustomMenuItems();
			OnSearchTextChanged();
		}

		private void OnSearchTextChanged()
		{
			// Setting the property re-enters this method through its setter, which does the
			// filtering; the outer call then filters again. Empty text matches every item, because
			// Contains with an empty string is true.
			if (this.SearchText == null) this.SearchText = string.Empty;

			if (allCustomMenuItems == null) return;

			// Replaces MenuItems with a new list, so the setter notifies the view each time.
			this.MenuItems = allCustomMenuItems.Where(x => x.PlainText.Contains(this.SearchText, System.StringComparison.OrdinalIgnoreCase)).ToList();
		}

		#region Properties

		public string SearchText
		{
			get => searchText;
			set
			{
				searchText = value;
				OnPropertyChanged(nameof(SearchText));
				OnSearchTextChanged();
			}
		}

		public List<SearchCustomPageMenuItemViewModel> MenuItems
		{
			get => menuItems;
			private set
			{
				menuItems = value;
				OnPropertyChanged(nameof(MenuItems));
			}
		}

		public SearchCustomPageMenuItemViewModel SelectedItem
		{
			// Always null, so the same result can be chosen again; the setter only starts
			// navigation, and only when MainPage is a RootPage.
			get => null;
			set
			{
				if (value != null)
				{
					if (Application.Current?.MainPage is Views.RootPage mainPage)
					{
						mainPage.GoToPage(value);
					}
				}
			}
		}

		#endregion
	}
}
