/*
 * Renders the Forms single-choice picker as an AppCompat spinner whose rows are drawn by a
 * colour-aware array adapter. Attaching an element builds a new adapter with the element's text
 * colour, fills it from ItemsSource, and applies the title and selected index. After that, the
 * spinner's item selection writes SelectedIndex back, and changes to the element's Items
 * collection are replayed into the adapter entry by entry. Changes to title, selection and text
 * colour flow one way, from element to control.
 */
using System;
using System.Collections.Specialized;
using System.ComponentModel;
using Android.Content;
using Android.Support.V7.Widget;
using Android.Widget;
using Xamarin.Forms.Platform.Android;
using Xamarin.Forms;
using Skeleton.Mobile.Framework.Controls.Forms.Droid.Adapters;
using Skeleton.Mobile.Framework.Controls.Forms.Inputs;

[assembly: ExportRenderer(typeof(SkeletonPicker), typeof(Skeleton.Mobile.Framework.Controls.Forms.Droid.Renderers.SkeletonPickerRenderer))]
namespace Skeleton.Mobile.Framework.Controls.Forms.Droid.Renderers
{
    public class SkeletonPickerRenderer : Xamarin.Forms.Platform.Android.AppCompat.ViewRenderer<SkeletonPicker, AppCompatSpinner>
    {
        public SkeletonPickerRenderer(Context context) : base(context)
        {
        }

        /// <summary>
        /// Created again on every element attach and shared by the handlers below, which edit it in
        /// place.
        /// </summary>
        private ColorArrayAdapter<string> adapter;

        protected override void OnElementChanged(ElementChangedEventArgs<SkeletonPicker> e)
        {
            base.OnElementChanged(e);

            if (e.OldElement != null)
            {
                Control.ItemSelected -= Control_ItemSelected;
                (e.OldElement.Items as INotifyCollectionChanged).CollectionChanged -= Element_CollectionChanged;
            }

            if (e.NewElement != null)
            {
                if (Control == null)
                {
                    AppCompatSpinner spinner = CreateNativeControl();
                    SetNativeControl(spinner);
                }


                // The closed spinner uses one layout and the open list another. The adapter
                // recolours only in GetView, so dropdown rows keep their layout's colour.
                adapter = new ColorArrayAdapter<string>(Context, Resource.Layout.CustomSpinnerItem);
                adapter.SetDropDownViewResource(Resource.Layout.CustomDropdownSpinnerItem);
                adapter.TextColor = Element.TextColor.ToAndroid();

                Control.Adapter = adapter;

                if (Element.ItemsSource != null)
                {
                    // Skipped when ItemsSource is null, which leaves the new adapter empty.
                    adapter.Clear();
                    adapter.AddAll(Element.ItemsSource);
                }

                Control.Prompt = Element.Title;
                Control.SetSelection(Element.SelectedIndex);

                Control.ItemSelected += Control_ItemSelected;
                (e.NewElement.Items as INotifyCollectionChanged).CollectionChanged += Element_CollectionChanged;
            }
        }

        protected override void Dispose(bool disposing)
        {
            if (Control != null)
                Control.ItemSelected -= Control_ItemSelected;
            if (Element != null)
                (Element.Items as INotifyCollectionChanged).CollectionChanged -= Element_CollectionChanged;
            base.Dispose(disposing);
        }

        protected override void OnElementPropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            base.OnElementPropertyChanged(sender, e);

            switch (e.PropertyName)
            {
                case nameof(SkeletonPicker.Title):
                    Control.Prompt = Element.Title;
                    break;
                case nameof(SkeletonPicker.SelectedIndex):
                    Control.SetSelection(Element.SelectedIndex);
                    break;
                case nameof(SkeletonPicker.SelectedItem):
                    Control.SetSelection(Element.SelectedIndex);
                    break;
                case nameof(SkeletonPicker.TextColor):
                    // The new colour is stored on the adapter and is used as GetView next builds
                    // rows.
                    adapter.TextColor = Element.TextColor.ToAndroid();
                    break;
            }
        }

        protected override AppCompatSpinner CreateNativeControl()
        {
            // Tag holds the renderer so that code holding the native view can reach it. The
            // spinner is clickable but not focusable.
            return new AppCompatSpinner(Context)
            {
                Focusable = false,
                Clickable = true,
                Tag = this
            };
        }

        private void Control_ItemSelected(object sender, AdapterView.ItemSelectedEventArgs e)
        {
            if (Element != null)
                Element.SelectedIndex = e.Position;
        }

        private void Element_CollectionChanged(object sender, NotifyCollectionChangedEventArgs e)
        {
            if (Control != null && Element != null)
            {
                // A reset only empties the adapter; the current items are not added back here.
                if (e.Action == NotifyCollectionChangedAction.Reset)
                {
                    adapter.Clear();
                    return;
                }

                if (e.OldItems != null)
                {
                    for (int i = e.OldItems.Count - 1; i >= 0; i--)
                    {
                        // Each removed entry is looked up by its old position and then removed
                        // from the adapter by value, the last first, so no removal shifts the
                        // positions still to come.
                        var oldItem = (Java.Lang.Object)adapter.GetItem(e.OldStartingIndex + i);
                        adapter.Remove(oldItem);
                    }
                }

                if (e.NewItems != null)
                {
                    for (int i = 0; i < e.NewItems.Count; i++)
                    {
                        var item = e.NewItems[i];
                        // Items are stored as their ToString text at consecutive positions, so two
                        // items added at index 3 land at 3 and 4.
                        adapter.Insert(item.ToString(), e.NewStartingIndex + i);
                    }
                }
            }
        }
    }
}
