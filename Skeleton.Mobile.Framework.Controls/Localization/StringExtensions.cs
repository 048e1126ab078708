/*
 * Looks up a key in this assembly's resources through the device language manager. The Obsolete
 * attribute has its error flag set, so any call to this method fails to compile.
 */
using System;
using System.Reflection;
using Skeleton.Mobile.Framework.Device;
using Skeleton.Mobile.Framework.Controls.Resources;

namespace Skeleton.Mobile.Framework.Controls.Localization
{
	public static class StringExtensions
	{
        /// <summary>
        /// string.Localice() vrací lokalizovaný řetězec z resx souboru.
        /// </summary>
        [Obsolete("Místo této metody použít metodu Skeleton.Mobile.Framework.Data.Localization.LocalizeDataResx()", true)]
        public static string LocalizeControlsResx(this string key)
		{
            // The lookup uses this assembly's AppResources resource base name, not the data
            // library's resources.
            return Skeleton.Mobile.Framework.Device.Device.Instance.LanguageManager.LocaliceResx(key, typeof(StringExtensions).GetTypeInfo().Assembly, "Skeleton.Mobile.Framework.Controls.Resources.AppResources");
        }
	}
}
