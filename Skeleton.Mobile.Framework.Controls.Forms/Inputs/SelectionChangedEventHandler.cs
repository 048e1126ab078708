/*
 * A delegate for handlers that receive selection-change arguments from the sender control.
 */
namespace Skeleton.Mobile.Framework.Controls.Forms.Inputs
{
    public delegate void SelectionChangedEventHandler(object sender, SelectionChangedEventArgs e);
}
