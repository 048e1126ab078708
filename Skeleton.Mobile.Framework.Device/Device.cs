/*
 * The device core: one instance per process, created by the platform (Droid.Device). The framework
 * and the app reach settings, files, language, dialogs and device facts through Device.Instance.
 */
using Skeleton.Mobile.Framework.Device.Data;
using Skeleton.Mobile.Framework.Device.Exceptions;
using Skeleton.Mobile.Framework.Device.Files;
using Skeleton.Mobile.Framework.Device.Localization;
using Skeleton.Mobile.Framework.Device.Network;
using Skeleton.Mobile.Framework.Device.Security;
using System;
using System.Linq;

namespace Skeleton.Mobile.Framework.Device
{
    public abstract class Device
    {
        public static Device Instance { get; set; }

        public static bool IsDeviceInitialized => Instance != null;

        protected Device()
        {
            Instance = this;
        }

        public abstract ISettings Settings { get; }
        public abstract AbsLanguageManager LanguageManager { get; }
        public abstract AbsDialogs Dialogs { get; }
        public abstract AbsAppManager CurrentAppManager { get; }
        public abstract AbsDeviceManager CurrentDeviceManager { get; }
        public abstract AbsDisplayMeasures DisplayMeasures { get; }
        public abstract AbsNetworkManager NetworkManager { get; }
        public virtual CoreExceptionsHandler ExceptionsHandler { get; protected set; } = new CoreExceptionsHandler();
        public virtual AbsAuthentication Authentication { get; protected set; }
        public virtual DebugLog DebugLog { get; protected set; } = new DebugLog();

        public abstract AbsInternalFileManager GetInternalFileManager(string relativePath);

        public int DisplayWidth => DisplayMeasures.Width;
        public int DisplayHeight => DisplayMeasures.Height;

        public virtual string StackTrace => Environment.StackTrace;

        /// <summary>
        /// Keeps only the frames of the application's own code, so a record stays short.
        /// </summary>
        public static string SimplifyStackTrace(string stackTrace)
        {
            if (string.IsNullOrEmpty(stackTrace))
            {
                return stackTrace;
            }
            var lines = stackTrace.Split(new[] { '\n' }, StringSplitOptions.RemoveEmptyEntries)
                .Select(l => l.Trim())
                .Where(l => !l.StartsWith("at System.") && !l.StartsWith("at Microsoft.") && !l.StartsWith("at Android.") && !l.StartsWith("at Java."))
                .Select(l => l.IndexOf(" in ") > 0 ? l.Substring(0, l.IndexOf(" in ")) : l);
            return string.Join(Environment.NewLine, lines);
        }

        /// <summary>
        /// Finds an optional tool by its full type name in the loaded assemblies; null when it is not there.
        /// </summary>
        public static object FindTool(Type toolInterface, string typeName)
        {
            var type = AppDomain.CurrentDomain.GetAssemblies()
                .Select(a => a.GetType(typeName, false))
                .FirstOrDefault(t => t != null && toolInterface.IsAssignableFrom(t) && !t.IsAbstract);
            return type == null ? null : Activator.CreateInstance(type);
        }
    }
}
