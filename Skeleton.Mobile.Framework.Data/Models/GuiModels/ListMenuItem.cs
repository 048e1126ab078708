/*
 * A menu entry with an icon and a description, whose MenuItemId comes from a static counter.
 */
namespace Skeleton.Mobile.Framework.Data.Models.GuiModels
{
    public class ListMenuItem
    {
        private static int lastId = 0;

        public ListMenuItem()
        {
            // IDs start at 1 and keep increasing across all instances for as long as the process
            // runs.
            MenuItemId = ++lastId;
        }

        public int MenuItemId { get; private set; }
        public string Icon { get; set; }
        public string Description { get; set; }
    }
}
