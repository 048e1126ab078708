/*
 * Groups an account with its own list of side menu items.
 */
using Skeleton.Mobile.Framework.Data.Models.Account;
using System.Collections.Generic;

namespace Skeleton.Mobile.TeldaNex.Backend.Models
{
    public class PrivateData
    {
        public Account Account { get; set; }

        public List<MenuItemData> MenuItems { get; set; }
    }
}
