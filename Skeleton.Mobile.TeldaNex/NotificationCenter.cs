/*
 * Receives notification data and, for Event messages, raises NewPostCreated so subscribers can
 * show the new post. CanShowNotification accepts every notification.
 */
using Skeleton.Mobile.Framework.Device;
using Skeleton.Mobile.TeldaNex.Backend.Models;
using Skeleton.Mobile.TeldaNex.Tools;
using Skeleton.Mobile.TeldaNex.Views;
using System;

namespace Skeleton.Mobile.TeldaNex
{
    public class NotificationCenter
    {
        /// <summary>
        /// Událost pro obsluhu nového příspěvku
        /// </summary>
        public event EventHandler<TeldaNexNotificationData> NewPostCreated;
        /// <summary>
        /// Vyvolání eventu pro nový příspěvek
        /// </summary>
        public void ShowNewPost(TeldaNexNotificationData notification)
        {
            // Subscribers run synchronously on the caller's thread; with no subscribers nothing
            // happens.
            NewPostCreated?.Invoke(this, notification);
        }

        /// <summary>
        /// Vrará informaci zda je možné zobrazit notifikaci
        /// </summary>
        public bool CanShowNotification(TeldaNexNotificationData data)
        {
            // Returns true for any input, including null.
            return true;
        }

        /// <summary>
        /// Zpracování notifikace
        /// </summary>
        public async void ProcessNotification(TeldaNexNotificationData data)
        {
            // Raises the event through the instance held at App.NotificationCenter, not
            // necessarily this one. Other message types are ignored, and a null data argument
            // throws here.
            switch (data.MessageType)
            {
                case (Backend.Models.NotificationMessageType.Event):
                    {
                        App.NotificationCenter.ShowNewPost(data);
                    }
                    break;
            }
        }
    }
}
