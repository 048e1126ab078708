/*
 * An IDItem that also carries a resource key for the localized name. Equality still depends only
 * on the ID.
 */
using Skeleton.Mobile.Framework.Data.Localization;

namespace Skeleton.Mobile.Framework.Data.Models
{
    public class LocalizedIDItem<T> : IDItem<T>
    {
        public LocalizedIDItem() { }
        public LocalizedIDItem(T id, string name, string resourceKey)
            : base(id, name)
        {
            ResourceKey = resourceKey;
        }

        public string ResourceKey { get; set; }
    }
}
