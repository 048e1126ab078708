/*
 * An internal contract for elements that expose a text color and a callback for its changes.
 */
using Xamarin.Forms;

namespace Skeleton.Mobile.Framework.Controls.Forms.Inputs
{
    internal interface ITextElement
    {
        Color TextColor { get; }
        void OnTextColorPropertyChanged(Color oldValue, Color newValue);
    }
}
