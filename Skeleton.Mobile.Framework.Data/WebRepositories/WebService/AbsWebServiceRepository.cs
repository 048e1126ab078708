/*
 * Base class for repositories that call a WCF SOAP client. The constructor builds the client,
 * points it at the configured endpoint, logs that URL and picks up the device authentication and a
 * validations object. Derived repositories wrap each call in CallWSSafety, which logs the start
 * and the completion through ErrorLog. If the call fails, it rethrows the exception that
 * ResultValidations maps the failure to. Dispose and the finalizer (which Dispose suppresses) both
 * leave the closing of the client to the subclass's CloseService.
 */
using Skeleton.Mobile.Framework.Device;
using Skeleton.Mobile.Framework.Device.Security;
using System;
using System.Diagnostics;
using System.Runtime.CompilerServices;
using System.ServiceModel;
using System.ServiceModel.Channels;
using System.Threading.Tasks;

namespace Skeleton.Mobile.Framework.Data.WebRepositories.WebService
{
    public abstract class AbsWebServiceRepository<Sevice, Validations, TChanel> : IDisposable
        where Sevice : ClientBase<TChanel>, new()
        where Validations : ResultValidations, new()
        where TChanel : class
    {
        /// <summary>
        /// The client proxy is created once per repository, and the constructor may replace its
        /// endpoint address.
        /// </summary>
        protected Sevice service;
        protected AbsAuthentication authentication;
        protected Validations validations;

        /// <summary>
        /// Subclasses close the client here; Dispose calls this only while service is non-null.
        /// </summary>
        protected abstract Task CloseService();

        public AbsWebServiceRepository(WebServiceConfiguration configuration)
        {
            service = CreateService();
            // With a null configuration the client keeps the address it was created with.
            if (configuration != null)
            {
                service.Endpoint.Address = new EndpointAddress(configuration.SelectedWebService.URL);
            }

            // This is logged after the address is set, so the record shows the URL the calls will
            // actually use.
            Error.Log.ErrorLog.Instance.StartAddRecord(Error.Log.ErrorTypes.Unknown, "SOAP service URL: " + service.Endpoint.Address.Uri.ToString());
            authentication = Device.Device.Instance.Authentication;
            validations = new Validations();
            WorkStopwatch = new Stopwatch();
        }

        protected virtual Sevice CreateService()
        {
            return new Sevice();
        }

        ~AbsWebServiceRepository()
        {
            Dispose();
        }

        /// <summary>
        /// Because this is async void, callers cannot await the close, and Dispose returns as soon
        /// as CloseService first yields.
        /// </summary>
        public async void Dispose()
        {
            GC.SuppressFinalize(this);
            if (service != null)
            {
                await CloseService();
            }
        }

        /// <summary>
        /// This overload does no output logging. CallerMemberName fills functionName with the name
        /// of the calling repository method, which then appears in the log records.
        /// </summary>
        protected async Task<T> CallWSSafety<T>(string logInputParameters, Func<Task<T>> wsFunction, [CallerMemberName]string functionName = "")
        {
            return await CallWSSafety(logInputParameters, wsFunction, null, functionName);
        }

        /// <summary>
        /// Logs a start record and awaits wsFunction. It then logs a completion record holding the
        /// text from logOutputFunction, or an empty string when the result is null or no formatter
        /// was given.
        /// </summary>
        protected async Task<T> CallWSSafety<T>(string logInputParameters, Func<Task<T>> wsFunction, Func<T, string> logOutputFunction, [CallerMemberName]string functionName = "")
        {
            await Error.Log.ErrorLog.Instance.AddRecord(Error.Log.ErrorTypes.Unknown, logInputParameters, "WS function started - " + functionName);
            try
            {
                var result = await wsFunction();
                string logOutput = string.Empty;
                if (result != null && logOutputFunction != null)
                {
                    logOutput = logOutputFunction(result);
                }

                await Error.Log.ErrorLog.Instance.AddRecord(Error.Log.ErrorTypes.Unknown, logOutput, "WS function completed - " + functionName);

                return result;
            }
            catch (Exception ex)
            {
                await Error.Log.ErrorLog.Instance.AddRecord(Error.Log.ErrorTypes.ServiceError, "WS function failed - " + functionName);
                // The caught exception is replaced by whatever CheckWebServiceResult maps it to;
                // for example, a WebException becomes a NetworkConnectionError. Exceptions with no
                // mapping are thrown again as the same object.
                throw validations.CheckWebServiceResult(ex);
            }
        }

        protected DateTime LoadDateTime(DateTime input)
        {
            // The conversion follows DateTimeKind: Local and Unspecified values are treated as
            // local time and shifted to UTC, and Utc values come back unchanged.
            return input.ToUniversalTime();
        }

        protected DateTime? LoadDateTime(DateTime? input)
        {
            if (input == null)
            {
                return null;
            }

            // Null passes through as null; any other value gets the same UTC conversion.
            return LoadDateTime((DateTime)input);
        }

        protected Binding GetCurrentBinding(string URL)
        {
            // Any URL containing "https" anywhere gets a custom binding with text encoding and an
            // HTTPS transport. Its buffer size and received-message limit are raised to
            // int.MaxValue. All other URLs get a default BasicHttpBinding.
            if (URL.Contains("https"))
            {
                var binding = new CustomBinding();
                binding.Elements.Add(new TextMessageEncodingBindingElement());
                var httpsBindingElement = new HttpsTransportBindingElement();
                httpsBindingElement.MaxBufferSize = int.MaxValue;
                httpsBindingElement.MaxReceivedMessageSize = int.MaxValue;
                binding.Elements.Add(httpsBindingElement);

                return binding;
            }
            else
            {
                return new BasicHttpBinding();
            }
        }

        /// <summary>
        /// The stopwatch is created in the constructor and never started here, so any timing is up
        /// to the callers.
        /// </summary>
        public Stopwatch WorkStopwatch { get; private set; }
    }
}
