/*
 * A spinner-like view for choosing several items: a tap opens a dialog with a check box per item,
 * and the closed view shows the chosen items joined by ", " (DefaultText while none is chosen).
 * Only the user's ticks raise SelectionChanged; Items and SetSelection change the choice silently,
 * so a renderer can push the element's state without hearing it back.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Android.App;
using Android.Content;
using Android.Widget;

namespace Skeleton.Mobile.Framework.Controls.Droid.Selections
{
    public class MultiselectPicker : Spinner, IDialogInterfaceOnMultiChoiceClickListener
    {
        private readonly ArrayAdapter<string> summary;
        private readonly List<int> selected = new List<int>();
        private List<object> items = new List<object>();
        private string defaultText;

        public MultiselectPicker(Context context) : base(context)
        {
            Adapter = summary = new ArrayAdapter<string>(context, Resource.Layout.MultiselectSpinnerItem);
            ShowSummary();
        }

        public event EventHandler<MultiselectChangedEventArgs> SelectionChanged;

        /// <summary>
        /// Shown by their ToString(); a new list drops the choice.
        /// </summary>
        public List<object> Items
        {
            get { return items; }
            set
            {
                items = value ?? new List<object>();
                selected.Clear();
                ShowSummary();
            }
        }

        public string DefaultText
        {
            get { return defaultText; }
            set
            {
                defaultText = value;
                ShowSummary();
            }
        }

        /// <summary>
        /// Chooses exactly these indexes; those outside Items are left out.
        /// </summary>
        public void SetSelection(IList<int> indexes)
        {
            selected.Clear();
            selected.AddRange((indexes ?? new List<int>()).Where(i => i >= 0 && i < items.Count).Distinct().OrderBy(i => i));
            ShowSummary();
        }

        public override bool PerformClick()
        {
            var dialog = new AlertDialog.Builder(Context).SetTitle(Prompt)
                .SetMultiChoiceItems(items.Select(i => i?.ToString()).ToArray(), items.Select((item, i) => selected.Contains(i)).ToArray(), this)
                .Create();
            dialog.SetButton(Resources.GetString(Resource.String.closeButton), (sender, e) => dialog.Cancel());
            dialog.Show();
            return true;
        }

        public void OnClick(IDialogInterface dialog, int which, bool isChecked)
        {
            selected.Remove(which);
            if (isChecked)
            {
                selected.Add(which);
                selected.Sort();
            }
            ShowSummary();
            SelectionChanged?.Invoke(this, new MultiselectChangedEventArgs(selected.ToList()));
        }

        private void ShowSummary()
        {
            summary.Clear();
            summary.Add(selected.Count > 0 ? string.Join(", ", selected.Select(i => items[i])) : defaultText ?? string.Empty);
        }
    }

    public class MultiselectChangedEventArgs : EventArgs
    {
        public MultiselectChangedEventArgs(IList<int> selectedItems)
        {
            SelectedItems = selectedItems;
        }

        /// <summary>
        /// The chosen indexes in ascending order.
        /// </summary>
        public IList<int> SelectedItems { get; }
    }
}
