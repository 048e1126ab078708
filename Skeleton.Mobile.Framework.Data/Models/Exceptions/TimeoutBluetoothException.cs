/*
 * Bluetooth connection timeout with a fixed message; as a BluetoothException it reaches
 * BluetoothCommunicationFailed.
 */
namespace Skeleton.Mobile.Framework.Data.Models.Exceptions {
    public class TimeoutBluetoothException : BluetoothException {
        public TimeoutBluetoothException() : base("Connection timeout") { }
    }
}
