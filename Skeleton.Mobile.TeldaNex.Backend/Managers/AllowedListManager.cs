/*
 * Fetches the menu item lists of the public and the private data sets through DataManager, one
 * method per set.
 */
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using Skeleton.Mobile.Framework.Data.Manager;
using Skeleton.Mobile.TeldaNex.Backend.Models;

namespace Skeleton.Mobile.TeldaNex.Backend.Managers
{
    public class AllowedListManager : AbsManager
    {
        public async Task<List<MenuItemData>> PublicTypes()
        {
            try
            {
                return (await DataManager.GetPublicData()).MenuItems;
                
            }catch (Exception ex)
            {
                // Failures go to HandleException; if it returns, the caller gets an empty list
                // instead of null and can iterate without a null check.
                await HandleException(ex, true);
                return new List<MenuItemData>();
            }
        }

        public async Task<List<MenuItemData>> PrivateTypes()
        {
            try
            {
                return (await DataManager.GetPrivateData()).MenuItems;

            }
            catch (Exception ex)
            {
                await HandleException(ex, true);
                return new List<MenuItemData>();
            }
        }
    }
}
