/*
 * A width and height pair in whole units. The constructor sets both values, and they can be
 * changed afterwards.
 */
namespace Skeleton.Mobile.Framework.Data.Models
{
    public class Size
    {
        public Size(int width, int height)
        {
            Width = width;
            Height = height;
        }

        public int Width { get; set; }
        public int Height { get; set; }
    }
}
