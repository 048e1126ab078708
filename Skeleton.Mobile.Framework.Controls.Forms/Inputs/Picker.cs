/*
 * Holds a picker's state as a plain view: display strings in Items, one selected index, and a list
 * of selected indexes for multi-selection, while drawing and interaction are left to code that
 * subscribes to its events. SelectedIndex is coerced into the range of Items and raises
 * SelectedIndexChanged. Assigning SelectedItemsIndexes or calling SetSelectionItems stores the
 * list, raises OnSetSelection and then SelectionChanged, and announces the property change.
 * OnSelectionListClosed lets that outside code report that the selection list was dismissed.
 */
using System;
using System.Collections.Generic;
using Xamarin.Forms;

using System.Collections.ObjectModel;
using System.Linq.Expressions;

namespace Skeleton.Mobile.Framework.Controls.Forms.Inputs
{
    public class Picker : View
    {
        public Picker()
        {
            Items = new ObservableCollection<string>();
            this.ForegroundColor = null;
        }

        /// <summary>
        /// Backing store for SelectedItemsIndexes; it is null until a selection is first set, and
        /// it keeps the caller's list instance itself.
        /// </summary>
        List<int> selectedItemsIndexes;


        public event EventHandler SelectedIndexChanged;

        public event SelectionChangedEventHandler SelectionChanged;
        public event SetSelectionEventHandler OnSetSelection;


        public event EventHandler SelectionListClosed;

        public void InvalidateMeasureManually()
        {
            this.InvalidateMeasure();

        }

        public static readonly BindableProperty TitleProperty =
            BindableProperty.Create("Title", typeof(string), typeof(Picker), default(string), BindingMode.OneWay, null);

        public string Title
        {
            get
            {
                return (string)base.GetValue(Picker.TitleProperty);
            }
            set
            {
                base.SetValue(Picker.TitleProperty, value);
                this.OnPropertyChanged("Title");
            }
        }

        public ObservableCollection<string> Items { get; private set; }

        /// <summary>
        /// Two-way by default, with -1 meaning no selection; every assigned value passes through
        /// CoerceSelectedIndex before OnSelectedIndexChanged runs.
        /// </summary>
        public static readonly BindableProperty SelectedIndexProperty =
            BindableProperty.Create<Picker, int>(p => p.SelectedIndex, -1, BindingMode.TwoWay, null, OnSelectedIndexChanged, null, CoerceSelectedIndex);

        /// <summary>
        /// Clamps the index to the range -1 to Items.Count - 1. With three items, 5 becomes 2 and
        /// -4 becomes -1; with no items every value becomes -1, because Count - 1 is then -1. A
        /// null Items also gives -1.
        /// </summary>
        static int CoerceSelectedIndex(BindableObject bindable, int value)
        {
            var picker = (Picker)bindable;
            if (picker.Items != null)
            {
                if (value < -1)
                {
                    return -1;
                }
                if (value > picker.Items.Count - 1)
                {
                    return picker.Items.Count - 1;
                }
                return value;
            }
            else 
            {
                return -1;
            }
        }

        private void OnSelectionChanged(System.Object sender, SelectionChangedEventArgs e)
        {
            if (SelectionChanged != null)
            {
                SelectionChanged(sender, e);
            }
        }

        /// <summary>
        /// Raises SelectedIndexChanged with the picker as sender; Xamarin.Forms calls this only
        /// when the coerced value differs from the stored one.
        /// </summary>
        static void OnSelectedIndexChanged(BindableObject bindable, int oldValue, int newValue)
        {
            EventHandler handler = ((Picker)bindable).SelectedIndexChanged;
            if (handler != null)
            {
                handler(bindable, EventArgs.Empty);
            }
        }

        public int SelectedIndex
        {
            get { return (int)base.GetValue(Picker.SelectedIndexProperty); }
            set
            {
                base.SetValue(Picker.SelectedIndexProperty, value);
                this.OnPropertyChanged("SelectedIndex");
            }
        }

        public static readonly BindableProperty DefaultTextProperty =
         BindableProperty.Create("DefaultText", typeof(string), typeof(Picker), string.Empty, BindingMode.OneWay, null);

        public string DefaultText
        {
            get
            {
                return (string)base.GetValue(Picker.DefaultTextProperty);
            }
            set
            {
                base.SetValue(Picker.DefaultTextProperty, value);
                this.OnPropertyChanged("DefaultText");
            }

        }

        public string EmptyText { get; set; }

        public SelectionMode SelectionMode { get; set; }


        /// <summary>
        /// The field is set first so handlers reading SelectedItemsIndexes already see the new
        /// list; OnSetSelection then receives the raw indexes, SelectionChanged receives them
        /// wrapped in SelectionChangedEventArgs, and the property change is announced last. A null
        /// list is passed through unchecked.
        /// </summary>
        public void SetSelectionItems(List<int> itemsIndex)
        {
            SelectionChangedEventArgs args = new SelectionChangedEventArgs();
            args.Items = itemsIndex;
            this.selectedItemsIndexes = itemsIndex;

            if (OnSetSelection != null)
            {
                OnSetSelection.Invoke(this, itemsIndex);
            }
            OnSelectionChanged(this, args);

            this.OnPropertyChanged("SelectedItemsIndexes");

        }

        public void OnSelectionListClosed(EventArgs e)
        {
            if (SelectionListClosed != null)
            {
                SelectionListClosed(this, e);
            }
        }


            /// <summary>
            /// Holds an optional function from an IList of selected items to a string; this class
            /// stores it but never calls it.
            /// </summary>
            public static readonly BindableProperty SummaryForSelectedItemsDelegateProperty =
            BindableProperty.Create("SummaryForSelectedItemsDelegate", typeof(Func<System.Collections.IList, string>), typeof(Picker), null, BindingMode.OneWay, null);

        public Func<System.Collections.IList, string> SummaryForSelectedItemsDelegate
        {
            get
            {
                return (Func<System.Collections.IList, string>)base.GetValue(Picker.SummaryForSelectedItemsDelegateProperty);
            }
            set
            {
                base.SetValue(Picker.SummaryForSelectedItemsDelegateProperty, value);
                this.OnPropertyChanged("SummaryForSelectedItemsDelegate");
            }

        }

        public Color? ForegroundColor { get; set; }
        public Color? BorderColor { get; set; }

        /// <summary>
        /// Reading returns the stored list, or null if none was set; writing goes through
        /// SetSelectionItems so the same events fire as for a direct call.
        /// </summary>
        public List<int> SelectedItemsIndexes
        {
            get
            {
                return this.selectedItemsIndexes;
            }
            set
            {
                this.SetSelectionItems(value);
            }

        }
    }

    public class SelectionChangedEventArgs
    {

        public List<int> Items { get; set; }
    }

}
