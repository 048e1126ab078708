/*
 * Times named operations within one measurement and reports them to the error log when disposed.
 * Each instance has one stopwatch, which starts on the first StartOperation call. Every operation
 * stores the stopwatch reading at its start and at its stop, so all times are offsets on one
 * shared clock. Dispose stops the clock and writes one MEASUREMENT record listing each operation's
 * duration, the time not covered by operations, and the total.
 */
using System.Diagnostics;
using System.Collections.Generic;
using System;
using System.Text;

namespace Skeleton.Mobile.Framework.Error.Performance
{
    /// <summary>
    /// Measurement of time, which is used for diagnostic purposes
    /// </summary>
    public class TimeMeasurement : IDisposable
    {
        /// <summary>
        /// Shared by all instances; each constructor takes its current value and increments it, so
        /// reports from different measurements can be told apart.
        /// </summary>
        static int instanceId;
        Stopwatch stopwatch;
        int measureId;
        Dictionary<string, Operation> operations;

        /// <summary>
        /// Constructor
        /// </summary>
        public TimeMeasurement()
        {
            stopwatch = new Stopwatch();
            operations = new Dictionary<string, Operation>();
            // Post-increment, so the first instance gets id 0, the next 1, and so on.
            measureId = System.Threading.Interlocked.Increment(ref instanceId) - 1;
        }

        /// <summary>
        /// Destroy an instance of the class
        /// </summary>
        public void Dispose()
        {
            // Dispose also works when no operation was ever started; the stopwatch never ran and
            // its Elapsed is zero.
            if (stopwatch.IsRunning)
            {
                stopwatch.Stop();
            }

            TimeSpan sum = new TimeSpan();

            var sb = new StringBuilder();
            // The leading empty line makes the report start on its own line below the record's
            // Message label.
            sb.AppendLine();

            foreach (var operation in operations)
            {
                // An operation that was never stopped lasts until the measurement ends.
                if (operation.Value.End == TimeSpan.Zero)
                    operation.Value.End = stopwatch.Elapsed;
                // The custom format shows only the minutes, seconds and milliseconds parts, e.g.
                // 2.5 s prints as 00:02:500.
                sb.AppendLine($"MeasureId - {measureId}; Operation - {operation.Key}; Duration - {operation.Value.Duration:mm':'ss':'fff}");
                sum += operation.Value.Duration;
            }

            // Durations of overlapping operations add up, so the sum can exceed the elapsed time.
            // For example, operations from 0 to 3 s and from 1 to 4 s with 5 s elapsed give a sum
            // of 6 s and no idle line. One operation from 1 to 3 s with 5 s elapsed gives an idle
            // line of 3 s.
            if (sum < stopwatch.Elapsed)
            {
                sb.AppendLine($"MeasureId - {measureId}; Time without operation - {(stopwatch.Elapsed - sum):mm':'ss':'fff}");
            }

            sb.AppendLine($"MeasureId - {measureId}; Total time - {stopwatch.Elapsed:mm':'ss':'fff}");

            // Uses the non-awaiting StartAddRecord, so Dispose returns before the report is
            // written.
            Log.ErrorLog.Instance.StartAddRecord(Log.ErrorTypes.MEASUREMENT, sb.ToString());

        }

        /// <summary>
        /// Start a new operation
        /// </summary>
        /// <param name="operationName">Name of the operation</param>
        public void StartOperation(string operationName)
        {
            if (!stopwatch.IsRunning)
            {
                stopwatch.Start();
            }

            // Dictionary.Add throws ArgumentException when this instance already used the name.
            // The start is the time since this instance's first operation began.
            operations.Add(operationName, new Operation(stopwatch.Elapsed));
        }

        /// <summary>
        /// Ending of the operation
        /// </summary>
        /// <param name="operationName">Name of the operation</param>
        public void StopOperation(string operationName)
        {
            Operation operation;

            // Try to find and stop
            if (operations.TryGetValue(operationName, out operation))
            {
                // Operation is a reference type, so setting End on the looked-up object updates
                // the stored entry; stopping twice keeps the later reading.
                operation.End = stopwatch.Elapsed;
            }
            else
            {
                throw new InvalidOperationException("You cann't stop operation - " + operationName + ", because operation wasn't started yet");
            }
        }
    }

    /// <summary>
    /// Operation
    /// </summary>
    class Operation
    {
        /// <summary>
        /// Constructor
        /// </summary>
        public Operation(TimeSpan start)
        {
            this.Start = start;
        }

        /// <summary>
        /// Start
        /// </summary>
        public TimeSpan Start { get; set; }

        /// <summary>
        /// End
        /// </summary>
        public TimeSpan End { get; set; }

        /// <summary>
        /// Duration
        /// </summary>
        public TimeSpan Duration
        {
            get
            {
                return this.End - this.Start;
            }
        }
    }


}
