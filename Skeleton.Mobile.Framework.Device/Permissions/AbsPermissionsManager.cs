/*
 * Lists the permission calls a platform subclass must supply. For camera, camera only, location in
 * use, location always and writing external storage, one Task<bool> method takes no input and one
 * takes canShowDialog, which defaults to true.
 */
using System.Threading.Tasks;

namespace Skeleton.Mobile.Framework.Device.Permissions
{
    /// <summary>
    /// Asks for and checks the runtime permissions the framework needs.
    /// </summary>
    public abstract class AbsPermissionsManager
    {
        public abstract Task<bool> GetCameraOnlyPermission();
        public abstract Task<bool> RequestCameraOnlyPermission(bool canShowDialog = true);
        public abstract Task<bool> GetCameraPermission();
        public abstract Task<bool> RequestCameraPermission(bool canShowDialog = true);
        public abstract Task<bool> GetLocationInUsePermission();
        public abstract Task<bool> RequestLocationInUsePermission(bool canShowDialog = true);
        public abstract Task<bool> GetLocationAlwaysPermission();
        /// <summary>
        /// acceptInUse has no default here, so every caller must pass it.
        /// </summary>
        public abstract Task<bool> RequestLocationAlwaysPermission(bool acceptInUse, bool canShowDialog = true);
        public abstract Task<bool> GetWriteExternalStoragePermission();
        public abstract Task<bool> RequestWriteExternalStoragePermission(bool canShowDialog = true);
    }
}
