/*
 * Three document sizes, stored as Small 0, Normal 1, Tiny 2.
 */
namespace Skeleton.Mobile.TeldaNex.Backend.Managers
{
    public enum DocumentSize
    {
        Small = 0,
        Normal = 1,
        Tiny = 2
    }
}
