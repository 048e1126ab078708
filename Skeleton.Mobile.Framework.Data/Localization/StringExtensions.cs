/*
 * Extension that passes a key, this assembly and the AppResources resource name to the device
 * language manager, and returns the resulting string.
 */
using Skeleton.Mobile.Framework.Device;
using System.Reflection;

namespace Skeleton.Mobile.Framework.Data.Localization {
    public static class StringExtensions {
        public static string LocalizeDataResx(this string key) {
            return Device.Device.Instance.LanguageManager.LocaliceResx(key, typeof(StringExtensions).GetTypeInfo().Assembly, "Skeleton.Mobile.Framework.Data.Resources.AppResources");
        }
    }
}
