/*
 * Resolves a localized string for XAML: ProvideValue passes Text, the subclass's Assembly and its
 * ResourceNamespace to the device language manager's LocaliceResx and returns the result. Because
 * Text is the content property, it can be written as the element's content.
 */
using System;
using System.Reflection;
using Skeleton.Mobile.Framework.Device;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace Skeleton.Mobile.Framework.Controls.Forms.Extensions
{
    [ContentProperty("Text")]
    public abstract class TranslateExtension : IMarkupExtension
    {
        public object ProvideValue(IServiceProvider serviceProvider)
		{
            return

			Device.Device.Instance.LanguageManager.LocaliceResx(
                    Text,
                    Assembly,
                    ResourceNamespace
			);
		}

        public string Text
		{ get; set; }

        protected abstract Assembly Assembly
        { get; }
        protected abstract string ResourceNamespace
        { 
            get;
        }
    }
}
