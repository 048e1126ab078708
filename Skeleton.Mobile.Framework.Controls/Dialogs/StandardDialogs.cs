/*
 * Shows a localized error dialog with send and don't-send buttons through the device dialog
 * service, and appends the caller's error text to the localized message.
 */
using System;
using Skeleton.Mobile.Framework.Device;
using Skeleton.Mobile.Framework.Data.Localization;

namespace Skeleton.Mobile.Framework.Controls.Dialogs
{
	public static class StandardDialogs
	{
		public static void ShowSendErrorDialog(EventHandler sendButton, EventHandler dontSendButton, string errorDesription, bool isSingleton)
		{
			// The error text follows a space, a newline and a space; both handlers and isSingleton
			// are passed to ShowDialog unchanged.
			Skeleton.Mobile.Framework.Device.Device.Instance.Dialogs.ShowDialog(
				"SendErrorDialog_Title".LocalizeDataResx(), "SendErrorDialog_Message".LocalizeDataResx() + " \n " + errorDesription,
				"SendErrorDialog_Send".LocalizeDataResx(), "SendErrorDialog_DontSend".LocalizeDataResx(),

				sendButton, dontSendButton, isSingleton);
        }
	}
}
