/*
 * Gives each kind of permission request its own integer request code, from 1000 to 1003.
 */
namespace Skeleton.Mobile.Framework.Device.Droid.Permissions
{
    using Android.Content.PM;

    internal enum PermissionRequestCode : int
    {
        Location = 1000,
        Camera = 1001,
        CameraOnly = 1002,
        WriteExternalStorage = 1003,
    }

}
