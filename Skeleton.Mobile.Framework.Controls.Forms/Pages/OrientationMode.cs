/*
 * Screen orientation states for pages, including an unknown state.
 */
namespace Skeleton.Mobile.Framework.Controls.Forms.Pages
{
    public enum OrientationMode
    {
        Unknown,
        Portraint,
        Landscape
    }
}
