/*
 * A contract for a platform service that shows a short or long toast message.
 */
namespace Skeleton.Mobile.Framework.Controls.Forms.DependencyServices
{
    public interface IToast
    {
        void ShowToast(string text, Length len);
    }

    public enum Length
    {
        Short,
        Long
    }
}
