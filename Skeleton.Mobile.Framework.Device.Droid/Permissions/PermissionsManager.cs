/*
 * Checks and requests Android runtime permissions for location, camera and external storage. Below
 * API 23 it returns true at once. Each request stores a fresh TaskCompletionSource in a static
 * property, asks the Activity for the permissions with a fixed request code and awaits that
 * source. The Activity must pass its permission callback to the static OnRequestPermissionsResult,
 * which completes the matching source by request code. The sources are static and shared, so a
 * second request of the same kind replaces the stored source, and both camera requests use one
 * source. After a request, the rationale flags decide whether an explanatory dialog is shown.
 */
using System;
using System.Threading.Tasks;
using Android.Content.PM;
using Skeleton.Mobile.Framework.Data.Localization;
using Skeleton.Mobile.Framework.Device.Permissions;

namespace Skeleton.Mobile.Framework.Device.Droid.Permissions
{
    public class PermissionsManager : AbsPermissionsManager, ContextTools.IContextTool
    {
        /// <summary>
        /// Each code must be distinct, because OnRequestPermissionsResult picks the source to
        /// complete by this value alone.
        /// </summary>
        private const int REQUEST_USER_LOCATION = 1000;
        private const int REQUEST_USER_CAMERA_AND_EXTERNAL_STORAGE = 1001;
        private const int REQUEST_USER_CAMERA_ONLY = 1002;
        private const int REQUEST_USER_EXTERNAL_STORAGE = 1003;

        /// <summary>
        /// Requests cast this to Activity, so it has to be the current Activity, which
        /// RefreshContext keeps up to date.
        /// </summary>
        private   Android.Content.Context context;

        /// <summary>
        /// These are static so the static callback can reach the source created by whichever
        /// instance made the request. Each stays null until the first request of its kind.
        /// </summary>
        private static TaskCompletionSource<bool> LocationRuntimePermissionResult { get; set; }
        private static TaskCompletionSource<bool> CameraRuntimePermissionResult { get; set; }
        private static TaskCompletionSource<bool> WriteExternalStorageRuntimePermissionResult { get; set; }

        public PermissionsManager(Android.Content.Context context)
        {
            this.context = context;
        }
        public void RefreshContext(Android.Content.Context context)
        {
            this.context = context;
        }

        /// <summary>
        /// Metoda volaná z Androidích activity pouze z důvodu spárování resultatu s požadavkem, který vyvolal dialog.
        /// </summary>
        /// <param name="requestCode"></param>
        /// <param name="permissions"></param>
        /// <param name="grantResults"></param>
        public static void OnRequestPermissionsResult(int requestCode, string[] permissions, Android.Content.PM.Permission[] grantResults)
        {
            // Codes not listed here are ignored, so results from other requests in the same
            // Activity pass through untouched.
            switch (requestCode)
            {
                case REQUEST_USER_LOCATION:
                    // Grants arrive in the order requested, coarse at index 0 and fine at index 1,
                    // and both must be granted. An empty array, as Android gives for an
                    // interrupted request, counts as denied.
                    if ((grantResults.Length > 1) && (grantResults[0] == Android.Content.PM.Permission.Granted) && (grantResults[1] == Android.Content.PM.Permission.Granted))
                    {   //přiděleno
                        LocationRuntimePermissionResult.SetResult(true);
                    }
                    else
                    {   //nepřiděleno
                        LocationRuntimePermissionResult.SetResult(false);
                    }
                    break;

                case REQUEST_USER_CAMERA_AND_EXTERNAL_STORAGE:
                    // Index 0 is storage and index 1 is camera, matching the order in
                    // RequestCameraPermission. Either denial fails the whole request.
                    if ((grantResults.Length > 1) && (grantResults[0] == Android.Content.PM.Permission.Granted) && (grantResults[1] == Android.Content.PM.Permission.Granted))
                    {   //přiděleno
                        CameraRuntimePermissionResult.SetResult(true);
                    }
                    else
                    {   //nepřiděleno
                        CameraRuntimePermissionResult.SetResult(false);
                    }
                    break;
                case REQUEST_USER_CAMERA_ONLY:
                    // Camera-only and camera-plus-storage requests complete the same source and
                    // differ only in how many grants they check.
                    if ((grantResults.Length > 0) && (grantResults[0] == Android.Content.PM.Permission.Granted))
                    {   //přiděleno
                        CameraRuntimePermissionResult.SetResult(true);
                    }
                    else
                    {   //nepřiděleno
                        CameraRuntimePermissionResult.SetResult(false);
                    }
                    break;

                case REQUEST_USER_EXTERNAL_STORAGE:
                    if ((grantResults.Length > 0) && (grantResults[0] == Android.Content.PM.Permission.Granted))
                    {   //přiděleno
                        WriteExternalStorageRuntimePermissionResult.SetResult(true);
                    }
                    else
                    {   //nepřiděleno
                        WriteExternalStorageRuntimePermissionResult.SetResult(false);
                    }
                    break;

                default:
                    break;
            }
        }


        public override Task<bool> GetCameraOnlyPermission()
        {
            // dle https://developer.android.com/training/permissions/requesting.html - Android 5 (API 22 a menší) -> oprávnění se uděluje automaticky (z důvodu zpětné (ne)kompatibility)
            if (Android.OS.BuildVersionCodes.M > Android.OS.Build.VERSION.SdkInt)
                return Task.FromResult(true);
            // Only the camera is checked here. Storage is not required.
            bool camera = context.CheckSelfPermission(Android.Manifest.Permission.Camera) == Android.Content.PM.Permission.Granted;
            if (camera)
                return Task.FromResult(true);
            return Task.FromResult(false);  //automaticky není povolena
        }
        public override async  Task<bool> RequestCameraOnlyPermission(bool canShowDialog=true)
        {

            // dle https://developer.android.com/training/permissions/requesting.html - Android 5 (API 22 a menší) -> oprávnění se uděluje automaticky (z důvodu zpětné (ne)kompatibility)
            if (Android.OS.BuildVersionCodes.M > Android.OS.Build.VERSION.SdkInt)
                return true;
            // An existing grant returns before any Activity call is made.
            bool camera = this.context.CheckSelfPermission(Android.Manifest.Permission.Camera) == Android.Content.PM.Permission.Granted;
            if (camera)
                return true;

            // The rationale flag is captured before asking so it can be compared with its value
            // after the user answers.
            bool cameraRationale = (this.context as Android.App.Activity).ShouldShowRequestPermissionRationale(Android.Manifest.Permission.Camera);

            // The source is stored before RequestPermissions so the callback has something to
            // complete as soon as the user responds.
            CameraRuntimePermissionResult = new TaskCompletionSource<bool>();
            (this.context as Android.App.Activity).RequestPermissions(new string[] {  Android.Manifest.Permission.Camera }, REQUEST_USER_CAMERA_ONLY);
            bool granted = await CameraRuntimePermissionResult.Task;

            bool cameraRationaleAfter = (this.context as Android.App.Activity).ShouldShowRequestPermissionRationale(Android.Manifest.Permission.Camera);

            // The dialog appears only when the camera is still denied, neither rationale read was
            // true, canShowDialog is set and Device is initialized. For example, after a plain
            // first denial the later read is normally true, so no dialog is shown.
            if (canShowDialog && (this.context.CheckSelfPermission(Android.Manifest.Permission.Camera) != Android.Content.PM.Permission.Granted) && !cameraRationale && !cameraRationaleAfter && Device.IsDeviceInitialized)
            {
                Device.Instance.Dialogs.ShowDialog("PermissionManager_CameraDeniedTitle".LocalizeDataResx(), "PermissionManager_CameraDeniedMessage".LocalizeDataResx(), false);
            }
            // The result comes from the callback, whether or not a dialog was shown.
            return granted;
        }

        /// <summary>
        /// Není třeba, je to nahrazeno aktivitou pouze pro povolení kamery
        /// </summary>
        /// <returns></returns>
        public override Task<bool> GetCameraPermission()
        {
            // dle https://developer.android.com/training/permissions/requesting.html - Android 5 (API 22 a menší) -> oprávnění se uděluje automaticky (z důvodu zpětné (ne)kompatibility)
            if (Android.OS.BuildVersionCodes.M > Android.OS.Build.VERSION.SdkInt)
                return Task.FromResult(true);
            // True requires both storage and camera to be granted already.
            bool storage = this.context.CheckSelfPermission(Android.Manifest.Permission.WriteExternalStorage) == Android.Content.PM.Permission.Granted;
            bool camera = this.context.CheckSelfPermission(Android.Manifest.Permission.Camera) == Android.Content.PM.Permission.Granted;
            if (storage && camera)
                return Task.FromResult(true);
            return Task.FromResult(false);  //automaticky není povolena
        }

        public override async Task<bool> RequestCameraPermission(bool canShowDialog=true)
        {

            // dle https://developer.android.com/training/permissions/requesting.html - Android 5 (API 22 a menší) -> oprávnění se uděluje automaticky (z důvodu zpětné (ne)kompatibility)
            if (Android.OS.BuildVersionCodes.M > Android.OS.Build.VERSION.SdkInt)
                return true;
            bool storage = this.context.CheckSelfPermission(Android.Manifest.Permission.WriteExternalStorage) == Android.Content.PM.Permission.Granted;
            bool camera = this.context.CheckSelfPermission(Android.Manifest.Permission.Camera) == Android.Content.PM.Permission.Granted;
            if (storage && camera)
                return true;

            // Rationale flags are read per permission so each denied permission can get its own
            // dialog.
            bool storageRationale = (this.context as Android.App.Activity).ShouldShowRequestPermissionRationale(Android.Manifest.Permission.WriteExternalStorage);
            bool cameraRationale = (this.context as Android.App.Activity).ShouldShowRequestPermissionRationale(Android.Manifest.Permission.Camera);

            CameraRuntimePermissionResult = new TaskCompletionSource<bool>();
            (this.context as Android.App.Activity).RequestPermissions(new string[] { Android.Manifest.Permission.WriteExternalStorage, Android.Manifest.Permission.Camera }, REQUEST_USER_CAMERA_AND_EXTERNAL_STORAGE);
            bool granted = await CameraRuntimePermissionResult.Task;

            bool storageRationaleAfter = (this.context as Android.App.Activity).ShouldShowRequestPermissionRationale(Android.Manifest.Permission.WriteExternalStorage);
            bool cameraRationaleAfter = (this.context as Android.App.Activity).ShouldShowRequestPermissionRationale(Android.Manifest.Permission.Camera);
            // These checks use the current permission state rather than granted, so one request
            // can show both a camera dialog and a storage dialog.
            if (canShowDialog)
            {
                if ((this.context.CheckSelfPermission(Android.Manifest.Permission.Camera) != Android.Content.PM.Permission.Granted) && !cameraRationale && !cameraRationaleAfter && Device.IsDeviceInitialized)
                {
                    Device.Instance.Dialogs.ShowDialog("PermissionManager_CameraDeniedTitle".LocalizeDataResx(), "PermissionManager_CameraDeniedMessage".LocalizeDataResx(), false);
                }
                if ((this.context.CheckSelfPermission(Android.Manifest.Permission.WriteExternalStorage) != Android.Content.PM.Permission.Granted) && !storageRationale && !storageRationaleAfter && Device.IsDeviceInitialized)
                {
                    Device.Instance.Dialogs.ShowDialog("PermissionManager_StorageDeniedTitle".LocalizeDataResx(), "PermissionManager_StorageDeniedMessage".LocalizeDataResx(), false);
                }
            }
            // The result is true only when the callback saw both permissions granted.
            return granted;
        }

        public override Task<bool> GetLocationInUsePermission()
        {
            // dle https://developer.android.com/training/permissions/requesting.html - Android 5 (API 22 a menší) -> oprávnění se uděluje automaticky (z důvodu zpětné (ne)kompatibility)
            if (Android.OS.BuildVersionCodes.M > Android.OS.Build.VERSION.SdkInt)
                return Task.FromResult(true);
            // Only fine location is checked, so coarse location alone yields false.
            bool fineLocation = this.context.CheckSelfPermission(Android.Manifest.Permission.AccessFineLocation) == Android.Content.PM.Permission.Granted;
            if (fineLocation)
                return Task.FromResult(true);
            return Task.FromResult(false);  //automaticky nepovoleno
        }
        public override async Task<bool> RequestLocationInUsePermission(bool canShowDilog=true)
        {
            // dle https://developer.android.com/training/permissions/requesting.html - Android 5 (API 22 a menší) -> oprávnění se uděluje automaticky (z důvodu zpětné (ne)kompatibility)
            if (Android.OS.BuildVersionCodes.M > Android.OS.Build.VERSION.SdkInt)
                return true;
            bool fineLocation = this.context.CheckSelfPermission(Android.Manifest.Permission.AccessFineLocation) == Android.Content.PM.Permission.Granted;
            if (fineLocation)
                return true;

            bool rationale = (this.context as Android.App.Activity).ShouldShowRequestPermissionRationale(Android.Manifest.Permission.AccessFineLocation);

            // Coarse and fine location are requested together, and the callback needs both
            // granted.
            LocationRuntimePermissionResult = new TaskCompletionSource<bool>();
            (this.context as Android.App.Activity).RequestPermissions(new string[] { Android.Manifest.Permission.AccessCoarseLocation, Android.Manifest.Permission.AccessFineLocation }, REQUEST_USER_LOCATION);
            bool granted = await LocationRuntimePermissionResult.Task;
            bool rationaleAfter = (this.context as Android.App.Activity).ShouldShowRequestPermissionRationale(Android.Manifest.Permission.AccessFineLocation);
            // Unlike the camera requests, this uses the callback's granted value, so a dialog
            // appears only after a failed request where neither rationale read was true.
            if (canShowDilog && !granted && !rationale && !rationaleAfter && Device.IsDeviceInitialized)
            {
                Device.Instance.Dialogs.ShowDialog("PermissionManager_LocationDeniedTitle".LocalizeDataResx(), "PermissionManager_LocationDeniedMessage".LocalizeDataResx(), false);
            }


            return granted;
        }

        public override async Task<bool> RequestLocationAlwaysPermission(bool acceptInUse, bool canShowDialog = true)
        {
            // The always request delegates to the in-use request, which asks for the same coarse
            // and fine permissions.
            return await RequestLocationInUsePermission(canShowDialog);
        }

        public override async Task<bool> GetLocationAlwaysPermission()
        {
            // The always check delegates the same way and reads only fine location.
            return await GetLocationInUsePermission();
        }
        public override async Task<bool> RequestWriteExternalStoragePermission(bool canShowDilog = true)
        {

            // dle https://developer.android.com/training/permissions/requesting.html - Android 5 (API 22 a menší) -> oprávnění se uděluje automaticky (z důvodu zpětné (ne)kompatibility)
            if (Android.OS.BuildVersionCodes.M > Android.OS.Build.VERSION.SdkInt)
                return true;
            bool storage = this.context.CheckSelfPermission(Android.Manifest.Permission.WriteExternalStorage) == Android.Content.PM.Permission.Granted;
            if (storage)
                return true;

            bool rationale = (this.context as Android.App.Activity).ShouldShowRequestPermissionRationale(Android.Manifest.Permission.WriteExternalStorage);

            // The source is stored before asking so the REQUEST_USER_EXTERNAL_STORAGE branch has a
            // source to complete.
            WriteExternalStorageRuntimePermissionResult = new TaskCompletionSource<bool>();
            (this.context as Android.App.Activity).RequestPermissions(new string[] { Android.Manifest.Permission.WriteExternalStorage }, REQUEST_USER_EXTERNAL_STORAGE);
            bool granted = await WriteExternalStorageRuntimePermissionResult.Task;

            bool rationaleAfter = (this.context as Android.App.Activity).ShouldShowRequestPermissionRationale(Android.Manifest.Permission.WriteExternalStorage);
            if (canShowDilog && !granted && !rationale && !rationaleAfter && Device.IsDeviceInitialized)
            {
                Device.Instance.Dialogs.ShowDialog("PermissionManager_StorageDeniedTitle".LocalizeDataResx(), "PermissionManager_StorageDeniedMessage".LocalizeDataResx(), false);
            }

            return granted;
        }

        public override Task<bool> GetWriteExternalStoragePermission()
        {

            // dle https://developer.android.com/training/permissions/requesting.html - Android 5 (API 22 a menší) -> oprávnění se uděluje automaticky (z důvodu zpětné (ne)kompatibility)
            if (Android.OS.BuildVersionCodes.M > Android.OS.Build.VERSION.SdkInt)
                return Task.FromResult(true);
            // Above API 22, a write grant alone decides the result.
            bool storage = this.context.CheckSelfPermission(Android.Manifest.Permission.WriteExternalStorage) == Android.Content.PM.Permission.Granted;
            if (storage)
                return Task.FromResult(true);
            return Task.FromResult(false);  //automaticky není povolena_
        }
    }
}
