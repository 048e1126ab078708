/*
 * Exception with a fixed message telling the caller to initialize BluetoothManager before first
 * use. It derives from System.Exception, not BluetoothException, so AbsManager.HandleException
 * does not send it to BluetoothCommunicationFailed.
 */
namespace Skeleton.Mobile.Framework.Data.Models.Exceptions {
    public class BluetoothNotInitializeException : System.Exception {
        public BluetoothNotInitializeException()
            : base("You have to initialize BluetoothManager class before first use") { }
    }
}
