/*
 * An image drawn as a circle (an ellipse when it is not square): each new size clips it to the
 * ellipse that fills it.
 */
using Xamarin.Forms;
using Xamarin.Forms.Shapes;

namespace Skeleton.Mobile.Framework.Controls.Forms.Inputs
{
    public class ImageCircle : Image
    {
        protected override void OnSizeAllocated(double width, double height)
        {
            base.OnSizeAllocated(width, height);
            Clip = new EllipseGeometry(new Point(width / 2, height / 2), width / 2, height / 2);
        }
    }
}
