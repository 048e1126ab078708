/*
 * Implements a multi-select picker whose display strings in Items are either added directly or
 * mirrored from a bound ItemsSource, with the selection kept twice, as SelectedIndexes and as
 * SelectedItems. Setting either selection property runs a callback that rebuilds the other one,
 * and ListEquals ends this back-and-forth once both agree. While ItemsSource is set, Items is
 * marked locked and filled only through the wrapper's Internal methods, following the source's
 * collection-change notifications. TextColor reuses the shared TextElement property, and platform
 * configuration is created lazily for each platform type.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Collections.Specialized;
using Xamarin.Forms;
using Xamarin.Forms.Internals;

namespace Skeleton.Mobile.Framework.Controls.Forms.Inputs
{
    public class SkeletonMultiselectPicker : View, ITextElement, IElementConfiguration<SkeletonMultiselectPicker>
    {
        /// <summary>
        /// Created on the first On&lt;T&gt;() call, so a picker that is never asked for platform
        /// settings allocates no registry.
        /// </summary>
        readonly Lazy<PlatformConfigurationRegistry<SkeletonMultiselectPicker>> _platformConfigurationRegistry;

        public static readonly BindableProperty TextColorProperty = TextElement.TextColorProperty;

        public static readonly BindableProperty TitleProperty =
            BindableProperty.Create(
                nameof(Title),
                typeof(string),
                typeof(SkeletonMultiselectPicker),
                default(string));

        public static readonly BindableProperty DefaultTextProperty =
            BindableProperty.Create(
                nameof(DefaultText),
                typeof(string),
                typeof(SkeletonMultiselectPicker),
                default(string));

        public static readonly BindableProperty ItemsSourceProperty =
            BindableProperty.Create(
                nameof(ItemsSource),
                typeof(IList),
                typeof(SkeletonMultiselectPicker),
                default(IList),
                propertyChanged: OnItemsSourceChanged);

        /// <summary>
        /// A default value object is one instance shared by every picker, which is why the
        /// constructor gives each picker its own list.
        /// </summary>
        public static readonly BindableProperty SelectedIndexesProperty =
            BindableProperty.Create(
                nameof(SelectedIndexes),
                typeof(IList<int>),
                typeof(SkeletonMultiselectPicker),
                new List<int>(),
                BindingMode.TwoWay,
                null,
                OnSelectedIndexesChanged);

        public static readonly BindableProperty SelectedItemsProperty =
            BindableProperty.Create(
                nameof(SelectedItems),
                typeof(IList),
                typeof(SkeletonMultiselectPicker),
                default(IList),
                BindingMode.TwoWay,
                null,
                OnSelectedItemsChanged);

        Xamarin.Forms.BindingBase _itemDisplayBinding;
        static readonly BindableProperty s_displayProperty =
            BindableProperty.Create(
                "Display",
                typeof(string),
                typeof(SkeletonMultiselectPicker));

        /// <summary>
        /// Same-binding assignments are ignored; otherwise the setter raises changing, stores the
        /// binding, rebuilds Items through OnItemDisplayBindingChanged, and raises changed.
        /// </summary>
        public Xamarin.Forms.BindingBase ItemDisplayBinding
        {
            get { return _itemDisplayBinding; }
            set
            {
                if (_itemDisplayBinding == value)
                    return;

                OnPropertyChanging(nameof(ItemDisplayBinding));

                var oldValue = value;
                _itemDisplayBinding = value;
                OnItemDisplayBindingChanged(oldValue, _itemDisplayBinding);
                OnPropertyChanged(nameof(ItemDisplayBinding));
            }
        }

        /// <summary>
        /// Display strings for the picker; while ItemsSource is non-null the wrapper is marked
        /// locked, and this class then changes it only through its Internal methods.
        /// </summary>
        public IList<string> Items { get; } = new LockableObservableListWrapper();

        public IList ItemsSource
        {
            get { return (IList)GetValue(ItemsSourceProperty); }
            set { SetValue(ItemsSourceProperty, value); }
        }

        public IList<int> SelectedIndexes
        {
            get { return (IList<int>)GetValue(SelectedIndexesProperty); }
            set { SetValue(SelectedIndexesProperty, value); }
        }

        public IList SelectedItems
        {
            get { return (IList)GetValue(SelectedItemsProperty); }
            set { SetValue(SelectedItemsProperty, value); }
        }

        public Color TextColor
        {
            get { return (Color)GetValue(TextElement.TextColorProperty); }
            set { SetValue(TextElement.TextColorProperty, value); }
        }

        public string Title
        {
            get { return (string)GetValue(TitleProperty); }
            set { SetValue(TitleProperty, value); }
        }

        public string DefaultText
        {
            get { return (string)GetValue(DefaultTextProperty); }
            set { SetValue(DefaultTextProperty, value); }
        }

        public event EventHandler SelectedIndexesChanged;

        /// <summary>
        /// Each picker gets its own empty selection lists in place of the shared defaults;
        /// subscribing to Items afterwards means every later change of Items clears the index
        /// selection.
        /// </summary>
        public SkeletonMultiselectPicker()
        {
            SelectedIndexes = new List<int>();
            SelectedItems = new List<object>();
            ((INotifyCollectionChanged)Items).CollectionChanged += OnItemsCollectionChanged;
            _platformConfigurationRegistry = new Lazy<PlatformConfigurationRegistry<SkeletonMultiselectPicker>>(() => new PlatformConfigurationRegistry<SkeletonMultiselectPicker>(this));
        }

        /// <summary>
        /// Without ItemDisplayBinding the item's ToString() is used, so a null item throws; with a
        /// binding its value on the item is returned.
        /// </summary>
        string GetDisplayMember(object item)
        {
            if (ItemDisplayBinding == null)
                return item.ToString();

            var binding = (Binding)ItemDisplayBinding;
            SetBinding(s_displayProperty, new Binding(binding.Path, BindingMode.OneWay, binding.Converter, binding.ConverterParameter, binding.StringFormat, item));
            var display = (string)GetValue(s_displayProperty);
            RemoveBinding(s_displayProperty);
            return display;
        }

        void OnItemDisplayBindingChanged(BindingBase oldValue, BindingBase newValue)
        {
            ResetItems();
        }

        /// <summary>
        /// Any change to Items drops every selected index and recomputes SelectedItems, which
        /// becomes empty. Clear works on the list in place without SetValue, so
        /// SelectedIndexesChanged is not raised here.
        /// </summary>
        void OnItemsCollectionChanged(object sender, NotifyCollectionChangedEventArgs e)
        {
            SelectedIndexes?.Clear();
            UpdateSelectedItems();
        }

        static void OnItemsSourceChanged(BindableObject bindable, object oldValue, object newValue)
        {
            ((SkeletonMultiselectPicker)bindable).OnItemsSourceChanged((IList)oldValue, (IList)newValue);
        }

        /// <summary>
        /// Moves the CollectionChanged subscription from the old source to the new one, so only the
        /// current source drives Items. A non-null source locks Items and rebuilds it; null empties
        /// Items and unlocks it for direct edits.
        /// </summary>
        void OnItemsSourceChanged(IList oldValue, IList newValue)
        {
            var oldObservable = oldValue as INotifyCollectionChanged;
            if (oldObservable != null)
                oldObservable.CollectionChanged -= CollectionChanged;

            var newObservable = newValue as INotifyCollectionChanged;
            if (newObservable != null)
                newObservable.CollectionChanged += CollectionChanged;

            if (newValue != null)
            {
                ((LockableObservableListWrapper)Items).IsLocked = true;
                ResetItems();
            }
            else
            {
                ((LockableObservableListWrapper)Items).InternalClear();
                ((LockableObservableListWrapper)Items).IsLocked = false;
            }
        }

        /// <summary>
        /// Add and Remove are mirrored item by item; Replace, Move and Reset fall back to
        /// rebuilding Items from the whole source.
        /// </summary>
        void CollectionChanged(object sender, NotifyCollectionChangedEventArgs e)
        {
            switch (e.Action)
            {
                case NotifyCollectionChangedAction.Add:
                    AddItems(e);
                    break;
                case NotifyCollectionChangedAction.Remove:
                    RemoveItems(e);
                    break;
                default:
                    ResetItems();
                    break;
            }
        }

        /// <summary>
        /// A negative NewStartingIndex means the position is unknown, so items are appended;
        /// otherwise they go in one after another, e.g. two items at index 1 land at 1 and 2.
        /// </summary>
        void AddItems(NotifyCollectionChangedEventArgs e)
        {
            int insertLocation = e.NewStartingIndex < 0 ? Items.Count : e.NewStartingIndex;
            foreach (object item in e.NewItems)
                ((LockableObservableListWrapper)Items).InternalInsert(insertLocation++, GetDisplayMember(item));
        }

        void RemoveItems(NotifyCollectionChangedEventArgs e)
        {
            int removeLocation = e.OldStartingIndex < Items.Count ? e.OldStartingIndex : Items.Count;
            foreach (object unused in e.OldItems)
                ((LockableObservableListWrapper)Items).InternalRemoveAt(removeLocation);
        }

        /// <summary>
        /// Does nothing without ItemsSource, so items added directly are kept. Otherwise replaces
        /// Items with one display string per source item, in source order, then recomputes
        /// SelectedItems from the current indexes.
        /// </summary>
        void ResetItems()
        {
            if (ItemsSource == null)
                return;

            ((LockableObservableListWrapper)Items).InternalClear();

            foreach (object item in ItemsSource)
                ((LockableObservableListWrapper)Items).InternalAdd(GetDisplayMember(item));

            UpdateSelectedItems();
        }

        /// <summary>
        /// Stops when the new list holds the same indexes in the same order, which ends the loop
        /// with OnSelectedItemsChanged. Otherwise SelectedItems is rebuilt first and
        /// SelectedIndexesChanged is raised afterwards, so handlers see both properties already
        /// matching.
        /// </summary>
        static void OnSelectedIndexesChanged(BindableObject bindable, object oldValue, object newValue)
        {
            if (ListEquals((IList)oldValue, (IList)newValue))
                return;

            var picker = (SkeletonMultiselectPicker)bindable;
            picker.UpdateSelectedItems((IList<int>)newValue);
            picker.SelectedIndexesChanged?.Invoke(bindable, EventArgs.Empty);
        }

        /// <summary>
        /// Rebuilds SelectedIndexes from the new items; that change sets SelectedItems again with
        /// the same items, and the ListEquals check here then stops the cycle.
        /// </summary>
        static void OnSelectedItemsChanged(BindableObject bindable, object oldValue, object newValue)
        {
            if (ListEquals((IList)oldValue, (IList)newValue))
                return;

            ((SkeletonMultiselectPicker)bindable).UpdateSelectedIndexes((IList)newValue);
        }

        /// <summary>
        /// Compares element by element with Equals, so order matters: [1,2] and [2,1] are unequal.
        /// A null on only one side also counts as unequal.
        /// </summary>
        static bool ListEquals(IList oldList, IList newList)
        {
            if ((oldList == null && newList != null) || (oldList != null && newList == null))
            {
                return false;
            }

            bool equal = oldList.Count == newList.Count;

            if (equal)
            {
                for (int i = 0; i < oldList.Count; i++)
                {
                    if (!oldList[i].Equals(newList[i]))
                    {
                        equal = false;
                        break;
                    }
                }
            }

            return equal;
        }

        /// <summary>
        /// Maps each selected item to its position with IndexOf in ItemsSource, or in Items when
        /// there is no source; an item that is not found gives -1, which UpdateSelectedItems later
        /// skips. A null selection gives an empty index list.
        /// </summary>
        void UpdateSelectedIndexes(IList selectedItems)
        {
            var selectedIndexes = new List<int>();

            if (selectedItems != null)
            {
                if (ItemsSource != null)
                {
                    foreach (object item in selectedItems)
                        selectedIndexes.Add(ItemsSource.IndexOf(item));
                }
                else
                {
                    foreach (object item in selectedItems)
                        selectedIndexes.Add(((IEnumerable<object>)Items).IndexOf(item));
                }
            }

            SelectedIndexes = selectedIndexes;
        }

        IList<int> GetSelectedIndexes(IList source, IList selectedItems)
        {
            var selectedIndexes = new List<int>();
            foreach (object item in selectedItems)
                selectedIndexes.Add(source.IndexOf(item));

            return selectedIndexes;
        }

        /// <summary>
        /// Builds a new list so that SetValue sees a different instance and the change callback
        /// runs. The list's type copies SelectedItems, or else ItemsSource, so that type needs a
        /// public parameterless constructor for Activator.CreateInstance. Negative indexes are
        /// skipped: indexes [2,-1,0] over source [a,b,c] give [c,a].
        /// </summary>
        void UpdateSelectedItems(IList<int> selectedIndexes = null)
        {
            selectedIndexes = selectedIndexes ?? SelectedIndexes;

            IList newSelectedItems;
            if (SelectedItems != null)
                newSelectedItems = (IList)Activator.CreateInstance(SelectedItems.GetType());
            else if (ItemsSource != null)
                newSelectedItems = (IList)Activator.CreateInstance(ItemsSource.GetType());
            else
                newSelectedItems = new List<object>();

            if (selectedIndexes != null)
            {
                if (ItemsSource != null)
                {
                    foreach (int index in selectedIndexes)
                        if (index >= 0)
                            newSelectedItems.Add(ItemsSource[index]);
                }
                else
                {
                    foreach (int index in selectedIndexes)
                        if (index >= 0)
                            newSelectedItems.Add(Items[index]);
                }
            }

            SelectedItems = newSelectedItems;
        }

        /// <summary>
        /// Repeated calls for the same platform type return the same configuration object held by
        /// the registry.
        /// </summary>
        public IPlatformElementConfiguration<T, SkeletonMultiselectPicker> On<T>() where T : IConfigPlatform {
            return _platformConfigurationRegistry.Value.On<T>();
        }

        /// <summary>
        /// Required by ITextElement; TextElement calls it when the colour changes, and the picker
        /// does nothing in response.
        /// </summary>
        void ITextElement.OnTextColorPropertyChanged(Color oldValue, Color newValue)
        {
        }
    }
        /// <summary>
        /// Declares TextColor with ITextElement as its declaring type so that one property can be
        /// shared; its change callback casts the bindable to ITextElement and passes on the old and
        /// new colours.
        /// </summary>
        internal static class TextElement
        {
            public static readonly BindableProperty TextColorProperty =
                BindableProperty.Create(
                    "TextColor",
                    typeof(Color),
                    typeof(ITextElement),
                    Color.Default,
                    propertyChanged: OnTextColorPropertyChanged);

            static void OnTextColorPropertyChanged(BindableObject bindable, object oldValue, object newValue)
            {
                ((ITextElement)bindable).OnTextColorPropertyChanged((Color)oldValue, (Color)newValue);
            }
        }

    /// <summary>
    /// Caches one platform configuration for each platform type T for a single element: the first
    /// On&lt;T&gt;() creates it with Configuration&lt;T, TElement&gt;.Create, and later calls
    /// return the cached instance.
    /// </summary>
    internal class PlatformConfigurationRegistry<TElement> : IElementConfiguration<TElement> where TElement : Element
    {
        readonly TElement _element;
        readonly Dictionary<Type, object> _platformSpecifics = new Dictionary<Type, object>();
        internal PlatformConfigurationRegistry(TElement element)
        {
            _element = element;
        }

        public IPlatformElementConfiguration<T, TElement> On<T>() where T : IConfigPlatform
        {
            if (_platformSpecifics.ContainsKey(typeof(T)))
            {
                return (IPlatformElementConfiguration<T, TElement>)_platformSpecifics[typeof(T)];
            }

            var result = Configuration<T, TElement>.Create(_element);
            _platformSpecifics.Add(typeof(T), result);
            return result;
        }
    }

    /// <summary>
    /// Derives from the built-in Xamarin.Forms picker, which is named in full because this
    /// namespace declares its own Picker; it adds no members.
    /// </summary>
    public class SkeletonPicker : Xamarin.Forms.Picker{
        public SkeletonPicker()
        {
        }
    }


}
