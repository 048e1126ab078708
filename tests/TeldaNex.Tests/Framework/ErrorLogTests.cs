/*
 * Tests the process-wide ErrorLog and the TimeMeasurement that writes into it. The constructor
 * selects the shared device first. The first test checks that plain records and exception records,
 * including the inner exception's message, show up in the loaded text and are gone after ClearLog.
 * The second test clears the log, then checks the log again for up to about a second until the
 * "Total time" summary that disposing a measurement writes has arrived.
 */
using System;
using System.Threading.Tasks;
using Skeleton.Mobile.Framework.Error.Log;
using Skeleton.Mobile.Framework.Error.Performance;
using TeldaNex.Tests.Support;
using Xunit;

namespace TeldaNex.Tests.Framework
{
    public class ErrorLogTests
    {
        public ErrorLogTests()
        {
            _ = TestDevice.Shared;
        }

        [Fact]
        public async Task RecordsExceptionsAndClears()
        {
            var log = ErrorLog.Instance;
            await log.AddRecord(ErrorTypes.Info, "F4 data", "F4 message");
            await log.AddExceptionRecord(true, new InvalidOperationException("outer F4", new ArgumentException("inner F4")));
            var text = await log.LoadAllRecords();
            Assert.Contains("Data: F4 data", text);
            Assert.Contains("Message: F4 message", text);
            Assert.Contains("inner F4", text);

            await log.ClearLog();
            Assert.DoesNotContain("F4 data", await log.LoadAllRecords());
        }

        [Fact]
        public async Task MeasurementReportsEveryOperation()
        {
            await ErrorLog.Instance.ClearLog();
            using (var measurement = new TimeMeasurement())
            {
                measurement.StartOperation("load");
                await Task.Delay(20);
                measurement.StopOperation("load");
                measurement.StartOperation("never stopped");
                await Task.Delay(20);
            }
            string text = "";
            for (int i = 0; i < 50 && !text.Contains("Total time"); i++)
            {
                await Task.Delay(20);
                text = await ErrorLog.Instance.LoadAllRecords();
            }
            Assert.Contains("Operation - load; Duration - 00:00:0", text);
            // An operation that was never stopped lasts until the end, never a negative time.
            Assert.Matches("Operation - never stopped; Duration - 00:00:0[0-9][0-9]", text);
            // Time spent outside any operation must stay below one whole second.
            Assert.DoesNotMatch("Time without operation - 00:00:0[1-9]", text);
        }
    }
}
