/*
 * The smaller parts of the device core: dialogs, facts about the app and the device, display
 * measures and the debug log. The platform supplies the abstract ones.
 */
using System;
using System.Diagnostics;

namespace Skeleton.Mobile.Framework.Device
{
    /// <summary>
    /// When isSingleton is true, the Android implementation drops the request while another
    /// singleton dialog is still open.
    /// </summary>
    public abstract class AbsDialogs
    {
        public abstract void ShowDialog(string title, string message, bool isSingleton = false);
        public abstract void ShowDialog(string title, string message, EventHandler closed, bool isSingleton);
        public abstract void ShowDialog(string title, string message, string positiveText, string negativeText, EventHandler positive, EventHandler negative, bool isSingleton);
        public abstract void ShowErrorDialog(EventHandler closed, string title, string message, bool isSingleton);
    }

    public abstract class AbsAppManager
    {
        public abstract string Version { get; }
        public abstract string AppSignature { get; }
    }

    public abstract class AbsDeviceManager
    {
        public abstract string OS { get; }
        public abstract int PushNotificationPlatformId { get; }
        public abstract long AvailableMemory { get; }
        public abstract long UsingMemory { get; }
    }

    public abstract class AbsDisplayMeasures
    {
        public abstract int Width { get; }
        public abstract int Height { get; }
        public abstract int DpToPx(int dp);
    }

    /// <summary>
    /// Debug.WriteLine is compiled only where DEBUG is defined, so this default log writes nothing
    /// in release builds. Platforms or apps can override both methods.
    /// </summary>
    public class DebugLog
    {
        public virtual void AddMessage(string message)
        {
            Debug.WriteLine(message);
        }

        public virtual void AddRecord(string type, string data, string description, string message)
        {
            // The field order differs from the parameter order: data comes last. For example,
            // AddRecord("Info", "?id=1", "Docs started", "ok") writes "Info | Docs started | ok |
            // ?id=1".
            Debug.WriteLine(type + " | " + description + " | " + message + " | " + data);
        }
    }
}
