/*
 * Base for filters that notify a listener when their selection changes; subclasses call
 * CallSelectionChanged to raise the event.
 */
using System;

namespace Skeleton.Mobile.Framework.Data.Filters {
    public abstract class Filter {
        private bool eventRegistred = false;
        public event EventHandler SelectionChanged;
        protected void CallSelectionChanged() {
            if (SelectionChanged != null)
                SelectionChanged(this, EventArgs.Empty);
        }

        /// <summary>
        /// Only the first handler is attached. Later calls are ignored until
        /// UnregisterSelectionChanged clears the flag, so repeated registration never stacks
        /// duplicates.
        /// </summary>
        public void RegisterSelectionChangedIfNeed(EventHandler handler) {
            if (!eventRegistred) {
                SelectionChanged += handler;
                eventRegistred = true;
            }
        }

        public void UnregisterSelectionChanged(EventHandler handler) {
            // The flag is cleared even if the handler passed was never registered, in which case
            // the originally registered handler stays attached.
            eventRegistred = false;
            SelectionChanged -= handler;
        }
    }
}
