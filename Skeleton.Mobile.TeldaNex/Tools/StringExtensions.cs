/*
 * Looks up a string, used as a key, in the AppResources set embedded in this assembly, through the
 * device language manager.
 */
using Skeleton.Mobile.Framework.Device;
using System.Reflection;

namespace Skeleton.Mobile.TeldaNex.Tools
{
    public static class StringExtensions
    {
        public static string LocalizeResx(this string key)
        {
            return Device.Instance.LanguageManager.LocaliceResx(key, typeof(StringExtensions).GetTypeInfo().Assembly, "Skeleton.Mobile.TeldaNex.Resources.AppResources");
        }
    }
}
