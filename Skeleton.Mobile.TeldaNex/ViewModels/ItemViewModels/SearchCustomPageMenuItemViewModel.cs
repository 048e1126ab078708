namespace Skeleton.Mobile.TeldaNex.ViewModels.ItemViewModels
{
    /// <summary>
    /// ViewModel pro položku menu ve výsledcích vyhledávání v CustomPage.
    /// </summary>
    internal class SearchCustomPageMenuItemViewModel : MenuItemViewModel
    {
        /// <summary>
        /// Konstruktor převezme hodnoty z existující položky menu.
        /// </summary>
        /// <param name="vm">Původní položka menu</param>
        public SearchCustomPageMenuItemViewModel(MenuItemViewModel vm)
        {
            BackgroundColor = vm.BackgroundColor;
            Data = vm.Data;
            FontFamily = vm.FontFamily;
            Icon = vm.Icon;
            ItemId = vm.ItemId;
            ItemType = vm.ItemType;
            Order = vm.Order;
            Page = vm.Page;
            Selected = vm.Selected;
            Title = vm.Title;
            UpperSeparator = vm.UpperSeparator;
        }

        /// <summary>
        /// Prostý text položky.
        /// </summary>
        public string PlainText { get; set; }
    }
}
