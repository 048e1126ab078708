using System;
using System.Net;

namespace Skeleton.Mobile.Framework.Device.Exceptions
{
    /// <summary>
    /// A call could not reach the server, or the server refused the request.
    /// </summary>
    public class NetworkConnectionError : Exception
    {
        public HttpStatusCode? StatusCode { get; }

        public NetworkConnectionError(Exception inner) : base(inner?.Message, inner)
        {
        }

        public NetworkConnectionError(string message, HttpStatusCode status) : base(message)
        {
            StatusCode = status;
        }
    }

    /// <summary>
    /// The connection was lost during a call.
    /// </summary>
    public class ConnectionLostError : Exception
    {
        public WebExceptionStatus Status { get; }

        public ConnectionLostError(string message, WebExceptionStatus status) : base(message)
        {
            Status = status;
        }
    }
}
