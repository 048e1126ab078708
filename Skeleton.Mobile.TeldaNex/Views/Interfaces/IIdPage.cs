namespace Skeleton.Mobile.TeldaNex.Views.Interfaces
{
    /// <summary>
    /// Rozhraní pro stránku, které uchovává ID
    /// </summary>
    interface IIdPage
    {
        /// <summary>
        /// ID stránky
        /// </summary>
        int? PageId { get; set; }
    }
}
