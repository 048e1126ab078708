/*
 * Builds navigation bundles from incoming push notifications and from a language change. For an
 * Event notification with an entity ID, it produces an outer bundle of type 0 wrapping an inner
 * bundle of type 0. The inner bundle carries the news list page's data for that entity.
 */
using Skeleton.Mobile.TeldaNex.Backend.Models;
using Skeleton.Mobile.TeldaNex.Views;
using System;

namespace Skeleton.Mobile.TeldaNex.Tools
{
    /// <summary>
    /// Fabrika pro vytvoření bundlu pro navigaci
    /// </summary>
    static class NavigationBundleFactory
    {
        /// <summary>
        /// Vrací bundle pro navigaci na podzákladě notifikace
        /// </summary>
        public static NavigationBundle BundleFromNotification(TeldaNexNotificationData notification)
        {
            // A null notification yields no navigation.
            if (notification == null)
            {
                return null;
            }

            NavigationBundle retVal = null;
            switch (notification.MessageType)
            {
                case (Backend.Models.NotificationMessageType.Event):
                    {
                        // An Event without an entity ID falls through to return null, as does
                        // every other message type.
                        if (notification.EntityId != null)
                        {
                            retVal = new NavigationBundle()
                            {
                                Type = RootPage.NewsNavigation,
                                Bundle = new NavigationBundle()
                                {
                                    Type = RootPage.NewsNavigation,
                                    Data = NewsListPage.GetBundleData(notification.EntityId.Value),
                                }
                            };
                        }
                        break;
                    }
            }
            return retVal;
        }

        /// <summary>
        /// Vrací bundle pro navigaci na podzákladě změny jazyka
        /// </summary>
        public static NavigationBundle BundleLanguageChanged()
        {
            // Type 2 carries neither data nor a nested bundle.
            return new NavigationBundle() { Type = RootPage.SettingsNavigation };
        }
    }
}
