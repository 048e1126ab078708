/*
 * Defines an event whose handlers receive an activity's request code, its result code and the
 * returned Intent.
 */
namespace Skeleton.Mobile.Framework.Device.Droid.Picture
{
    using Android.App;
    using Android.Content;

    public delegate void ActivityResultDelegate (int requestCode, Result resultCode, Intent data);

    public interface IPictureResult
    {

        event ActivityResultDelegate ActivityResult;

    }

}
