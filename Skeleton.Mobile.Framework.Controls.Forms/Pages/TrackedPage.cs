/*
 * Writes a MemoryConsumption record to the error log each time the page appears or disappears,
 * after running SkeletonPage's own appearing and disappearing logic. Each record holds the page
 * type name and the device's available and used memory.
 */
using System;
using Xamarin.Forms;
using Skeleton.Mobile.Framework.Device;
using Skeleton.Mobile.Framework.Error.Log;

namespace Skeleton.Mobile.Framework.Controls.Forms.Pages
{
    public class TrackedPage : SkeletonPage
    {
        protected override void OnAppearing()
        {
            base.OnAppearing();
            // The raw values are divided by 1,000,000 and rounded to two decimals, so 123456789 is
            // shown as 123.46 in the message labelled MB.
            decimal availableMemory = (decimal)Device.Device.Instance.CurrentDeviceManager.AvailableMemory / 1000000;
            decimal usingMemory = (decimal)Device.Device.Instance.CurrentDeviceManager.UsingMemory / 1000000;
            ErrorLog.Instance.AddRecord(ErrorTypes.MemoryConsumption, string.Format("{0} goes to foreground \r\nCurrentFreeMemory - {1} MB \r\nCurrentUsedMemory - {2} MB", this.GetType().Name, Math.Round(availableMemory, 2), Math.Round(usingMemory, 2)), false);
        }

        protected override void OnDisappearing()
        {
            // Runs after the base logic, so IsActive is already false and the error-dialog handler
            // is detached when the record is written.
            base.OnDisappearing();
            decimal availableMemory = (decimal)Device.Device.Instance.CurrentDeviceManager.AvailableMemory / 1000000;
            decimal usingMemory = (decimal)Device.Device.Instance.CurrentDeviceManager.UsingMemory / 1000000;
            ErrorLog.Instance.AddRecord(ErrorTypes.MemoryConsumption, string.Format("{0} goes to background \r\nCurrentFreeMemory - {1} MB \r\nCurrentUsedMemory - {2} MB", this.GetType().Name, Math.Round(availableMemory, 2), Math.Round(usingMemory, 2)), false);
        }
    }
}
