/*
 * Formats records, appends them to one shared text log and mirrors each one to the device debug
 * log. Instance lazily builds the single ErrorLog on the default file, under a semaphore. All
 * helpers funnel into the four-string AddRecord, which calls CreateRecord, then the base class
 * AddMessageToLog (append and size check), then the debug log. Exception helpers turn an exception
 * into a data line, a "type - message" line and its stack trace, and log each inner exception as
 * its own ERROR record. The Start variants make the same asynchronous calls without awaiting them,
 * for callers that cannot await.
 */
using System;
using System.Globalization;
using System.Reflection;
using System.Text;
using System.Threading;
using System.Threading.Tasks;
using Skeleton.Mobile.Framework.Device;
using Skeleton.Mobile.Framework.Device.Files;

namespace Skeleton.Mobile.Framework.Error.Log
{
    /// <summary>
    /// ErrorLog for typical error recording into text file
    /// </summary>
    public class ErrorLog : Log
    {
        /// <summary>
        /// The count of one lets only one thread at a time check and create the instance.
        /// </summary>
        private static readonly SemaphoreSlim initSemaphore = new SemaphoreSlim(1);

        private static ErrorLog instance;

        private const string DEFAULT_FILE_NAME = "logs/Errors.txt";

        /// <summary>
        /// Indicates whether ErrorLog was initialzed.
        /// </summary>
        public static bool IsLogInitialized
        {
            get
            {
                return instance != null;
            }
        }

        /// <summary>
        /// Returns instance of ErrorLog and in case of non existing instance initializes default ErrorLog 
        /// </summary>
        public static ErrorLog Instance
        {
            get
            {
                try
                {
                    // Every read of Instance takes the semaphore, even after the instance exists.
                    // The finally block releases it on both the return path and the exception
                    // path.
                    initSemaphore.Wait();

                    if (instance == null)
                    {
                        // Builds the log on the default relative path through the device's
                        // internal file manager; the Log constructor then creates the directory.
                        instance = new ErrorLog(Device.Device.Instance.GetInternalFileManager(DEFAULT_FILE_NAME));
                    }

                    return instance;
                }
                finally
                {
                    initSemaphore.Release();
                }

            }
            private set
            {
                instance = value;
            }
        }

        /// <summary>
        /// Constructor
        /// </summary>
        protected ErrorLog(AbsInternalFileManager fileManager) : base(fileManager)
        {

        }

        /// <summary>
        /// Add to the log message about application start with version
        /// </summary>
        /// <param name="version">Application version</param>
        [Obsolete("Nahrazeno novými metodami AppStarted, AppGoToForegroud, AppGoToBackground", true)]
        public async Task AppStarted(string version)
        {
            // The Obsolete attribute has its error flag set to true, so any call to either of
            // these overloads fails to compile.
            await AddRecord(ErrorTypes.NAVIGATION, string.Format("Verze - {0}", version), string.Empty, "Aplikace spuštěna.");
        }

        /// <summary>
        /// Add to the log message about application start with version
        /// </summary>
        /// <param name="assembly">assembly</param>
        /// <param name="buildDateTime">application build DateTime</param>
        [Obsolete("Nahrazeno novými metodami AppStarted, AppGoToForegroud, AppGoToBackground", true)]
        public async Task AppStarted(Assembly assembly, DateTime buildDateTime)
        {
            string data = string.Format("Verze - {0} Datum buildu - {1}", assembly.GetName().Version, buildDateTime);

            await AddRecord(ErrorTypes.MESSAGE, data, string.Empty, "Aplikace spuštěna.");
        }

        /// <summary>
        /// Add to the log message about application start
        /// </summary>
        public async Task AppStarted()
        {
            // The signature comes from the device's current app manager and is written as the Data
            // line.
            var signature = Device.Device.Instance.CurrentAppManager.AppSignature;

            await AddRecord(ErrorTypes.NAVIGATION, signature, string.Empty, "Application started");
        }

        /// <summary>
        /// Add to the log message about going to foreground of application 
        /// </summary>
        public async Task AppGoToForegroud()
        {
            var signature = Device.Device.Instance.CurrentAppManager.AppSignature;

            await AddRecord(ErrorTypes.NAVIGATION, signature, string.Empty, "Application goes to foreground");
        }

        /// <summary>
        /// Add to the log message about going to background of application 
        /// </summary>
        public async Task AppGoToBackground()
        {
            var signature = Device.Device.Instance.CurrentAppManager.AppSignature;

            await AddRecord(ErrorTypes.NAVIGATION, signature, string.Empty, "Application goes to background");
        }


        /// <summary>
        /// Add to the log message about page going to foreground
        /// </summary>
        /// <param name="pageName">Name of the application page</param>
        public async Task OnPageChanged(string pageName)
        {
            // Four strings select the data, description, message overload, so only the Message
            // line follows the header.
            await AddRecord(ErrorTypes.NAVIGATION, string.Empty, string.Empty, $"{pageName} go to foreground");
        }


        /// <summary>
        /// Create record into log
        /// </summary>
        /// <param name="type"></param>
        /// <param name="data">Data about record</param>
        /// <param name="description">Stack trace or else description of the situation</param>
        /// <param name="message">The content of the log will be entered</param>
        public string CreateRecord(ErrorTypes type, string data, string description, string message)
        {
            // Written right after the local time so the timestamp can be read against UTC.
            var timezone = GetTimezone();
            // DateTime.ToString follows the current culture, which is why the culture name is
            // written into the header too.
            string recordLog = $"{DateTime.Now.ToString()} {timezone} Culture: {CultureInfo.CurrentCulture.ToString()} Type: {type} \r\n";

            // Only string.Empty suppresses a line; a null argument is not equal to it and still
            // writes the label with nothing after it. Lines follow the order Data, Message,
            // Description, not the parameter order.
            if (data != string.Empty)
            {
                recordLog += $"Data: {data}  \r\n";
            }

            if (message != string.Empty)
            {
                recordLog += $"Message: {message} \r\n";
            }

            if (description != string.Empty)
            {
                recordLog += $"Description: {description}\r\n";
            }

            // The trailing blank line separates one record from the next in the file.
            recordLog += "\r\n";

            return recordLog;
        }


        private string GetTimezone()
        {
            var localTime = DateTime.Now;
            var utcTime = localTime.ToUniversalTime();
            // DateTime subtraction ignores Kind, so the difference is the local offset from UTC.
            var timeDiff = localTime - utcTime;

            // Positive offsets get an explicit plus, negative ones already carry a minus, and zero
            // has no sign. For example, +2 h gives "UTC+2", -5 h gives "UTC-5", 0 gives "UTC0" and
            // +5:30 gives "UTC+5.5".
            return $"UTC{(timeDiff.TotalHours > 0 ? "+" : "")}{timeDiff.TotalHours}";
        }

        /// <summary>
        /// Add to the log message about exception in application
        /// </summary>
        /// <param name="type"></param>
        /// <param name="message"></param>
        public virtual async Task<string> AddRecord(ErrorTypes type, string message, bool withStackTrace = false)
        {
            // Passes an empty data string; the trailing bool selects the overload that can attach
            // a stack trace.
            return await this.AddRecord(type, string.Empty, message, withStackTrace);
        }

        /// <summary>
        /// Add to the log message about exception in application
        /// </summary>
        /// <param name="data">Data about record</param>
        /// <param name="message">The content of the log will be entered</param>
        /// <param name="type"></param>
        public virtual async Task<string> AddRecord(ErrorTypes type, string data, string message, bool withStackTrace = false)
        {

            string stackTrace = string.Empty;

            // The stack trace is the device's current one, not one taken from an exception.
            if (withStackTrace)
            {
                // Obtain stacktrace of the error
                stackTrace = Device.Device.Instance.StackTrace;
            }

            // With four strings the call resolves to the data, description, message overload, so
            // the stack trace becomes the Description line.
            return await this.AddRecord(type, data, stackTrace, message);
        }

        // Type of the log message, Data (data about event, description (or stack trace), message

        /// <summary>
        /// Add to the log message about exception in application
        /// </summary>
        /// <param name="data">Data about record</param>
        /// <param name="description">Stack trace or else description of the situation</param>
        /// <param name="message">The content of the log will be entered</param>
        /// <param name="type"></param>
        public virtual async Task<string> AddRecord(ErrorTypes type, string data, string description, string message)
        {
            // Formats once and returns the same text that was written to the file.
            var output = CreateRecord(type, data, description, message);

            // The file write, including any resize it triggers, finishes before the debug log gets
            // the record.
            await this.AddMessageToLog(output);

            Device.Device.Instance.DebugLog.AddRecord(type.ToString(), data, description, message);

            return output;
        }

        /// <summary>
        /// Add to the log record about exception
        /// </summary>
        /// <param name="isError">Returns true when exception is error. In this case recorded is serious error into the log.</param>
        /// <param name="data">Data about record</param>
        /// <param name="description">Data or else inscription of the situation</param>
        /// <param name="message">The content of the log will be entered</param>
        public virtual async Task<string> AddExceptionRecord(bool isError, string data, string description, string message)
        {
            // isError only chooses the type: ERROR when true, WARNING otherwise.
            var type = isError ? ErrorTypes.ERROR : ErrorTypes.WARNING;

            return await this.AddRecord(type, data, description, message);
        }

        /// <summary>
        /// Add to the log record about exception
        /// </summary>
        /// <param name="isError"></param>
        /// <param name="data"></param>
        /// <param name="exception"></param>
        public virtual async Task<string> AddExceptionRecord(bool isError, string data, Exception exception)
        {
            var exceptionType = exception.GetType();
            var message = exception.Message;

            // A Type's string form is its full name, so the message reads like
            // System.ArgumentException followed by a dash and the exception's message. The stack
            // trace becomes the description.
            return await this.AddExceptionRecord(isError, data, exception.StackTrace, $"{exceptionType} - {message}");
        }

        /// <summary>
        /// Add to the log record about exception
        /// </summary>
        /// <param name="isError"></param>
        /// <param name="exception"></param>
        public virtual async Task<string> AddExceptionRecord(bool isError, Exception exception)
        {
            // Collects extra details for the Data line: the help link when set, the HRESULT, each
            // Exception.Data entry, the source and a flag for an inner exception.
            StringBuilder data = new StringBuilder();

            if (!string.IsNullOrEmpty(exception.HelpLink))
                data.Append("HelpLink - " + exception.HelpLink);

            // X8 pads to eight upper-case hex digits, e.g. HResult 5 gives ", HRESULT:0x00000005",
            // and negative values print as their 32-bit pattern. Without a help link, the data
            // starts with this comma.
            data.Append(string.Format(", HRESULT:0x{0:X8}", exception.HResult));

            // Entries are appended with no separator, e.g. [a] = [1][b] = [2].
            foreach (System.Collections.DictionaryEntry de in exception.Data)
            {
                data.Append(string.Format("[{0}] = [{1}]", de.Key, de.Value));
            }

            if (!string.IsNullOrEmpty(exception.Source))
                data.Append("\nSource = " + exception.Source);

            if (exception.InnerException != null)
                data.Append(", HasInnerException = " + true.ToString());



            var result = await this.AddExceptionRecord(isError, data.ToString(), exception);

            if (exception.InnerException != null)
            {
                // Recursion walks the whole inner chain, one record per level, after the outer
                // record is written. Each inner exception is logged as ERROR whatever isError was;
                // a chain of three exceptions gives three records. The returned text is only the
                // outermost record.
                await this.AddExceptionRecord(true, exception.InnerException);
            }

            return result;
        }

        /// <summary>
        /// Clears the log and add record about error (if the error writing record to log occurred)
        /// </summary>
        public override async Task ClearLog()
        {
            // A failed delete is caught and logged as an ERROR record instead of reaching the
            // caller; only a failure while writing that record propagates.
            Exception error = null;

            try
            {
                await base.ClearLog();
            }
            catch (Exception e)
            {
                error = e;
            }

            if (error != null)
            {
                // The data is "Log: " plus LogName, and the failure's stack trace is the
                // description.
                await this.AddExceptionRecord(true, "Log: " + this.LogName, error.StackTrace, error.Message);
            }
        }

        /// <summary>
        /// Writes the entire contents of log
        /// </summary>
        public override async Task<string> LoadAllRecords()
        {
            Exception error = null;

            try
            {
                // On success the content is returned directly. On failure the error is logged and
                // an empty string is returned, so an empty result can mean either an empty log or
                // a failed read.
                return await base.LoadAllRecords();
            }
            catch (Exception e)
            {
                error = e;
            }
            if (error != null)
            {
                await this.AddExceptionRecord(true, "Log: " + this.LogName, error.StackTrace, error.Message);
            }

            return string.Empty;
        }


        // Synchronous variants of logs methods:


        /// <summary>
        /// Add to the log record about exception
        /// </summary>
        /// <param name="type"></param>
        /// <param name="message"></param>
        /// <param name="withStackTrace"></param>
        public virtual void StartAddRecord(ErrorTypes type, string message, bool withStackTrace = false)
        {
            // The task from the async overload is not awaited, so this returns at that call's
            // first pending await and later failures are not reported to the caller.
            this.AddRecord(type, string.Empty, message, withStackTrace);
        }

        /// <summary>
        /// Add to the log record about exception
        /// </summary>
        /// <param name="type"></param>
        /// <param name="data"></param>
        /// <param name="message"></param>
        /// <param name="withStackTrace"></param>
        public virtual void StartAddRecord(ErrorTypes type, string data, string message, bool withStackTrace = false)
        {
            // Handles the stack trace like the async overload, but passes the result on without
            // waiting.
            string stackTrace = string.Empty;

            if (withStackTrace)
            {
                // Obtain stacktrace of the error
                stackTrace = Device.Device.Instance.StackTrace;
            }

            this.AddRecord(type, data, stackTrace, message);
        }


        /// <summary>
        /// Add to the log record about exception
        /// </summary>
        /// <param name="type"></param>
        /// <param name="data"></param>
        /// <param name="description"></param>
        /// <param name="message"></param>
        public virtual void StartAddRecord(ErrorTypes type, string data, string description, string message)
        {
            var output = CreateRecord(type, data, description, message);

            // Not awaited, so the debug log entry can come before the file write and size check
            // complete.
            this.AddMessageToLog(output);

            Device.Device.Instance.DebugLog.AddRecord(type.ToString(), data, description, message);
        }


        /// <summary>
        /// Add to the log record about exception
        /// </summary>
        /// <param name="isError"></param>
        /// <param name="data"></param>
        /// <param name="description"></param>
        /// <param name="message"></param>
        public virtual void StartAddExceptionRecord(bool isError, string data, string description, string message)
        {
            var type = isError ? ErrorTypes.ERROR : ErrorTypes.WARNING;

            // Calls the async four-string AddRecord without waiting for it.
            this.AddRecord(type, data, description, message);
        }

        /// <summary>
        /// Add to the log record about exception
        /// </summary>
        /// <param name="isError"></param>
        /// <param name="data"></param>
        /// <param name="exception"></param>
        public virtual void StartAddExceptionRecord(bool isError, string data, Exception exception)
        {
            var exceptionType = exception.GetType();
            var message = exception.Message;

            // Produces the same record as the async version but runs without waiting.
            this.AddExceptionRecord(isError, data, exception.StackTrace, $"{exceptionType} - {message}");
        }

        /// <summary>
        /// Add to the log record about exception
        /// </summary>
        /// <param name="isError"></param>
        /// <param name="exception"></param>
        public virtual void StartAddExceptionRecord(bool isError, Exception exception)
        {
            // Builds the same kinds of details as the async version, without the help link and in
            // a different order: Data entries, source, HRESULT, then the inner flag.
            var data = string.Empty;

            foreach (System.Collections.DictionaryEntry de in exception.Data)
            {
                data += string.Format("[{0}] = [{1}]", de.Key, de.Value);
            }

            if (!string.IsNullOrEmpty(exception.Source))
            {
                data = data + "\nSource = " + exception.Source;
            }

            data += string.Format(", HRESULT:0x{0:X8}", exception.HResult);

            if (exception.InnerException != null)
            {
                data = data + ", HasInnerException = " + true.ToString();
            }


            // Starts the outer record and then the inner chain without awaiting either. The async
            // overload used for the inner exception also recurses through that exception's own
            // inner chain.
            this.AddExceptionRecord(isError, data, exception);

            if (exception.InnerException != null)
            {
                this.AddExceptionRecord(true, exception.InnerException);
            }
        }

        #region Private

        public override string LogName { get; protected set; } = "ErrorLog";


        /// <summary>
        /// Name of the log file
        /// </summary>
        protected override string LogFileName { get; set; } = DEFAULT_FILE_NAME;


        #endregion
    }

    /// <summary>
    /// Possible types error
    /// </summary>
    public enum ErrorTypes
    {
        /// <summary>
        /// Error
        /// </summary>
        ERROR,
        /// <summary>
        /// Warning
        /// </summary>
        WARNING,
        /// <summary>
        /// Message
        /// </summary>
        MESSAGE,
        /// <summary>
        /// Database
        /// </summary>
        DATABASE,
        /// <summary>
        /// Navigation
        /// </summary>
        NAVIGATION,
        /// <summary>
        /// Measurement
        /// </summary>
        MEASUREMENT,
        Info,
        Information,
        Debug,
        Error,
        Warning,
        Message,
        Unknown,
        ServiceError,
        CriticalError,
        MemoryConsumption
    }

}
