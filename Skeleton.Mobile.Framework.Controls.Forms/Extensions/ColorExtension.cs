/*
 * Converts a PortableColor to a Xamarin.Forms Color by truncating each channel to int and passing
 * red, green, blue and alpha to the int overload of Color.FromRgba.
 */
using Skeleton.Mobile.Framework.Data.Models.Graphic;
using Xamarin.Forms;
namespace Skeleton.Mobile.Framework.Controls.Forms.Extensions
{
    public static class ColorExtension
    {
        public static Color GetColorFromPortableColor(PortableColor portableColor)
        {
            return Color.FromRgba((int)portableColor.Red, (int)portableColor.Green, (int)portableColor.Blue, (int)portableColor.Alpha);
        }
    }
}
