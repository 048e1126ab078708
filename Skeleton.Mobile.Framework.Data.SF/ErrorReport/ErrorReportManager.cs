/*
 * Sends an error report to the error-report service (SOAP 1.1 on the configured
 * ErrorReportWebServiceConfiguration endpoint): the user's description and e-mail, the app
 * signature and, when asked, the whole error log. True when the service accepted it; errors go
 * through HandleException and give false.
 */
using System;
using System.ServiceModel;
using System.Threading.Tasks;
using Skeleton.Mobile.Framework.Data.Configuration;
using Skeleton.Mobile.Framework.Data.Manager;
using Skeleton.Mobile.Framework.Data.SF.Notification;
using Skeleton.Mobile.Framework.Data.WebRepositories.WebService;
using Skeleton.Mobile.Framework.Error.Log;

namespace Skeleton.Mobile.Framework.Data.SF.ErrorReport
{
    /// <summary>
    /// A new web repository is built from the factory's error-report configuration on every
    /// SendReport and disposed after that one call, so no SOAP client is kept between reports.
    /// </summary>
    public class ErrorReportManager : AbsManager
    {
        private readonly AbsConfigurationFactory factory;

        public ErrorReportManager(AbsConfigurationFactory factory)
        {
            this.factory = factory;
        }

        public async Task<bool> SendReport(string description, string email, bool attachLog)
        {
            try
            {
                // With attachLog false the log stays null, so no log is sent and the repository
                // describes it as "log=no" instead of giving a length.
                string log = attachLog ? await ErrorLog.Instance.LoadAllRecords() : null;
                string appSignature = Device.Device.Instance.CurrentAppManager.AppSignature;
                // The using block disposes the repository whether the call returns or throws; a
                // thrown exception then goes on to the catch below.
                using (var repository = new ErrorReportWebRepository(factory.ErrorReportWebServiceConfiguration))
                {
                    return await repository.SendErrorReport(appSignature, description, email, log);
                }
            }
            catch (Exception ex)
            {
                // Failures from loading the log, reading the app signature or the service call all
                // end here, so callers get false instead of an exception.
                await HandleException(ex);
                return false;
            }
        }
    }

    /// <summary>
    /// WCF builds the SOAP action and message namespaces from this contract namespace, so it has to
    /// match the service's.
    /// </summary>
    [ServiceContract(Namespace = "http://app.vendor.example/")]
    internal interface IReportError
    {
        /// <summary>
        /// For a Task-returning operation WCF drops the "Async" suffix, so the operation on the
        /// wire is SendErrorReport.
        /// </summary>
        [OperationContract]
        Task<bool> SendErrorReportAsync(string appSignature, string description, string email, string log);
    }

    internal class ReportErrorClient : ClientBase<IReportError>
    {
        /// <summary>
        /// The repository replaces this address with the configured one.
        /// </summary>
        public ReportErrorClient() : base(new BasicHttpBinding(), new EndpointAddress("http://localhost/"))
        {
        }

        public IReportError Service => Channel;
    }

    internal class ErrorReportWebRepository : AbsWebServiceRepository<ReportErrorClient, ResultValidations, IReportError>
    {
        public ErrorReportWebRepository(WebServiceConfiguration configuration) : base(configuration)
        {
        }

        public Task<bool> SendErrorReport(string appSignature, string description, string email, string log)
        {
            // The input text gives only the log's length, e.g. "log=1200 chars", and never its
            // body; the bool result is described as "True" or "False".
            return CallWSSafety($"appSignature={appSignature}, email={email}, log={(log == null ? "no" : log.Length + " chars")}",
                () => service.Service.SendErrorReportAsync(appSignature, description, email, log), result => result.ToString());
        }

        protected override Task CloseService()
        {
            // SoapClient.Close aborts the client instead when it is faulted or when closing
            // throws.
            SoapClient.Close(service);
            return Task.CompletedTask;
        }
    }
}
