/*
 * A delegate that passes the sender and the list of selected item indexes.
 */
using System.Collections.Generic;

namespace Skeleton.Mobile.Framework.Controls.Forms.Inputs
{
    public delegate void SetSelectionEventHandler(object sender, List<int> selectedItemsIndex);
}
