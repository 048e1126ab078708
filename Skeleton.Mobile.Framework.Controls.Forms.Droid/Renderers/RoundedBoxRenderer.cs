/*
 * Paints a Xamarin.Forms box view as an anti-aliased rectangle with rounded corners, filled with
 * the element's background colour. The radius comes from the element's CornerRadius, and a change
 * to that property triggers a redraw.
 */
using Android.Content;
using Android.Graphics;
using Skeleton.Mobile.Framework.Controls.Forms.Inputs;
using Xamarin.Forms.Platform.Android;

namespace Skeleton.Mobile.Framework.Controls.Forms.Droid.Renderers
{
    public class RoundedBoxRenderer : BoxRenderer
    {
        public RoundedBoxRenderer(Context context) : base(context)
        {
        }

        protected override void OnElementChanged(ElementChangedEventArgs<Xamarin.Forms.BoxView> e)
        {
            base.OnElementChanged(e);
            // Clears the will-not-draw flag so that Android calls Draw for this view.
            SetWillNotDraw(false);
            Invalidate();
        }

        protected override void OnElementPropertyChanged(object sender, System.ComponentModel.PropertyChangedEventArgs e)
        {
            base.OnElementPropertyChanged(sender, e);
            if (e.PropertyName == RoundedBox.CornerRadiusProperty.PropertyName)
                Invalidate();
        }

        public override void Draw(Canvas canvas)
        {
            // Draw never calls the base, so only the rounded rectangle is painted. The element
            // must be a RoundedBox for the colour and radius reads to work.
            RoundedBox element = Element as RoundedBox;
            Rect rect = new Android.Graphics.Rect();
            Paint paint = new Paint
            {
                Color = element.BackgroundColor.ToAndroid(),
                AntiAlias = true
            };
            GetDrawingRect(rect);
            var radius = (float)element.CornerRadius;
            canvas.DrawRoundRect(new RectF(rect), radius, radius, paint);
        }
    }
}
