/*
 * Provides a spinner-like picker that, when tapped, opens an alert dialog listing string items for
 * single or multiple choice instead of the spinner's own dropdown. The chosen state is a list of
 * flags parallel to Items, plus a flag for the default entry. Dialog clicks, SetSelection calls
 * and DefaultText changes update those flags and replace the adapter's single entry with a summary
 * of the selection. Every change except the NoEvent variants raises SelectionChanged with the
 * selected indexes, where -1 stands for the default entry. Items must be assigned first, because
 * these paths read its count.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Threading.Tasks;
using Android.App;
using Android.Content;
using Android.Content.Res;
using Android.Graphics;
using Android.Text;
using Android.Views;
using Android.Widget;
using Skeleton.Mobile.Framework.Controls.Forms.Droid.Adapters;
using Xamarin.Forms;
using Android.Runtime;

namespace Skeleton.Mobile.Framework.Controls.Forms.Droid.Inputs
{
    public delegate void SelectionChangedHandler(object sender, SelectionChangedEventArgs e);

    public class Picker : Android.Widget.Spinner, IDialogInterfaceOnMultiChoiceClickListener, IDialogInterfaceOnClickListener
    {
        public Picker(Context context) : base(context)
        {
            // The adapter only ever holds one string, the summary of the current selection, and
            // that string is what the closed spinner shows.
            Adapter = new ArrayAdapter<String>(context, Resource.Layout.CustomSpinnerItem);
            ChoiceMode = Mode.SingleChoice;
        }

        public Picker(IntPtr javaReference, JniHandleOwnership transfer) : base(javaReference, transfer)
        {
            Adapter = new ArrayAdapter<String>(Context, Resource.Layout.CustomSpinnerItem);
            ChoiceMode = Mode.SingleChoice;
        }

        /// <summary>
        /// Static, so one open dialog blocks every Picker instance until it is dismissed.
        /// </summary>
        private static bool dialogIsOpen = false;


        /// <summary>
        /// Multi-choice callback: it flips the tapped item's flag, and the default entry counts as
        /// selected only while every flag is false.
        /// </summary>
        public void OnClick(IDialogInterface dialog, int which, bool isChecked)
        {
            if (selection != null && which < selection.Count && which >= 0)
            {
                selection[which] = isChecked;
                defaultSelected = selection.All(c => !c);

                if (Adapter is ArrayAdapter<String> arrayAdapter)
                {
                    arrayAdapter.Clear();
                    arrayAdapter.Add(BuildSelectedItemString());
                }
            }

            OnSelectionChanged();
        }

        /// <summary>
        /// Single-choice callback. When DefaultText is set it occupies list position 0, so every
        /// position shifts down by one. With items A and B, tapping 0 gives -1 (the default entry)
        /// and tapping 2 gives B at index 1.
        /// </summary>
        public async void OnClick(IDialogInterface dialog, int which)
        {
            if (!string.IsNullOrEmpty(DefaultText))
                which--;

            if (which == -1)
            {
                // Choosing the default entry clears all flags and marks the default as selected.
                SetSelectionNoEvent(-1);
            }
            if (selection != null && which < selection.Count && which >= 0)
            {
                // Single choice replaces the whole flag list, so only the tapped item stays
                // selected.
                selection = Enumerable.Repeat(false, Items.Count).ToList();
                selection[which] = true;
                defaultSelected = false;

                if (Adapter is ArrayAdapter<String> arrayAdapter)
                {
                    arrayAdapter.Clear();
                    arrayAdapter.Add(BuildSelectedItemString());
                }
            }

            // Yields so that the remaining work, raising SelectionChanged, runs after this click
            // callback has returned.
            await Task.Yield(); //https://stackoverflow.com/questions/31106174/how-to-detect-dismiss-on-alertdialog-setadapter
            OnSelectionChanged();
        }

        public override bool PerformClick()
        {
            if (!dialogIsOpen)
            {
                // Aligns the flag list with Items so that the arrays passed to the dialog have
                // matching lengths.
                CountSelection();
                var builder = new AlertDialog.Builder(Context);
                builder.SetTitle(Title);
                if (mode == Mode.MultipleChoice)
                {
                    builder.SetMultiChoiceItems(Items.ToArray(), selection.ToArray(), this);
                }
                else
                {
                    // The default entry is put first in the shown list, which is why the click
                    // callback subtracts one.
                    List<string> dialogItems = new List<string>();
                    if (!string.IsNullOrEmpty(DefaultText))
                        dialogItems.Add(DefaultText);
                    dialogItems.AddRange(Items);
                    builder.SetItems(dialogItems.ToArray(), this);
                }

                AlertDialog dialog = builder.Create();
                // The close button cancels the dialog, which also dismisses it and so resets the
                // open flag.
                dialog.SetButton(this.Resources.GetString(Resource.String.closeButton),
                    (sender, e) => { dialog.Cancel(); });
                dialog.DismissEvent += (sender, e) => { dialogIsOpen = false; };
                dialog.Show();
                // Set after Show. Any further call while the flag is set only logs an error record
                // and opens nothing.
                dialogIsOpen = true;
            }
            else
                Skeleton.Mobile.Framework.Error.Log.ErrorLog.Instance.StartAddRecord(Skeleton.Mobile.Framework.Error.Log.ErrorTypes.Error,
                    "Picker dialog was blocked");
            return (true);
        }

        public List<string> Items { get; set; }
        private string defaultText;

        public string DefaultText
        {
            get { return defaultText; }
            set
            {
                defaultText = value;
                // Rebuilds the summary at once, so when nothing is selected the new default text
                // becomes what the picker shows.
                if (Adapter is ArrayAdapter<String> arrayAdapter)
                {
                    arrayAdapter.Clear();
                    arrayAdapter.Add(BuildSelectedItemString());
                }
            }
        }

        private string title;
        public string Title
        {
            get { return title; }
            set { title = value; }
        }

        public event SelectionChangedHandler SelectionChanged;

        /// <summary>
        /// Does nothing when there are no subscribers. Otherwise it sends the index list from
        /// GetSelectedIndexes.
        /// </summary>
        private void OnSelectionChanged()
        {
            if (SelectionChanged == null)
                return;

            SelectionChangedEventArgs arg = new SelectionChangedEventArgs();
            arg.SelectedItems = GetSelectedIndexes();

            SelectionChanged(this, arg);
        }























        /// <summary>
        /// Selects items by their text using Equals. In single-choice mode only the last string is
        /// used, so {"A","C"} keeps "C". Flags that are already set stay as they are.
        /// </summary>
        public void SetSelection(string[] sel)
        {
            CountSelection();
            if (mode == Mode.SingleChoice && sel.Length > 0)
            {
                sel = new string[] { sel[sel.Length-1] };
            }
            foreach (var s in sel)
            {
                for (int i = 0; i < Items.Count; i++)
                {
                    if (Items[i].Equals(s))
                        selection[i] = true;
                }
            }
            if (Adapter is ArrayAdapter<String> arrayAdapter)
            {
                arrayAdapter.Clear();
                arrayAdapter.Add(BuildSelectedItemString());
            }
            OnSelectionChanged();
        }











        public void SetSelection(List<int> selectedItemsIndex)
        {
            SetSelectionNoEvent(selectedItemsIndex);
            OnSelectionChanged();
        }

        internal void SetSelectionNoEvent(List<int> selectedItemsIndex)
        {
            CountSelection();
            // In single-choice mode only the last index counts, so [0, 2] becomes [2].
            if (mode == Mode.SingleChoice && selectedItemsIndex.Count > 0)
            {
                selectedItemsIndex = new List<int> {selectedItemsIndex[selectedItemsIndex.Count - 1]};
            }

            for (int i = 0; i < selection.Count; i++)
            {
                selection[i] = false;
            }

            // A valid index sets its flag. -1 clears every flag and marks the default entry. Any
            // other value throws an Exception that names the index.
            foreach (var item in selectedItemsIndex)
            {
                if (item >= 0 && item < selection.Count)
                {
                    selection[item] = true;
                }
                else if (item == -1) //user goaway
                {
                    selection = Enumerable.Repeat(false, Items.Count).ToList();
                    defaultSelected = true;
                }
                else
                    throw new Exception("Index " + item + " is out of bounds.");
            }

            if (Adapter is ArrayAdapter<String> arrayAdapter)
            {
                arrayAdapter.Clear();
                arrayAdapter.Add(BuildSelectedItemString());
            }
        }

        internal void SetSelectionNoEvent(int selectedItemsIndex)
        {
            // Applies the same index rules as the list overload, but for one index.
            CountSelection();

            for (int i = 0; i < selection.Count; i++)
            {
                selection[i] = false;
            }

            if (selectedItemsIndex >= 0 && selectedItemsIndex < selection.Count)
            {
                selection[selectedItemsIndex] = true;
            }
            else if (selectedItemsIndex == -1) //user goaway
            {
                selection = Enumerable.Repeat(false, Items.Count).ToList();
                defaultSelected = true;
            }
            else
                throw new Exception("Index " + selectedItemsIndex + " is out of bounds.");

            if (Adapter is ArrayAdapter<String> arrayAdapter)
            {
                arrayAdapter.Clear();
                arrayAdapter.Add(BuildSelectedItemString());
            }
        }


        public List<string> GetSelectedStrings()
        {
            CountSelection();

            // Pairs each item with its flag by position, relying on CountSelection having made
            // both lists the same length.
            return Items.Where((t, i) => selection[i]).ToList();
        }

        public string GetSelectedString()
        {
            CountSelection();

            return BuildSelectedItemString();
        }

        public List<int> GetSelectedIndexes()
        {
            CountSelection();

            List<int> selectedIndexes = new List<int>();
            // The default entry is reported as -1 while no item is selected, so a picker showing
            // only its default text returns [-1].
            if (defaultSelected && !selection.Contains(true))
                selectedIndexes.Add(-1);
            for (int i = 0; i < Items.Count; i++)
            {
                if (selection[i])
                    selectedIndexes.Add(i);
            }

            return selectedIndexes;
        }

        private Mode mode;

        public Mode ChoiceMode
        {
            get { return mode; }
            set { mode = value; }
        }

        private string BuildSelectedItemString()
        {
            CountSelection();

            StringBuilder builder = new StringBuilder();
            // Joins the selected items with ", ", so flags [true, false, true] over A, B, C give
            // "A, C".
            bool hasComma = false;
            bool isSelected = false;
            for (int i = 0; i < Items.Count; i++)
            {
                if (selection[i])
                {
                    isSelected = true;
                    if (hasComma) builder.Append(", ");
                    hasComma = true;
                    builder.Append(Items[i]);
                }
            }
            if (isSelected)
                return builder.ToString();

            // With nothing selected it falls back to DefaultText and marks the default entry as
            // selected. When there is no default text it returns an empty string.
            if (string.IsNullOrEmpty(DefaultText))
                return string.Empty;

            defaultSelected = true;
            return DefaultText;
        }

        private List<bool> selection;
        /// <summary>
        /// Keeps selection the same length as Items. New trailing items get false flags, while a
        /// shorter Items list resets every flag to false. With Items null it only makes sure the
        /// list exists.
        /// </summary>
        private void CountSelection()
        {
            if (selection == null)
                selection = new List<bool>();
            if (Items != null && selection.Count < Items.Count)
            {
                do
                {
                    selection.Add(false);
                } while (selection.Count < Items.Count);
            }

            if (Items != null && selection.Count > Items.Count)
            {
                selection = Enumerable.Repeat(false, Items.Count).ToList();
            }
        }

        public enum Mode
        {
            SingleChoice,
            MultipleChoice
        };

        /// <summary>
        /// True while the default entry stands for the selection; GetSelectedIndexes reports it as
        /// -1.
        /// </summary>
        private bool defaultSelected;
    }

    /// <summary>
    /// The event payload. SelectedItems holds the int indexes from GetSelectedIndexes, not item
    /// values.
    /// </summary>
    public class SelectionChangedEventArgs
    {
        public System.Collections.IList SelectedItems { get; set; }
    }
}
