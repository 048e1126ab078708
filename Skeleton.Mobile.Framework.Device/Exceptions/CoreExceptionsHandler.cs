/*
 * Decides which exceptions mean that the network is not available; platforms add their own.
 */
using System;
using System.Net;
using System.Net.Sockets;

namespace Skeleton.Mobile.Framework.Device.Exceptions
{
    public class CoreExceptionsHandler
    {
        public virtual bool ExceptionIsNetworkNotAvailable(Exception ex)
        {
            if (ex is WebException webEx)
            {
                // Only these four WebException statuses count as no network. Any other status,
                // such as ProtocolError, returns false.
                return webEx.Status == WebExceptionStatus.ConnectFailure || webEx.Status == WebExceptionStatus.NameResolutionFailure
                    || webEx.Status == WebExceptionStatus.Timeout || webEx.Status == WebExceptionStatus.ConnectionClosed;
            }
            // A NetworkConnectionError with a status code means the server answered, so it does
            // not count. One built from an inner exception has no status code and does count.
            return (ex is NetworkConnectionError networkError && networkError.StatusCode == null) || ex is ConnectionLostError || ex is SocketException;
        }
    }
}
