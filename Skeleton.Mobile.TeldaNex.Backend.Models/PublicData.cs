/*
 * Groups menu items with configuration in its minute-based form.
 */
using System.Collections.Generic;

namespace Skeleton.Mobile.TeldaNex.Backend.Models
{
    public class PublicData
    {
        public List<MenuItemData> MenuItems { get; set; }

        public XMLConfiguration Configuration { get; set; }
    }
}
