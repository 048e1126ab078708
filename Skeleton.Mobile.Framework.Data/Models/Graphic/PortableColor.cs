/*
 * A colour that needs no UI library: red, green, blue and alpha on a 0-255 scale.
 */
namespace Skeleton.Mobile.Framework.Data.Models.Graphic
{
    public class PortableColor
    {
        public byte Red { get; set; }
        public byte Green { get; set; }
        public byte Blue { get; set; }
        public byte Alpha { get; set; } = 255;
    }
}
