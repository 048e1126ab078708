/*
 * List selection modes: selection of a single item, or no selection at all.
 */
namespace Skeleton.Mobile.Framework.Controls.Forms.Lists
{
    public enum SelectionMode
    {
        Single,
        None
    }
}
