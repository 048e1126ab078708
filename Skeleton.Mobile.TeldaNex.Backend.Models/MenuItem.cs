namespace Skeleton.Mobile.TeldaNex.Backend.Models
{
    /// <summary>
    /// Represent generic side menu item with predifned types.
    /// </summary>
    public class MenuItemData
    {
        public string Title { get; set; }

        public string Icon { get; set; }

        public MenuItemType ItemType { get; set; }

        public string FontFamily { get; set; }

        public object Data { get; set; }

        public int Order { get; set; }

        public bool Selected { get; set; }

        public bool UpperSeparator { get; set; } 

        public int ItemId { get; set; }
    }

    /// <summary>
    /// Determines core types of side menu items.
    /// </summary>
    public enum MenuItemType
    {
        Map,
        Reserve,
        Settings,
        About,
        CustomPage,
        NewNews,
        OverviewPage,
        Search,
    }
}
