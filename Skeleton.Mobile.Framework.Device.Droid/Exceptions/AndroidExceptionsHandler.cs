/*
 * Decides, for Android, whether an exception means the network cannot be reached. It extends the
 * shared base check with Java networking and IO exceptions and unwraps an HttpRequestException to
 * judge its inner cause.
 */
using Skeleton.Mobile.Framework.Device.Exceptions;
using System;
using System.Net;
using System.Net.Http;

namespace Skeleton.Mobile.Framework.Device.Droid.Exceptions
{
    class AndroidExceptionsHandler : CoreExceptionsHandler
    {        
        public override bool ExceptionIsNetworkNotAvailable(Exception ex)
        {
            // The base answer is taken first but can be overridden below. A 401 or 403 response,
            // or a wrapped inner exception, returns before this value is used.
            bool result = base.ExceptionIsNetworkNotAvailable(ex);

            if (ex is WebException webEx)
            {
                if (webEx.Response is HttpWebResponse response)
                {
                    // A server that answered Forbidden or Unauthorized was reached, so this
                    // returns false even if the base check said the network is missing.
                    if (response.StatusCode == HttpStatusCode.Forbidden || response.StatusCode == HttpStatusCode.Unauthorized)
                    {
                        return false;
                    }
                }                                
            }

            if (ex is HttpRequestException && ex.InnerException != null)
            {
                // Only the inner exception is judged here. An HttpRequestException with no inner
                // exception falls through to the checks below.
                return ExceptionIsNetworkNotAvailable(ex.InnerException);
            }


            if (!result)
            {
                // ConnectException, SocketException and SocketTimeoutException all derive from
                // Java's IOException, so any Java IO failure counts as no network.
                result = ex is Java.Net.ConnectException ||
                         ex is Java.Net.SocketException ||
                         ex is Java.Net.SocketTimeoutException ||
                         ex is Java.IO.IOException;                        
            }            
            return result;
        }
    }
}
