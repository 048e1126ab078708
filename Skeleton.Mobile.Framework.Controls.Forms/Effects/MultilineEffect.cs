/*
 * Refers to the effect registered under the id Skeleton.MultilineEffect, which each platform
 * resolves when it is attached.
 */
using Xamarin.Forms;

namespace Skeleton.Mobile.Framework.Controls.Forms.Effects
{
    public class MultilineEffect : RoutingEffect
    {
        public MultilineEffect()
            :base("Skeleton.MultilineEffect")
        {
            
        }
    }
}
