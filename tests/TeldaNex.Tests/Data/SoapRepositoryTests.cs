/*
 * Tests the framework's SOAP side: error reports sent through ErrorReportManager and read back
 * from report files the stub server writes to its state folder, a SOAP fault from a service
 * without the called operation, the mapping of failures to exceptions, the joining of validation
 * messages, and the closing of a disposed web service repository. The shared ErrorLog serves both
 * as content attached to a report and as the record of each call's start, completion or failure.
 */
using System;
using System.IO;
using System.Linq;
using System.Net;
using System.Security;
using System.ServiceModel;
using System.Threading.Tasks;
using Skeleton.Mobile.Framework.Data.Models.Exceptions;
using Skeleton.Mobile.Framework.Data.SF.ErrorReport;
using Skeleton.Mobile.Framework.Data.WebRepositories.SkeletonWebService;
using Skeleton.Mobile.Framework.Data.WebRepositories.WebService;
using Skeleton.Mobile.Framework.Device.Exceptions;
using Skeleton.Mobile.Framework.Error.Log;
using TeldaNex.Tests.Support;
using Xunit;

namespace TeldaNex.Tests.Data
{
    [Collection("server")]
    public class SoapRepositoryTests
    {
        private readonly ServerFixture server;
        private readonly TestConfigurationFactory factory;

        public SoapRepositoryTests(ServerFixture server)
        {
            this.server = server;
            factory = TestConfigurationFactory.On(server.Address);
        }

        private string Report(string description)
        {
            // Single throws when no report or more than one holds the description line, so each
            // description must be unique among the reports in the state folder.
            return Directory.GetFiles(Path.Combine(server.StateFolder, "reports")).Select(File.ReadAllText).Single(text => text.Contains("description: " + description));
        }

        [Fact]
        public async Task ErrorReportReachesTheConfiguredServiceWithTheLogWhenChosen()
        {
            // Clearing the log first makes the added line the marker that tells a report with the
            // log from one without it.
            await ErrorLog.Instance.ClearLog();
            await ErrorLog.Instance.AddRecord(ErrorTypes.Info, "F16 log line");
            var manager = new ErrorReportManager(factory);

            // The last argument decides whether the log is attached; the asserts below tell the
            // two reports apart by the marker line.
            Assert.True(await manager.SendReport("F16 bez logu", "a@example.org", false));
            Assert.True(await manager.SendReport("F16 s logem", "jan@example.org", true));

            Assert.DoesNotContain("F16 log line", Report("F16 bez logu"));
            var report = Report("F16 s logem");
            Assert.Contains("email: jan@example.org", report);
            Assert.Contains("F16 log line", report);
            // The report carries the signature of the shared device's app manager.
            Assert.Contains("appSignature: " + TestDevice.Shared.CurrentAppManager.AppSignature, report);

            var log = await ErrorLog.Instance.LoadAllRecords();
            // The log records the SOAP URL built from the fixture's address.
            Assert.Contains($"SOAP service URL: {server.Address}/ReportError/ReportError.svc", log);
            Assert.Contains("WS function started - SendErrorReport", log);
            Assert.Contains("WS function completed - SendErrorReport", log);
        }

        [Fact]
        public async Task ServerFaultFailsTheCallAndReachesTheManagerUnmapped()
        {
            // The selected service is changed in place, so its URL is restored in finally whatever
            // the outcome.
            var service = factory.ErrorReportWebServiceConfiguration.SelectedWebService;
            string url = service.URL;
            // The notification service has no SendErrorReport, so the server answers a SOAP fault.
            service.URL = server.Address + "/api/ApplicationWebservice.svc";
            try
            {
                var manager = new ErrorReportManager(factory);
                Exception seen = null;
                // UnknowError receives the exception as it came from the service, which the test
                // expects to be the raw FaultException.
                manager.UnknowError += e => seen = e;

                // The fault makes SendReport return false, and the failure is logged.
                Assert.False(await manager.SendReport("F9 fault", "a@example.org", false));
                Assert.Contains("Neznámá operace: SendErrorReport", Assert.IsAssignableFrom<FaultException>(seen).Message);
                Assert.Contains("WS function failed - SendErrorReport", await ErrorLog.Instance.LoadAllRecords());
            }
            finally
            {
                service.URL = url;
            }
        }

        [Fact]
        public void FailuresMapToTheExceptionsTheAppActsOn()
        {
            var rules = new ResultValidations();
            // A WebException maps to NetworkConnectionError, the two permission and logout fault
            // texts to VerificationException, the InternalServiceFault code to
            // ServiceUnavailableException, and any other fault comes back as the same instance.
            Assert.IsType<NetworkConnectionError>(rules.CheckWebServiceResult(new WebException("down")));
            Assert.IsType<VerificationException>(rules.CheckWebServiceResult(new FaultException("Nemáte oprávnění k akci")));
            Assert.IsType<VerificationException>(rules.CheckWebServiceResult(new FaultException("Uživatel byl odhlášen")));
            Assert.IsType<ServiceUnavailableException>(rules.CheckWebServiceResult(new FaultException(new FaultReason("x"), new FaultCode("InternalServiceFault"), null)));
            var other = new FaultException("Jiná chyba");
            Assert.Same(other, rules.CheckWebServiceResult(other));

            // With a null error, the flag decides between no error and ConnectionLostError; a
            // WebException stays NetworkConnectionError with the flag set.
            Assert.Null(rules.CheckWebServiceResult(null, false));
            Assert.IsType<ConnectionLostError>(rules.CheckWebServiceResult(null, true));
            Assert.IsType<NetworkConnectionError>(rules.CheckWebServiceResult(new WebException(), true));
        }

        [Fact]
        public void ValidationMessagesJoinLocalizedOrServerTexts()
        {
            var validation = new SkeletonValidation();
            // An empty message list gives no error.
            Assert.Null(validation.CheckWebServiceResult(new ValidateMessage[0]));

            var error = validation.CheckWebServiceResult(new[]
            {
                new ValidateMessage { ResourceName = "Cancel", DisplayName = "not used" },
                new ValidateMessage { ResourceName = "", DisplayName = "Pole je povinné" }
            });
            // A resource name is resolved to its localized text and the display name is ignored;
            // an empty resource name falls back to the display name; every message, the last
            // included, ends in CRLF.
            Assert.Equal("Zrušit\r\nPole je povinné\r\n", error.Message);
        }

        /// <summary>
        /// A one-operation contract only so that a ClientBase and a repository can be built; the
        /// test never calls it.
        /// </summary>
        [ServiceContract]
        public interface IProbe
        {
            [OperationContract]
            Task<bool> PingAsync();
        }

        public class ProbeClient : ClientBase<IProbe>
        {
            public ProbeClient() : base(new BasicHttpBinding(), new EndpointAddress("http://127.0.0.1/probe.svc"))
            {
            }
        }

        private class ProbeRepository : AbsWebServiceRepository<ProbeClient, ResultValidations, IProbe>
        {
            /// <summary>
            /// Static and incremented with Interlocked because a finalizer runs CloseService on the
            /// finalizer thread.
            /// </summary>
            public static int Closed;

            public ProbeRepository() : base(null)
            {
            }

            protected override Task CloseService()
            {
                System.Threading.Interlocked.Increment(ref Closed);
                return Task.CompletedTask;
            }
        }

        /// <summary>
        /// NoInlining keeps the repository in this method's own frame, so after it returns nothing
        /// holds it and the collection below can finalize it.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        private static void UseAndDispose()
        {
            new ProbeRepository().Dispose();
        }

        [Fact]
        public void DisposedRepositoryIsNotClosedAgainWhenCollected()
        {
            UseAndDispose();
            GC.Collect();
            GC.WaitForPendingFinalizers();
            // One close: Dispose closed the service once and finalizing the collected object did
            // not close it again.
            Assert.Equal(1, ProbeRepository.Closed);
        }
    }
}
