// Stand-in for Xamarin.Android's Android.Graphics (+ .Drawables): colours, rectangles, a measuring Paint, a Canvas that records what is drawn, bitmaps from resource ids.
using System;
using System.Collections.Generic;
using System.Globalization;
using Android.Content.Res;

namespace Android.Graphics
{
    public struct Color
    {
        private static readonly Dictionary<string, int> names = new Dictionary<string, int>(StringComparer.OrdinalIgnoreCase)
        {
            ["black"] = unchecked((int)0xFF000000), ["darkgray"] = unchecked((int)0xFF444444), ["gray"] = unchecked((int)0xFF888888),
            ["lightgray"] = unchecked((int)0xFFCCCCCC), ["white"] = -1, ["red"] = unchecked((int)0xFFFF0000),
            ["green"] = unchecked((int)0xFF00FF00), ["blue"] = unchecked((int)0xFF0000FF), ["yellow"] = unchecked((int)0xFFFFFF00),
            ["cyan"] = unchecked((int)0xFF00FFFF), ["magenta"] = unchecked((int)0xFFFF00FF), ["aqua"] = unchecked((int)0xFF00FFFF),
            ["fuchsia"] = unchecked((int)0xFFFF00FF), ["darkgrey"] = unchecked((int)0xFF444444), ["grey"] = unchecked((int)0xFF888888),
            ["lightgrey"] = unchecked((int)0xFFCCCCCC), ["lime"] = unchecked((int)0xFF00FF00), ["maroon"] = unchecked((int)0xFF800000),
            ["navy"] = unchecked((int)0xFF000080), ["olive"] = unchecked((int)0xFF808000), ["purple"] = unchecked((int)0xFF800080),
            ["silver"] = unchecked((int)0xFFC0C0C0), ["teal"] = unchecked((int)0xFF008080),
        };

        private readonly int argb;

        public Color(int argb)
        {
            this.argb = argb;
        }

        public static Color Black => new Color(unchecked((int)0xFF000000));

        public byte A => (byte)(argb >> 24);

        public byte R => (byte)(argb >> 16);

        public byte G => (byte)(argb >> 8);

        public byte B => (byte)argb;

        // "#RRGGBB", "#AARRGGBB" or one of Android's colour names; anything else throws IllegalArgumentException.
        public static Color ParseColor(string colorString)
        {
            if (!string.IsNullOrEmpty(colorString) && colorString[0] == '#' && (colorString.Length == 7 || colorString.Length == 9)
                && uint.TryParse(colorString.Substring(1), NumberStyles.AllowHexSpecifier, CultureInfo.InvariantCulture, out var value))
                return new Color(unchecked((int)(colorString.Length == 7 ? value | 0xFF000000 : value)));
            if (colorString != null && names.TryGetValue(colorString, out var named))
                return new Color(named);
            throw new Java.Lang.IllegalArgumentException("Unknown color");
        }

        public int ToArgb() => argb;

        public override string ToString() => "#" + ((uint)argb).ToString("X8");
    }

    public sealed class Bitmap : Java.Lang.Object
    {
        internal Bitmap(int resourceId)
        {
            ResourceId = resourceId;
        }

        public int ResourceId { get; }
    }

    public static class BitmapFactory
    {
        // A bitmap for a drawable or mipmap id the app's Resource classes define; null otherwise, as Android returns null when decoding fails.
        public static Bitmap DecodeResource(Resources res, int id) =>
            Resources.NameOf(id, "Mipmap") != null || Resources.NameOf(id, "Drawable") != null ? new Bitmap(id) : null;
    }

    public class Rect : Java.Lang.Object
    {
        public int Left;
        public int Top;
        public int Right;
        public int Bottom;

        public Rect()
        {
        }

        public int Width() => Right - Left;

        public int Height() => Bottom - Top;

        internal void Set(int left, int top, int right, int bottom)
        {
            Left = left;
            Top = top;
            Right = right;
            Bottom = bottom;
        }
    }

    public class RectF : Java.Lang.Object
    {
        public float Left;
        public float Top;
        public float Right;
        public float Bottom;

        public RectF(Rect r)
        {
            Left = r.Left;
            Top = r.Top;
            Right = r.Right;
            Bottom = r.Bottom;
        }
    }

    // Text is measured with fixed proportions of the text size (there is no font engine here):
    // an average glyph is 0.55 em wide, ascent 0.93 em, descent 0.24 em.
    public class Paint : Java.Lang.Object
    {
        public Color Color { get; set; } = Color.Black;

        public bool AntiAlias { get; set; }

        public float TextSize { get; set; } = 12;

        public void GetTextBounds(string text, int start, int end, Rect bounds)
        {
            int count = end - start;
            // Unlike Android, which measures the actual glyphs, these bounds depend only on the
            // character count and TextSize: with TextSize 12 and five characters, Right is round(5
            // × 0.55 × 12) = 33, Top is round(-8.76) = -9 and Bottom is round(2.52) = 3, while an
            // empty range gives Bottom 0.
            bounds.Set(0, (int)Math.Round(-0.73f * TextSize), (int)Math.Round(count * 0.55f * TextSize), count == 0 ? 0 : (int)Math.Round(0.21f * TextSize));
        }

        /// <summary>
        /// Only Top, Bottom and Leading are filled, from fixed fractions of TextSize, with Leading
        /// always 0; Android's metrics also carry Ascent and Descent, and all of them come from the
        /// font.
        /// </summary>
        public FontMetrics GetFontMetrics() => new FontMetrics { Top = -1.06f * TextSize, Bottom = 0.27f * TextSize, Leading = 0 };

        public class FontMetrics : Java.Lang.Object
        {
            public float Bottom;
            public float Leading;
            public float Top;
        }
    }

    // Records each drawing call as a line of text in Operations.
    public class Canvas : Java.Lang.Object
    {
        public List<string> Operations { get; } = new List<string>();

        public void DrawRoundRect(RectF rect, float rx, float ry, Paint paint)
        {
            Operations.Add(string.Format(CultureInfo.InvariantCulture, "roundrect {0},{1},{2},{3} r={4},{5} {6}", rect.Left, rect.Top, rect.Right, rect.Bottom, rx, ry, paint.Color));
        }
    }

    public sealed class Typeface : Java.Lang.Object
    {
        private Typeface()
        {
        }
    }
}

namespace Android.Graphics.Drawables
{
    public abstract class Drawable : Java.Lang.Object
    {
    }
}
