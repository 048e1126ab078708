/*
 * Sets the launcher icon badge to the given count through ShortcutBadger, using the Forms context.
 */
using Xamarin.Forms;
using Skeleton.Mobile.TeldaNex.DependencyServices;
using ME.Leolin.Shortcutbadger;
[assembly: Dependency(typeof(Skeleton.Mobile.TeldaNex.Droid.DependencyServices.BadgeTools))]

namespace Skeleton.Mobile.TeldaNex.Droid.DependencyServices
{
    public class BadgeTools : IBadgeTools
    {
        public void SetBadgeCount(int count)
        {
            ShortcutBadger.ApplyCount(Forms.Context, count);
        }
    }
}
