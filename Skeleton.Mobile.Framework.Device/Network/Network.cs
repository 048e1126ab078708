/*
 * Network contracts: the connection type with its change event, and a UDP client.
 */
using System;
using System.Text;

namespace Skeleton.Mobile.Framework.Device.Network
{
    /// <summary>
    /// The kinds of connection GetCurrentConnectionType reports and ConnectionTypeChanged carries.
    /// </summary>
    public enum ConnectionType { Unknown, Cellular, Wifi, NoInternet }

    /// <summary>
    /// Subclasses detect changes and call OnConnectionTypeChanged, since an event can be raised
    /// only inside the class that declares it.
    /// </summary>
    public abstract class AbsNetworkManager
    {
        public event EventHandler<ConnectionType> ConnectionTypeChanged;

        public abstract ConnectionType GetCurrentConnectionType();

        protected void OnConnectionTypeChanged(ConnectionType type)
        {
            // With no subscribers the call does nothing.
            ConnectionTypeChanged?.Invoke(this, type);
        }
    }

    public class UdpMessageEventArgs : EventArgs
    {
        public object State { get; set; }
        public string IpAddress { get; set; }
        public int Port { get; set; }
        public byte[] Data { get; set; }
        public string Message { get; set; }
    }

    public abstract class AbsUdpClientManager : IDisposable
    {
        /// <summary>
        /// Without a given encoding, received datagrams are decoded as UTF-8.
        /// </summary>
        protected AbsUdpClientManager(int port) : this(port, Encoding.UTF8)
        {
        }

        protected AbsUdpClientManager(int port, Encoding encoding)
        {
            Port = port;
            Encoding = encoding;
        }

        public int Port { get; }
        public Encoding Encoding { get; }
        public bool IsDisposed { get; set; }

        public event EventHandler<UdpMessageEventArgs> MessageReceived;

        public abstract int Send(byte[] dgram, int bytes, string ipAddress, int port);
        public abstract void StartReceive(object state);
        public abstract void Dispose();

        /// <summary>
        /// Hands a received datagram, decoded with the manager's encoding, to the listeners.
        /// </summary>
        protected void ReceiveBody(object state, string ipAddress, int port, byte[] data)
        {
            // Listeners get both the raw bytes and the decoded text. With no listener the
            // null-conditional call skips its argument, so nothing is decoded. data must not be
            // null, as Encoding.GetString throws on null.
            MessageReceived?.Invoke(this, new UdpMessageEventArgs { State = state, IpAddress = ipAddress, Port = port, Data = data, Message = Encoding.GetString(data) });
        }
    }
}
