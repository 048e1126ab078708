/*
 * Declares the error events every manager exposes. AbsManager.ConnectToManager and
 * DisconnectFromManager use it to subscribe to any manager without knowing its concrete type.
 */
using System;
using Skeleton.Mobile.Framework.Data.Models.Exceptions;
using Skeleton.Mobile.Framework.Tools.Nullable;

namespace Skeleton.Mobile.Framework.Data.Manager {

    #region Enums, delegates, events
    /// <summary>
    /// Sender-less delegate, so handlers of these events receive only the exception.
    /// </summary>
    public delegate void ExceptionHandler(Exception ex);
    #endregion

    public interface IManager {

        event ExceptionHandler AuthenticationError;
        /// <summary>
        /// Carries no exception; AbsManager raises it with a null sender and null arguments.
        /// </summary>
        event EventHandler NetworkNotAvailable;
        event ExceptionHandler NetworkError;
        event ExceptionHandler DatabaseError;
        event ExceptionHandler UnknowError;
        event EventHandler<Exception> ValidationFailed;
        event EventHandler<BluetoothException> BluetoothCommunicationFailed;
        event EventHandler<BadContentFormatException> ServerError;
        event EventHandler<ServiceUnavailableException> ServerUnavailableError;
        event EventHandler<InternalServerErrorException> InternalServerError;
        /// <summary>
        /// The qualified name is the model ValidationException, a different type from the
        /// web-service one reported through ValidationFailed.
        /// </summary>
        event EventHandler<Models.Exceptions.ValidationException> ValidationError;
        event EventHandler<WarningException> WarningError;
        event EventHandler<UserLoggedOutException> UserLoggedOutError;
    }
}
