/*
 * A contract for a platform-supplied service that measures text width and line height for a font
 * size and optional font name, and returns an entry margin. Every member is marked obsolete in
 * favour of DisplayMeasures.
 */
using System;

namespace Skeleton.Mobile.Framework.Controls.Forms.DependencyServices
{
    public interface ITextMeasures
    {
        [Obsolete("Přesunuto do Skeleton.Mobile.Framework.Device.Tools.DisplayMeasures")]
        double GetTextWidth(string text, int fontSize, string fontName = "");
        [Obsolete("Přesunuto do Skeleton.Mobile.Framework.Device.Tools.DisplayMeasures")]
        double GetTextLineHeight(string text, int fontSize, string fontName = "");
        [Obsolete("Přesunuto do Skeleton.Mobile.Framework.Device.Tools.DisplayMeasures")]
        double GetEntryMargin();
    }
}
