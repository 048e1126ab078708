/*
 * Reports the device's connection type on Android and raises change events. It also wraps a UDP
 * socket for sending datagrams and receiving them asynchronously. A broadcast receiver registered
 * for connectivity changes signals NetworkTypeMonitoring, which reads the current type from the
 * device-wide network manager and raises its own event. NetworkManager then forwards that event
 * through OnConnectionTypeChanged. The broadcast carries no data used here, so each change is
 * worked out again from ConnectivityManager. UdpClientManager binds its socket in the constructor,
 * receives one datagram per StartReceive call and hands each one to ReceiveBody.
 */
using System;
using Skeleton.Mobile.Framework.Device.Network;


namespace Skeleton.Mobile.Framework.Device.Droid.Network
{
    public class NetworkManager : AbsNetworkManager, ContextTools.IContextTool
    {
        private Android.Content.Context context;

        private NetworkTypeMonitoring networkMonitoring;

        public NetworkManager(Android.Content.Context context)
        {
            this.context = context;
            var networkManager = (Android.Net.ConnectivityManager) this.context.GetSystemService(Android.Content.Context.ConnectivityService);
            networkMonitoring = new NetworkTypeMonitoring(this.context);
            // Subscribing here routes each connectivity broadcast to the base class event for as
            // long as this monitor lives.
            networkMonitoring.ConnectionTypeChanged += NetworkMonitoring_ConnectionTypeChanged;
        }

        private void NetworkMonitoring_ConnectionTypeChanged(object sender, ConnectionType e)
        {
            OnConnectionTypeChanged(e);
        }

        public void RefreshContext(Android.Content.Context context)
        {
            this.context = context;
            // The handler is detached from the old monitor before a new monitor registers a
            // receiver on the new context, so broadcasts from the old context no longer raise this
            // manager's event.
            networkMonitoring.ConnectionTypeChanged -= NetworkMonitoring_ConnectionTypeChanged;
            networkMonitoring = new NetworkTypeMonitoring(this.context);
            networkMonitoring.ConnectionTypeChanged += NetworkMonitoring_ConnectionTypeChanged;
        }

        public override  ConnectionType GetCurrentConnectionType()
        {
            
            // Unknown is returned when there is no context or ConnectivityManager. It is also
            // returned for a connected network that is neither a mobile variant nor Wi-Fi, such as
            // Ethernet. A missing or disconnected active network counts as NoInternet.
            ConnectionType type = ConnectionType.Unknown;
            if (context != null)
            {
                var networkManager = context.GetSystemService(Android.Content.Context.ConnectivityService) as Android.Net.ConnectivityManager;
                if (networkManager != null)
                {
                    try
                    {
                        if (networkManager.ActiveNetworkInfo != null && networkManager.ActiveNetworkInfo.IsConnected)
                        {
                            if (networkManager.ActiveNetworkInfo.Type == Android.Net.ConnectivityType.Mobile
                                || networkManager.ActiveNetworkInfo.Type == Android.Net.ConnectivityType.MobileDun
                                || networkManager.ActiveNetworkInfo.Type == Android.Net.ConnectivityType.MobileHipri
                                || networkManager.ActiveNetworkInfo.Type == Android.Net.ConnectivityType.MobileMms
                                || networkManager.ActiveNetworkInfo.Type == Android.Net.ConnectivityType.MobileSupl
                                )
                            {
                                type =  ConnectionType.Cellular;
                            }
                            else if (networkManager.ActiveNetworkInfo.Type == Android.Net.ConnectivityType.Wifi)
                            {
                                type = ConnectionType.Wifi;
                            }
                        }
                        else
                        {
                            type = ConnectionType.NoInternet;
                        }
                    }
                    catch (Exception ex)
                    {
                        // A failure while reading network info is logged and reported as
                        // NoInternet instead of reaching the caller.
                        Error.Log.ErrorLog.Instance.StartAddExceptionRecord(true, ex);
                        type = ConnectionType.NoInternet;
                    }                 
                }
            }
            return type;
        }
    }

    /// <summary>
    /// Owns one receiver registered on its context. Dispose unregisters it from that same context
    /// and is meant to run once, since the receiver reference is nulled at the end.
    /// </summary>
    public class NetworkTypeMonitoring:IDisposable
    {
        NetworkTypeReciever reciever;
        Android.Content.Context context;

        public event EventHandler<ConnectionType> ConnectionTypeChanged;
        protected void CallConnectionTypeChanged(ConnectionType type)
        {
            if (ConnectionTypeChanged != null)
                ConnectionTypeChanged(this, type);
        }
        


        public NetworkTypeMonitoring(Android.Content.Context context)
        {           
            this.context = context;
            reciever = new NetworkTypeReciever();
            reciever.ConnectionTypeChanged += OnConnectionTypeChanged;
            context.RegisterReceiver(reciever, new Android.Content.IntentFilter(Android.Net.ConnectivityManager.ConnectivityAction));
        }

        private void OnConnectionTypeChanged(object sender, EventArgs e)
        {
            // The type is read from the Device singleton's network manager, not from the instance
            // that created this monitor. Device must therefore be initialized by the time a
            // broadcast arrives.
            var type = Skeleton.Mobile.Framework.Device.Device.Instance.NetworkManager.GetCurrentConnectionType();
            CallConnectionTypeChanged(type);
        }
        
        public void Dispose()
        {
            // Detaching before unregistering stops a late broadcast from raising the event.
            reciever.ConnectionTypeChanged -= OnConnectionTypeChanged;
            context.UnregisterReceiver(reciever);
            reciever = null;
        }
    }

    [Android.Content.BroadcastReceiver()]
    class NetworkTypeReciever : Android.Content.BroadcastReceiver
    {
        public event EventHandler ConnectionTypeChanged;
        protected void CallConnectionTypeChanged()
        {
            if (ConnectionTypeChanged != null)
                ConnectionTypeChanged(this, EventArgs.Empty);
        }

        /// <summary>
        /// The intent is ignored, and subscribers recompute the state themselves.
        /// </summary>
        public override void OnReceive(Android.Content.Context context, Android.Content.Intent intent)
        {
            CallConnectionTypeChanged();
        }
    }
    

    public class UdpClientManager : AbsUdpClientManager
    {
        public System.Net.Sockets.UdpClient UdpClient { get; set; }

        /// <summary>
        /// The socket binds to the port at once, so a port already in use fails here rather than on
        /// the first send.
        /// </summary>
        public UdpClientManager(int port)
            :base(port)
        {
            UdpClient = new System.Net.Sockets.UdpClient(port);            
        }

        public UdpClientManager(int port, System.Text.Encoding encoding)
            : base(port, encoding)
        {
            UdpClient = new System.Net.Sockets.UdpClient(port);
        }

        public override int Send(byte[] dgram, int bytes, string ipAddress, int port )
        {
            // IPAddress.Parse accepts only numeric IPv4 or IPv6 text, so a host name throws
            // FormatException.
            System.Net.IPEndPoint endPoint = new System.Net.IPEndPoint(System.Net.IPAddress.Parse(ipAddress), port);            
            return UdpClient.Send(dgram, bytes, endPoint);
        }

        public override void StartReceive(object state)
        {
            // ReceiveMessage does not begin another receive, so continuous listening needs another
            // StartReceive after each datagram.
            UdpClient.BeginReceive(new AsyncCallback(ReceiveMessage), state);
        }
        
        public override void Dispose()
        {
            // The IsDisposed flag makes repeated Dispose calls do nothing, and it lets
            // ReceiveMessage skip work once the socket is closed.
            if (UdpClient != null && !IsDisposed)
            {
                UdpClient.Close();
                IsDisposed=true;
            }
        }

        protected virtual void ReceiveMessage(IAsyncResult ar)
        {
            System.Net.IPEndPoint ipEndPoint = null;
            try
            {
                if (!IsDisposed)
                {
                    // EndReceive fills ipEndPoint with the sender's address and port. These are
                    // passed on with the payload and with the state given to StartReceive.
                    byte[] receiveBytes = UdpClient.EndReceive(ar, ref ipEndPoint);
                    string ipAddress = ipEndPoint.Address.ToString();
                    ReceiveBody(ar.AsyncState, ipAddress, ipEndPoint.Port, receiveBytes);
                }
            }
            catch (ObjectDisposedException)
            {
                //It could be disposed during the async calls
            }
        }
    }
}
