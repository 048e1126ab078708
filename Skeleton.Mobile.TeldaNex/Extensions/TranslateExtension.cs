/*
 * Directs the framework's XAML translate extension to this assembly's AppResources, so markup in
 * the app resolves its own localised strings.
 */
using System.Reflection;

namespace Skeleton.Mobile.TeldaNex.Extensions
{
    internal class TranslateExtension : Framework.Controls.Forms.Extensions.TranslateExtension
    {
        protected override Assembly Assembly => typeof(TranslateExtension).GetTypeInfo().Assembly;

        protected override string ResourceNamespace => "Skeleton.Mobile.TeldaNex.Resources.AppResources";
    }
}
