/*
 * Checks the Android renderers of the Forms pickers and the rounded box, the entry margin and the
 * dialog picker on the test platform. Each test builds a control and attaches an element with
 * SetElement. It then changes the element, its items or the native view and reads the other side
 * back. Dialogs are driven through AlertDialog.LastShown, and the constructor readies the shared
 * test device and Forms before any renderer is made.
 */
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Threading.Tasks;
using Android.App;
using Android.OS;
using Android.Widget;
using Skeleton.Mobile.Framework.Controls.Forms.Droid.DependencyServices;
using Skeleton.Mobile.Framework.Controls.Forms.Droid.Inputs;
using Skeleton.Mobile.Framework.Controls.Forms.Droid.Renderers;
using Skeleton.Mobile.Framework.Controls.Forms.Inputs;
using TeldaNex.Tests.Support;
using Xamarin.Forms;
using Xamarin.Forms.Platform.Android;
using Xunit;
using DialogPicker = Skeleton.Mobile.Framework.Controls.Forms.Droid.Inputs.Picker;

namespace TeldaNex.Tests.Droid
{
    /// <summary>
    /// F13: the Android renderers of the Forms controls, the text measures and the dialog picker.
    /// </summary>
    public class RendererTests
    {
        public RendererTests()
        {
            _ = TestDevice.Shared;
            // Forms is initialised with the application context before any renderer exists; every
            // renderer in these tests is built on that same context.
            Xamarin.Forms.Forms.Init(Context, null);
        }

        private static Android.Content.Context Context => Android.App.Application.Context;

        /// <summary>
        /// Joins every adapter item with a comma. A multiselect picker's adapter holds one summary
        /// item, so its own ", " separators come through unchanged, as in "a, c".
        /// </summary>
        private static string Shown(ISpinnerAdapter adapter) => string.Join(",", Enumerable.Range(0, adapter.Count).Select(i => adapter.GetItem(i).ToString()));

        [Fact]
        public void PickerRendererFollowsElementAndUser()
        {
            var languages = new ObservableCollection<string> { "cs", "en", "de" };
            var picker = new SkeletonPicker { ItemsSource = languages, Title = "Jazyk", SelectedIndex = 1, TextColor = Color.Red };
            var renderer = new SkeletonPickerRenderer(Context);
            renderer.SetElement(picker);
            var spinner = renderer.Control;
            Assert.Equal("cs,en,de", Shown(spinner.Adapter));
            Assert.Equal("Jazyk", spinner.Prompt);
            Assert.Equal(1, spinner.SelectedItemPosition);
            // The colour is read from a freshly made item view: position 0, with no view to reuse
            // and no parent.
            Assert.Equal(Color.Red.ToAndroid().ToArgb(), ((TextView)spinner.Adapter.GetView(0, null, null)).CurrentTextColor);

            spinner.SetSelection(2);
            Assert.Equal(2, picker.SelectedIndex);
            picker.SelectedIndex = 0;
            Assert.Equal(0, spinner.SelectedItemPosition);
            // Inserting then removing turns cs,en,de into cs,sk,en, and the adapter follows each
            // collection change without the element being set again.
            languages.Insert(1, "sk");
            languages.Remove("de");
            Assert.Equal("cs,sk,en", Shown(spinner.Adapter));
            picker.TextColor = Color.Blue;
            Assert.Equal(Color.Blue.ToAndroid().ToArgb(), ((TextView)spinner.Adapter.GetView(0, null, null)).CurrentTextColor);

            // A renderer that never got an element can be disposed.
            new SkeletonPickerRenderer(Context).Dispose();
        }

        [Fact]
        public void MultiselectRendererFollowsElementAndUser()
        {
            var items = new ObservableCollection<string> { "a", "b", "c" };
            var picker = new SkeletonMultiselectPicker { ItemsSource = items, Title = "Vyber", DefaultText = "nic" };
            picker.SelectedIndexes = new List<int> { 2 };
            var renderer = new SkeletonMultiselectPickerRenderer(Context);
            renderer.SetElement(picker);
            Assert.Equal("c", Shown(renderer.Control.Adapter));

            renderer.Control.PerformClick();
            Assert.Equal("Vyber", AlertDialog.LastShown.Title);
            // The dialog starts from the element's selection: index 2 is the only one checked.
            Assert.Equal(new[] { false, false, true }, AlertDialog.LastShown.CheckedItems);
            AlertDialog.LastShown.ChooseItem(0);
            // The chosen item joins the selection when the close button is pressed, giving indexes
            // 0 and 2 in ascending order and the summary "a, c".
            AlertDialog.LastShown.PressButton("Zavřít");
            Assert.Equal(new[] { 0, 2 }, picker.SelectedIndexes);
            Assert.Equal(new object[] { "a", "c" }, picker.SelectedItems.Cast<object>());
            Assert.Equal("a, c", Shown(renderer.Control.Adapter));

            picker.SelectedIndexes = new List<int> { 1 };
            Assert.Equal("b", Shown(renderer.Control.Adapter));
            items.Add("d");
            // Adding an item makes the summary fall back to DefaultText, while the control now
            // lists all four items.
            Assert.Equal("nic", Shown(renderer.Control.Adapter));
            Assert.Equal(4, renderer.Control.Items.Count);

            // An element attached before its items source gets the items once it is set.
            var late = new SkeletonMultiselectPicker();
            var lateRenderer = new SkeletonMultiselectPickerRenderer(Context);
            lateRenderer.SetElement(late);
            late.ItemsSource = items;
            Assert.Equal(4, lateRenderer.Control.Items.Count);
        }

        [Fact]
        public void RoundedBoxIsPaintedWithItsRadius()
        {
            var box = new RoundedBox { BackgroundColor = Color.Red, CornerRadius = 4 };
            var renderer = new RoundedBoxRenderer(Context);
            renderer.SetElement(box);
            renderer.Layout(0, 0, 90, 30);
            box.CornerRadius = 6;
            // Only one drawing is kept, the one made after the radius changed from 4 to 6. It uses
            // the 90 by 30 layout bounds, radius 6 and opaque red.
            Assert.Equal("roundrect 0,0,90,30 r=6,6 #FFFF0000", renderer.LastDrawing.Operations.Single());
        }

        [Fact]
        public void EntryMarginDependsOnTheAndroidVersion()
        {
            var measures = new TextMeasures();
            // At level P, the level the tests run at, the margin is 10; at KitkatWatch it is 0,
            // and the level is set back to P afterwards.
            Assert.Equal(10, measures.GetEntryMargin());
            Build.VERSION.SdkInt = BuildVersionCodes.KitkatWatch;
            Assert.Equal(0, measures.GetEntryMargin());
            Build.VERSION.SdkInt = BuildVersionCodes.P;
        }

        /// <summary>
        /// Opens the picker's dialog, chooses one dialog row and returns the first SelectionChanged
        /// as comma-joined indexes. TrySetResult ignores any later event, and removing the handler
        /// keeps it from firing on the next call.
        /// </summary>
        private static async Task<string> Choose(DialogPicker picker, int item)
        {
            var chosen = new TaskCompletionSource<string>();
            SelectionChangedHandler handler = (s, e) => chosen.TrySetResult(string.Join(",", e.SelectedItems.Cast<int>()));
            picker.SelectionChanged += handler;
            picker.PerformClick();
            AlertDialog.LastShown.ChooseItem(item);
            var result = await chosen.Task;
            picker.SelectionChanged -= handler;
            return result;
        }

        [Fact]
        public async Task DialogPickerChoosesOneOrSeveral()
        {
            var single = new DialogPicker(Context) { Items = new List<string> { "A", "B" }, Title = "Pick", DefaultText = "none" };
            Assert.Equal("none", Shown(single.Adapter));
            // With DefaultText the dialog lists it first. Dialog row 2 is therefore B at item
            // index 1, and row 0, the default text, clears the selection to -1.
            Assert.Equal("1", await Choose(single, 2));
            Assert.Equal(new[] { "none", "A", "B" }, AlertDialog.LastShown.Items);
            Assert.Equal("B", Shown(single.Adapter));
            Assert.Equal("-1", await Choose(single, 0));
            Assert.Equal("none", Shown(single.Adapter));
            single.SetSelection(new List<int> { 0 });
            Assert.Equal(new[] { 0 }, single.GetSelectedIndexes());

            var multi = new DialogPicker(Context) { Items = new List<string> { "A", "B", "C" }, ChoiceMode = DialogPicker.Mode.MultipleChoice };
            var events = new List<string>();
            multi.SelectionChanged += (s, e) => events.Add(string.Join(",", e.SelectedItems.Cast<int>()));
            multi.PerformClick();
            var open = AlertDialog.LastShown;
            open.ChooseItem(0);
            open.ChooseItem(2);
            // In multiple-choice mode each choice raises SelectionChanged at once, carrying the
            // whole selection so far.
            Assert.Equal(new[] { "0", "0,2" }, events);
            Assert.Equal(new[] { "A", "C" }, multi.GetSelectedStrings());
            Assert.Equal("A, C", Shown(multi.Adapter));
            // Selecting B by its text adds it to A and C rather than replacing them, so the last
            // event lists 0,1,2.
            multi.SetSelection(new[] { "B" });
            Assert.Equal("A, B, C", Shown(multi.Adapter));
            Assert.Equal("0,1,2", events.Last());

            // While a dialog is open no other opens; closing it lets the next one open.
            single.PerformClick();
            // The rule holds across pickers: the multi picker's dialog is still open, so the
            // single picker's click shows nothing new.
            Assert.Same(open, AlertDialog.LastShown);
            open.PressButton("Zavřít");
            single.PerformClick();
            Assert.NotSame(open, AlertDialog.LastShown);
            // The second dialog is closed too, so none stays open after the test.
            AlertDialog.LastShown.PressButton("Zavřít");
        }
    }
}
