/*
 * Base exception for Bluetooth failures. AbsManager.HandleException routes it and its subclasses
 * to BluetoothCommunicationFailed.
 */
namespace Skeleton.Mobile.Framework.Data.Models.Exceptions {
    public class BluetoothException : System.Exception {
        public BluetoothException(string message) : base(message) { }
    }
}
