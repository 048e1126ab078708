namespace Skeleton.Mobile.TeldaNex.DependencyServices
{
    /// <summary>
    /// Rozhraní pro Store link
    /// </summary>
    public interface IStoreLinker
    {
        /// <summary>
        /// Otevře obchod ve stávající aplikaci
        /// </summary>
        void OpenStoreOnThis();
    }
}
