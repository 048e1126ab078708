/*
 * Refers to the effect registered under Skeleton.EmptyFooterEffect, which each platform resolves
 * when it is attached.
 */
using Xamarin.Forms;

namespace Skeleton.Mobile.Framework.Controls.Forms.Effects
{
    public class EmptyFooterEffect : RoutingEffect
    {
        public EmptyFooterEffect()
			:base("Skeleton.EmptyFooterEffect")
        {

        }
    }
}
