/*
 * Measures text on Android for the shared text-measure service by building a throwaway TextView at
 * the requested size and reading its paint. It also returns a fixed entry margin chosen by the
 * platform API level.
 */
using System;
using Android.Graphics;
using Android.Widget;

namespace Skeleton.Mobile.Framework.Controls.Forms.Droid.DependencyServices
{
    public class TextMeasures : Skeleton.Mobile.Framework.Controls.Forms.DependencyServices.ITextMeasures
    {
        [Obsolete("Přesunuto do Skeleton.Mobile.Framework.Device.Tools.DisplayMeasures")]
        public double GetTextWidth(string text, int fontSize, string fontName = "")
        {
            TextView label = new TextView(Xamarin.Forms.Forms.Context);
            // The TextView setter treats the size as scaled pixels, and the returned width is the
            // tight pixel bounds of the drawn glyphs.
            label.TextSize = fontSize;

            var fontPaint = label.Paint;
            Rect r = new Rect();
            fontPaint.GetTextBounds(text, 0, text.Length, r);
            return r.Width();
        }

        [Obsolete("Přesunuto do Skeleton.Mobile.Framework.Device.Tools.DisplayMeasures")]
        public double GetTextLineHeight(string text, int fontSize, string fontName = "")
        {
            Rect r = new Rect();
            TextView label = new TextView(Xamarin.Forms.Forms.Context);
            label.TextSize = fontSize; 

            var fontPaint = label.Paint;
            fontPaint.GetTextBounds(text, 0, text.Length, r);
            var metrics = fontPaint.GetFontMetrics();
            // Top is negative above the baseline, so Bottom minus Top is the full font height, and
            // Leading is added for line spacing.
            return (metrics.Bottom - metrics.Top + metrics.Leading);
        }

        [Obsolete("Přesunuto do Skeleton.Mobile.Framework.Device.Tools.DisplayMeasures")]
        public double GetEntryMargin()
        {
            if (Android.OS.Build.VERSION.SdkInt >= Android.OS.BuildVersionCodes.Lollipop)
                return (10);
            return (0);

        }
    }
}
