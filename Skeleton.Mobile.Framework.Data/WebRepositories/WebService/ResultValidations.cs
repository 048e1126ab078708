/*
 * Maps exceptions from SOAP calls to the exception types the rest of the app acts on. A
 * WebException becomes NetworkConnectionError, certain fault texts or codes become
 * VerificationException or ServiceUnavailableException, and anything else passes through
 * unchanged.
 */
using Skeleton.Mobile.Framework.Data.Models.Exceptions;
using Skeleton.Mobile.Framework.Device.Exceptions;
using System;
using System.Net;
using System.Security;
using System.ServiceModel;

namespace Skeleton.Mobile.Framework.Data.WebRepositories.WebService
{
    public class ResultValidations
    {
        /// <summary>
        /// An error takes priority over the cancelled flag. A cancellation on its own is reported
        /// as a lost connection, and when there is neither an error nor a cancellation the result
        /// is null.
        /// </summary>
        public Exception CheckWebServiceResult(Exception error, bool cancelled)
        {
            if (error == null && cancelled == false)
            {
                return null;
            }

            if (error != null)
            {
                return CheckWebServiceResult(error);
            }

            if (cancelled)
            {
                return new ConnectionLostError("Connection lost", WebExceptionStatus.ConnectFailure);
            }

            return null;
        }

        public Exception CheckWebServiceResult(Exception error)
        {
            if (error is WebException)
            {
                return new NetworkConnectionError(error);
            }

            if (error is FaultException fex)
            {
                // Both server texts are matched as substrings of the fault message, so these
                // branches depend on the server's exact wording. Either match returns a
                // VerificationException that carries the server message.
                if (error.Message.Contains("Nemáte oprávnění"))
                {
                    return new VerificationException(error.Message);
                }
                else if (error.Message.Contains("Uživatel byl odhlášen"))
                {
                    return new VerificationException(error.Message);
                }
                else if(fex.Code.Name.Contains("InternalServiceFault"))
                {
                    return new ServiceUnavailableException(error.Message);
                }
            }

            // Other exceptions, and faults that match none of the rules, come back as the same
            // object.
            return error;
        }
    }
}
