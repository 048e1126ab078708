/*
 * Lets a bound list grow by many items at once. AddRange writes into the inner Items list, which
 * raises no events, then announces Count, the indexer and one Reset, so a view refreshes once
 * rather than once per item.
 */
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Collections.Specialized;
using System.ComponentModel;

namespace Skeleton.Mobile.Framework.Tools.Collections
{
    /// <summary>
    /// An ObservableCollection that adds a range of items with one Reset notification.
    /// </summary>
    public class ObservableRangeCollection<T> : ObservableCollection<T>
    {
        public ObservableRangeCollection()
        {
        }

        public ObservableRangeCollection(IEnumerable<T> items) : base(items)
        {
        }

        public void AddRange(IEnumerable<T> items)
        {
            // Refuses a change made from inside a CollectionChanged handler, as the built-in
            // changes do; an empty sequence still raises all three notifications below.
            CheckReentrancy();
            foreach (var item in items)
            {
                Items.Add(item);
            }
            OnPropertyChanged(new PropertyChangedEventArgs(nameof(Count)));
            OnPropertyChanged(new PropertyChangedEventArgs("Item[]"));
            OnCollectionChanged(new NotifyCollectionChangedEventArgs(NotifyCollectionChangedAction.Reset));
        }
    }
}
