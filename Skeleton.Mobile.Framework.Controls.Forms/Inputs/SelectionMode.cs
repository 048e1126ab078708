/*
 * A choice between single and multiple selection for input controls.
 */
using System;

namespace Skeleton.Mobile.Framework.Controls.Forms.Inputs
{
    public enum SelectionMode
    {
        Single,
        Multiple
    }
}
