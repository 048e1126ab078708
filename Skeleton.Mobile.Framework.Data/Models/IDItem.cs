/*
 * An item with an ID and a display name that is compared by ID alone. Two items with equal IDs but
 * different names are equal and have matching hash codes.
 */
using System.Collections.Generic;

namespace Skeleton.Mobile.Framework.Data.Models
{
    public class IDItem<T>
    {
        public IDItem() { }
        public IDItem(T id, string name)
        {
            ID = id;
            DisplayName = name;
        }

        public override bool Equals(object obj)
        {
            // The type check also accepts subclasses, so a ColoredListItem equals a plain
            // IDItem<int> that has the same ID.
            return obj is IDItem<T> other && EqualityComparer<T>.Default.Equals(ID, other.ID);
        }

        public override int GetHashCode()
        {
            // A null ID hashes to 0, which stays consistent with Equals treating two null IDs as
            // equal.
            if(ID == null)
            {
                return 0;
            }

            return ID.GetHashCode();
        }

        public string DisplayName { get; set; }
        public virtual T ID { get; set; }
        public override string ToString()
        {
            return DisplayName;
        }
    }
}
