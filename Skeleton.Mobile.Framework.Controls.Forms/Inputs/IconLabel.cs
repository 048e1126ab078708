/*
 * A label that shows one glyph of an icon font (FontFamily and Text set by the app); a type of its
 * own so styles can target icons apart from text labels.
 */
using Xamarin.Forms;

namespace Skeleton.Mobile.Framework.Controls.Forms.Inputs
{
    public class IconLabel : Label
    {
    }
}
