/*
 * Base for managers that turns a caught exception into one typed event plus an error log record.
 * HandleException tests exception kinds in a fixed order: network outage first, then the known
 * framework and model exceptions, then database, bad content format, verification and finally
 * unknown. Every raising helper takes a callEvents flag, so callers can log a failure without
 * notifying listeners. ConnectToManager subscribes to another manager's events and re-raises them
 * as this manager's own. Each connect needs a matching DisconnectFromManager, because subscribing
 * the same handler twice makes C# call it twice.
 */
using Skeleton.Mobile.Framework.Data.Models.Exceptions;
using Skeleton.Mobile.Framework.Data.WebRepositories.WebService;
using Skeleton.Mobile.Framework.Device;
using Skeleton.Mobile.Framework.Error.Log;
using Skeleton.Mobile.Framework.Tools.Nullable;
using System;
using System.Security;
using System.Threading.Tasks;
using ValidationException = Skeleton.Mobile.Framework.Data.WebRepositories.WebService.ValidationException;

namespace Skeleton.Mobile.Framework.Data.Manager {
    public class AbsManager : IManager {
        private const int StatusNameResolutionFailure = 1;

        /// <summary>
        /// Raised for VerificationException through CallAuthenticationError, which is virtual so a
        /// subclass can change how authentication failures are reported.
        /// </summary>
        public event ExceptionHandler AuthenticationError;
        protected virtual void CallAuthenticationError(Exception ex, bool callEvents) {
            if (callEvents) AuthenticationError?.Invoke(ex);
        }

        public event EventHandler NetworkNotAvailable;
        protected void CallNetworkNotAvailable(bool callEvents) {
            // Invoked with a null sender and null EventArgs, so handlers must not read either.
            if (callEvents) NetworkNotAvailable?.Invoke(null, null);
        }

        /// <summary>
        /// In this class it is raised only when forwarded from a connected manager. HandleException
        /// reports outages as NetworkNotAvailable instead.
        /// </summary>
        public event ExceptionHandler NetworkError;
        protected void CallNetworkError(Exception ex, bool callEvents) {
            if (callEvents) NetworkError?.Invoke(ex);
        }

        /// <summary>
        /// Raised when CheckDatabaseException returns true, which the base implementation never
        /// does, or when forwarded from a connected manager.
        /// </summary>
        public event ExceptionHandler DatabaseError;
        protected void CallDatabaseError(Exception ex, bool callEvents) {
            if (callEvents) DatabaseError?.Invoke(ex);
        }

        /// <summary>
        /// Catch-all for exceptions that match no other kind; such exceptions are also logged with
        /// their full exception record.
        /// </summary>
        public event ExceptionHandler UnknowError;
        protected void CallUnknowError(Exception ex, bool callEvents) {
            if (callEvents) UnknowError?.Invoke(ex);
        }

        /// <summary>
        /// Carries the web-service ValidationException named by the using alias, typed as plain
        /// Exception. The model ValidationException goes to ValidationError instead.
        /// </summary>
        public event EventHandler<Exception> ValidationFailed;
        private void OnValidationFailed(Exception e, bool callEvents) {
            if (callEvents) ValidationFailed?.Invoke(this, e);
        }

        public event EventHandler<WarningException> WarningError;
        private void OnWarningException(WarningException e, bool callEvents) {
            if (callEvents) WarningError?.Invoke(this, e);
        }

        /// <summary>
        /// Also receives BluetoothException subclasses such as TimeoutBluetoothException, because
        /// the type test matches derived types.
        /// </summary>
        public event EventHandler<BluetoothException> BluetoothCommunicationFailed;
        private void OnBluetoothCommunicationFailed(BluetoothException e, bool callEvents) {
            if (callEvents) BluetoothCommunicationFailed?.Invoke(this, e);
        }

        /// <summary>
        /// Raised for BadContentFormatException, which is tested in the fallback chain and so is
        /// logged with the full exception record.
        /// </summary>
        public event EventHandler<BadContentFormatException> ServerError;
        private void OnServerError(BadContentFormatException ex, bool callEvents) {
            if (callEvents) ServerError?.Invoke(this, ex);
        }

        public event EventHandler<ServiceUnavailableException> ServerUnavailableError;
        private void OnServiceUnavailableException(ServiceUnavailableException ex, bool callEvents) {
            if (callEvents) ServerUnavailableError?.Invoke(this, ex);
        }

        public event EventHandler<Models.Exceptions.InternalServerErrorException> InternalServerError;
        private void OnInternalServerError(Models.Exceptions.InternalServerErrorException ex, bool callEvents) {
            if (callEvents) InternalServerError?.Invoke(this, ex);
        }

        public event EventHandler<Models.Exceptions.ValidationException> ValidationError;
        private void OnValidationError(Models.Exceptions.ValidationException ex, bool callEvents) {
            if (callEvents) ValidationError?.Invoke(this, ex);
        }

        public event EventHandler<UserLoggedOutException> UserLoggedOutError;
        private void OnUserLoggedOutError(UserLoggedOutException ex, bool callEvents) {
            if (callEvents) UserLoggedOutError?.Invoke(this, ex);
        }

        /// <summary>
        /// Sends a non-null exception to exactly one event and then awaits one error log record; a
        /// null exception does nothing. The events are raised before the first await, so listeners
        /// run synchronously with the caller.
        /// </summary>
        protected virtual async Task HandleException(Exception ex, bool callErrorEvents = true) {
            if (ex != null) {
                bool exceptionInvocated = false;

                // The outage test comes first, so an outage exception is reported as
                // NetworkNotAvailable even if it is also one of the types below.
                if (ExceptionIsNetworkNotAvailable(ex)) {
                    CallNetworkNotAvailable(callErrorEvents);
                    exceptionInvocated = true;
                }
                else if (ex is ValidationException) {
                    OnValidationFailed(ex, callErrorEvents);
                    exceptionInvocated = true;
                }
                else if (ex is BluetoothException) {
                    OnBluetoothCommunicationFailed(ex as BluetoothException, callErrorEvents);
                    exceptionInvocated = true;
                }
                else if (ex is WarningException warningException) {
                    OnWarningException(warningException, callErrorEvents);
                    exceptionInvocated = true;
                }
                else if (ex is ServiceUnavailableException) {
                    OnServiceUnavailableException(ex as ServiceUnavailableException, callErrorEvents);
                    exceptionInvocated = true;
                }
                else if (ex is Models.Exceptions.InternalServerErrorException) {
                    OnInternalServerError(ex as Models.Exceptions.InternalServerErrorException, callErrorEvents);
                    exceptionInvocated = true;
                }
                else if (ex is Models.Exceptions.ValidationException localValidationException) {
                    OnValidationError(localValidationException, callErrorEvents);
                    exceptionInvocated = true;
                }
                else if (ex is UserLoggedOutException localException) {
                    OnUserLoggedOutError(localException, callErrorEvents);
                    exceptionInvocated = true;
                }

                // Expected kinds are logged from their message and simplified stack trace. A
                // message containing "viz inner exception" gets the full exception record instead,
                // the same as unrecognised kinds.
                if (exceptionInvocated) {
                    if (ex.Message.Contains("viz inner exception"))
                        await ErrorLog.Instance.AddExceptionRecord(true, ex);
                    else
                        await ErrorLog.Instance.AddExceptionRecord(false, string.Empty, Device.Device.SimplifyStackTrace(ex.StackTrace), ex.Message);
                }
                else {
                    // Kinds not matched above land here. The database test runs first and only
                    // passes when a subclass overrides CheckDatabaseException.
                    if (CheckDatabaseException(ex))
                        CallDatabaseError(ex, callErrorEvents);
                    else if (ex is BadContentFormatException)
                        OnServerError(ex as BadContentFormatException, callErrorEvents);
                    else if (ex is VerificationException)
                        CallAuthenticationError(ex, callErrorEvents);
                    else
                        CallUnknowError(ex, callErrorEvents);

                    // Every exception on this path is logged with its full exception record,
                    // whichever event was chosen.
                    await ErrorLog.Instance.AddExceptionRecord(true, ex);
                }
            }
        }

        /// <summary>
        /// Hook for subclasses to classify storage exceptions. Returning true sends the exception
        /// to DatabaseError ahead of the bad-content, verification and unknown checks.
        /// </summary>
        protected virtual bool CheckDatabaseException(Exception ex) {
            return false;
        }


        /// <summary>
        /// Starts HandleException without awaiting it, for synchronous callers. The events have
        /// already fired when this returns, but the log write may still be pending.
        /// </summary>
        protected void StartHandleException(Exception ex, bool callErrorEvents = true) {
            HandleException(ex, callErrorEvents);
        }

        /// <summary>
        /// Zkontroluje, zda je exception je tipu, ktery se vyskytuje jen pri nedostupnosti site.
        /// </summary>
        private bool ExceptionIsNetworkNotAvailable(Exception ex) {
            // The device exceptions handler decides what counts as an outage. Every test is also
            // logged as an Info record with the type, HRESULT, help link, message and result,
            // without awaiting.
            bool retValue = Device.Device.Instance.ExceptionsHandler.ExceptionIsNetworkNotAvailable(ex);
            ErrorLog.Instance.StartAddRecord(ErrorTypes.Info, $"Exception is {ex.GetType()}, with HRESULT {ex.HResult}, HelpLink {ex.HelpLink} and message {ex.Message}. Output - {retValue}", false);

            return retValue;
        }


        /// <summary>
        /// Forwards each listed event of the child with callEvents true. Whether anything arrives
        /// therefore depends only on the child's own callEvents flag.
        /// </summary>
        public virtual void ConnectToManager(IManager manager) {
            manager.AuthenticationError += Manager_AuthenticationError;
            manager.BluetoothCommunicationFailed += Manager_BluetoothCommunicationFailed;
            manager.DatabaseError += Manager_DatabaseError;
            manager.NetworkError += Manager_NetworkError;
            manager.NetworkNotAvailable += Manager_NetworkNotAvailable;
            manager.UnknowError += Manager_UnknowError;
            manager.ValidationFailed += Manager_ValidationFailed;
            manager.ServerError += Manager_ServerError;
            manager.InternalServerError += Manager_IntenalServerError;
            manager.ValidationError += Manager_ValidationError;
            manager.UserLoggedOutError += Manager_UserLoggedOutError;
            manager.WarningError += Manager_WarningError;
            manager.ServerUnavailableError += Manager_ServerUnavailableError;
        }

        /// <summary>
        /// Each forwarding handler ignores the child's sender. Events that carry a sender are
        /// re-raised with this manager as sender, so listeners cannot tell which child failed.
        /// </summary>
        private void Manager_UserLoggedOutError(object sender, UserLoggedOutException e) {
            OnUserLoggedOutError(e, true);
        }

        private void Manager_WarningError(object sender, WarningException e) {
            OnWarningException(e, true);
        }

        private void Manager_ServerUnavailableError(object sender, ServiceUnavailableException e) {
            OnServiceUnavailableException(e, true);
        }

        private void Manager_ValidationError(object sender, Models.Exceptions.ValidationException e) {
            OnValidationError(e, true);
        }

        private void Manager_ServerError(object sender, BadContentFormatException e) {
            OnServerError(e, true);
        }

        private void Manager_IntenalServerError(object sender, Models.Exceptions.InternalServerErrorException e) {
            OnInternalServerError(e, true);
        }

        private void Manager_DatabaseError(Exception ex) {
            CallDatabaseError(ex, true);
        }

        private void Manager_ValidationFailed(object sender, Exception e) {
            OnValidationFailed(e, true);
        }

        private void Manager_UnknowError(Exception ex) {
            CallUnknowError(ex, true);
        }

        private void Manager_NetworkNotAvailable(object sender, EventArgs e) {
            CallNetworkNotAvailable(true);
        }

        private void Manager_NetworkError(Exception ex) {
            CallNetworkError(ex, true);
        }

        private void Manager_BluetoothCommunicationFailed(object sender, BluetoothException e) {
            OnBluetoothCommunicationFailed(e, true);
        }

        private void Manager_AuthenticationError(Exception ex) {
            CallAuthenticationError(ex, true);
        }

        /// <summary>
        /// Removes exactly the handlers ConnectToManager added. Removing a handler that was never
        /// added has no effect in C#, so an extra call changes nothing.
        /// </summary>
        public virtual void DisconnectFromManager(IManager manager) {
            manager.AuthenticationError -= Manager_AuthenticationError;
            manager.BluetoothCommunicationFailed -= Manager_BluetoothCommunicationFailed;
            manager.DatabaseError -= Manager_DatabaseError;
            manager.NetworkError -= Manager_NetworkError;
            manager.NetworkNotAvailable -= Manager_NetworkNotAvailable;
            manager.UnknowError -= Manager_UnknowError;
            manager.ValidationFailed -= Manager_ValidationFailed;
            manager.ServerError -= Manager_ServerError;
            manager.InternalServerError -= Manager_IntenalServerError;
            manager.ValidationError -= Manager_ValidationError;
            manager.UserLoggedOutError -= Manager_UserLoggedOutError;
            manager.WarningError -= Manager_WarningError;
            manager.ServerUnavailableError -= Manager_ServerUnavailableError;
        }
    }
}
