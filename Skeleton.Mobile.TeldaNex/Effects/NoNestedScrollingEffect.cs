/*
 * Applies the platform effect registered under the id passed to the base class.
 */
using Xamarin.Forms;

namespace Skeleton.Mobile.TeldaNex.Effects
{
    public class NoNestedScrollingEffect : RoutingEffect
    {
        public NoNestedScrollingEffect() : base("Skeleton.NoNestedScrollingEffect")
        {
        }
    }
}
