/*
 * A mutable point with integer X and Y coordinates.
 */
namespace Skeleton.Mobile.Framework.Data.Models.Graphic
{
    public class Point
    {
        public int X { get; set; }
        public int Y { get; set; }
    }
}
