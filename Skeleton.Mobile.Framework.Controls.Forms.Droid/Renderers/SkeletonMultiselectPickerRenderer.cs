/*
 * Connects the Forms multi-select picker element to a native multi-select picker view. When an
 * element is attached, its items source, title, default text and selected indexes are copied onto
 * the native control, and two handlers are hooked up. Selections made in the native control are
 * written back to the element's SelectedIndexes, and any change to the element's Items collection
 * rebuilds the native item list. Later changes to title, default text or selection are pushed one
 * way, from element to control.
 */
using System.Collections.Specialized;
using System.ComponentModel;
using Android.Content;
using System.Linq;
using Xamarin.Forms.Platform.Android;
using Skeleton.Mobile.Framework.Controls.Forms.Inputs;
using Xamarin.Forms;

[assembly: ExportRenderer(typeof(SkeletonMultiselectPicker), typeof(Skeleton.Mobile.Framework.Controls.Forms.Droid.Renderers.SkeletonMultiselectPickerRenderer))]
namespace Skeleton.Mobile.Framework.Controls.Forms.Droid.Renderers
{
    public class SkeletonMultiselectPickerRenderer : Xamarin.Forms.Platform.Android.AppCompat.ViewRenderer<SkeletonMultiselectPicker, Skeleton.Mobile.Framework.Controls.Droid.Selections.MultiselectPicker>
    {
        public SkeletonMultiselectPickerRenderer(Context context) : base(context)
        {
        }

        protected override Skeleton.Mobile.Framework.Controls.Droid.Selections.MultiselectPicker CreateNativeControl()
        {
            return new Skeleton.Mobile.Framework.Controls.Droid.Selections.MultiselectPicker(Context);
        }

        protected override void OnElementChanged(ElementChangedEventArgs<SkeletonMultiselectPicker> e)
        {
            base.OnElementChanged(e);

            // Unhooks both handlers from the detached element so it no longer drives this
            // renderer.
            if (e.OldElement != null)
            {
                Control.SelectionChanged -= Control_SelectionChanged;
                (e.OldElement.Items as INotifyCollectionChanged).CollectionChanged -= Element_CollectionChanged;
            }

            if (e.NewElement != null)
            {
                if (Control == null)
                {
                    Skeleton.Mobile.Framework.Controls.Droid.Selections.MultiselectPicker picker = CreateNativeControl();
                    SetNativeControl(picker);
                }

                // The item list is a fresh copy of ItemsSource (empty without one), while change
                // notifications come from Items, so every collection change rebuilds the whole copy.
                Control.Items = Element.ItemsSource?.Cast<object>().ToList();
                Control.Prompt = Element.Title;
                Control.DefaultText = Element.DefaultText;
                Control.SetSelection(Element.SelectedIndexes);

                Control.SelectionChanged += Control_SelectionChanged;
                (e.NewElement.Items as INotifyCollectionChanged).CollectionChanged += Element_CollectionChanged;
            }
        }

        protected override void OnElementPropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            base.OnElementPropertyChanged(sender, e);
            switch (e.PropertyName)
            {
                case nameof(SkeletonMultiselectPicker.Title):
                    Control.Prompt = Element.Title;
                    break;
                case nameof(SkeletonMultiselectPicker.DefaultText):
                    Control.DefaultText = Element.DefaultText;
                    break;
                case nameof(SkeletonMultiselectPicker.SelectedIndexes):
                    Control.SetSelection(Element.SelectedIndexes);
                    break;
                // A change of SelectedItems also resends the index list, so both properties drive
                // the control through SelectedIndexes.
                case nameof(SkeletonMultiselectPicker.SelectedItems):
                    Control.SetSelection(Element.SelectedIndexes);
                    break;
            }
        }

        private void Control_SelectionChanged(object sender, Skeleton.Mobile.Framework.Controls.Droid.Selections.MultiselectChangedEventArgs e)
        {
            // Element can be null once it is detached, and in that case the write-back is skipped.
            if (Element != null)
                Element.SelectedIndexes = e.SelectedItems;
        }

        private void Element_CollectionChanged(object sender, NotifyCollectionChangedEventArgs e)
        {
            // Rebuilds the whole list from ItemsSource instead of applying the single change, and
            // does nothing while there is no control or no items source.
            if (Control != null && Element?.ItemsSource != null)
                Control.Items = Element.ItemsSource.Cast<object>().ToList();
        }
    }
}
