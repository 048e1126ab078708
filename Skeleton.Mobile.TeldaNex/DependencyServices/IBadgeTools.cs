/*
 * Platform contract for setting the number shown as a badge on the app icon.
 */
namespace Skeleton.Mobile.TeldaNex.DependencyServices
{
    public interface IBadgeTools
    {
        /// <summary>
        /// Nastaví počet pro badge (číslo v notifikaci na ikoně)
        /// </summary>
        void SetBadgeCount(int count);

    }
}
