/*
 * Turns menu entry data into ordered menu view models, each holding a deferred factory for the
 * page the entry opens. GetMenu filters and copies the entries, GetPage chooses how the page is
 * built, and GetTargetType maps entry kinds to page types. Custom pages instead read their content
 * ID from the entry's Data and log an error when it is missing.
 */
using Skeleton.Mobile.TeldaNex.Backend.Configuration;
using Skeleton.Mobile.TeldaNex.Backend.Models;
using Skeleton.Mobile.TeldaNex.ViewModels;
using Skeleton.Mobile.TeldaNex.ViewModels.ItemViewModels;
using Skeleton.Mobile.TeldaNex.Views;
using Skeleton.Mobile.TeldaNex.Views.Interfaces;
using System;
using System.Collections.Generic;
using System.Linq;
using Skeleton.Mobile.Framework.Error.Log;
using Xamarin.Forms;

namespace Skeleton.Mobile.TeldaNex.Tools
{
    public static class MenuFactory
    {
        /// <summary>
        /// The font family key of every kept entry must exist in the application resources; its
        /// resource value is stored as text.
        /// </summary>
        public static List<MenuItemViewModel> GetMenu(List<MenuItemData> menuObjects)
        {
            var retVal = new List<MenuItemViewModel>();

            foreach (var item in menuObjects)
            {
                // With at most one language, the Settings entry is kept only if notifications are
                // enabled and the input also holds a NewNews entry. For example, one language with
                // notifications on and no NewNews entry gives no Settings item. With two or more
                // languages it is always kept.
                if (item.ItemType == MenuItemType.Settings && BackendConfigurationFactory.GetLanguageList().Count <= 1)
                {
                    if(!BackendConfigurationFactory.IsNotificationsEnabled)
                    {
                        continue;
                    }

                    if (!menuObjects.Any(x => x.ItemType == MenuItemType.NewNews))
                    {
                        continue;
                    }
                }

                retVal.Add(new MenuItemViewModel()
                {
                    Page = GetPage(item),
                    UpperSeparator = item.UpperSeparator,
                    FontFamily = Xamarin.Forms.Application.Current.Resources[item.FontFamily].ToString(),
                    ItemType = item.ItemType,
                    Icon = item.Icon,
                    Title = item.Title,
                    Selected = item.Selected,
                    Order = item.Order,
                    Data = item.Data,
                    ItemId = item.ItemId,
                });
            }

            // OrderBy is stable, so entries with equal Order keep their input order.
            return retVal.OrderBy(x => x.Order).ToList();
        }


        /// <summary>
        /// Returns a factory rather than a page, so a new page instance is built each time the
        /// factory is invoked.
        /// </summary>
        static Func<Page> GetPage(MenuItemData menuItem)
        {
            switch (menuItem.ItemType)
            {
                case MenuItemType.CustomPage:
                    return () => CustomPage(menuItem);
                default:
                    return () =>
                    {
                        // Each type GetTargetType returns must implement IIdPage and have a public
                        // parameterless constructor, or the creation or the cast fails.
                        var page = (IIdPage)Activator.CreateInstance(GetTargetType(menuItem.ItemType));
                        page.PageId = menuItem.ItemId;
                        return (Page)page;
                    };
            }
        }

        static Page CustomPage(MenuItemData menuItem)
        {
            // A null Data gives a null string, which fails to parse. For Data "12" the view model
            // loads page 12, while PageId takes the entry's ItemId, not the parsed number.
            var isParsed = int.TryParse(menuItem.Data?.ToString(), out int pageId);
            if (isParsed)
            {
                return new CustomPage(menuItem.Title, new CustomPageViewModel(pageId))
                {
                    PageId = menuItem.ItemId,
                };
            }

            var message = "ERROR: MenuFactory - GetClick - CustomPage - nepodařilo se zjistit ID stránky!";
            ErrorLog.Instance.StartAddRecord(ErrorTypes.Error, message, withStackTrace: false);
            return null;
        }

        static Type GetTargetType(MenuItemType menuItemType)
        {
            switch (menuItemType)
            {
                case MenuItemType.About:
                    return typeof(AboutAppPage);
                case MenuItemType.Reserve:
                    return typeof(Views.LoginPage);
                case MenuItemType.Settings:
                    return typeof(SettingsPage);
                case MenuItemType.NewNews:
                    return typeof(NewsListPage);
                case MenuItemType.Search:
                    return typeof(SearchPage);
                default:
                    return null;
            }
        }


        
    }
}
