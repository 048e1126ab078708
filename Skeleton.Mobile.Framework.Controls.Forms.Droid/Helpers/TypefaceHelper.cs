/*
 * Holds one static, process-wide map from string keys to Typeface objects that any code can read
 * or fill.
 */
using System.Collections.Generic;
using Android.Content.Res;
using Android.Graphics;

namespace Skeleton.Mobile.Framework.Controls.Forms.Droid.Helpers
{
    public static class TypefaceHelper
    {
        public static Dictionary<string, Android.Graphics.Typeface> TypefacesDictionary = new Dictionary<string, Android.Graphics.Typeface>();
    }
}
