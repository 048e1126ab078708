/*
 * Refers to the effect registered under the id Skeleton.ButtonPaddingEffect, which each platform
 * resolves when the effect is attached.
 */
using Xamarin.Forms;

namespace Skeleton.Mobile.Framework.Controls.Forms.Effects
{
    public class ButtonPaddingEffect : RoutingEffect
    {
        public ButtonPaddingEffect()
            : base("Skeleton.ButtonPaddingEffect")
        {

        }
    }
}
