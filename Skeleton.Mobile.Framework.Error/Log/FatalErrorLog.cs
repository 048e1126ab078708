/*
 * Keeps the last unhandled exception in the device settings so it survives a restart and can be
 * reported on the next run. Two keys hold it: one stores the formatted record text from
 * ErrorLog.CreateRecord, the other a BaseException serialized to XML. Each load method clears its
 * key after reading a non-empty value, so a saved error is handed out only once. HandleException
 * writes the exception to ErrorLog and also saves it; firstLogRecord only changes whether the log
 * records come before or after the save.
 */
using System;
using System.IO;
using System.Threading.Tasks;
using System.Xml.Serialization;
using Skeleton.Mobile.Framework.Device;

namespace Skeleton.Mobile.Framework.Error.Log
{
    /// <summary>
    /// Třída pro ošetření vzniku nezachycené (fatální) výjimky v aplikaci
    /// </summary>
    public class FatalErrorLog
    {
        /// <summary>
        /// Created lazily on first access, without locking.
        /// </summary>
        static FatalErrorLog instance;

        private const string ERROR_KEY = "SMF_ErrorLog_LastError";
        private const string EXCEPTION_KEY = "SMF_ErrorLog_LastException";


        /// <summary>
        /// Instance - singleton
        /// </summary>
        public static FatalErrorLog Instance
        {
            get
            {
                if (instance == null)
                {
                    instance = new FatalErrorLog();
                }

                return instance;
            }
            private set
            {
                instance = value;
            }
        }

        /// <summary>
        /// Load error from settings
        /// </summary>
        public string LoadError()
        {
            // An empty string is the default when the key is absent.
            string error = Device.Device.Instance.Settings.GetVariable(ERROR_KEY, string.Empty);

            // Clear error again
            if (!string.IsNullOrEmpty(error))
                Device.Device.Instance.Settings.ClearVariable(ERROR_KEY);

            return error;
        }

        /// <summary>
        /// Save error to settings
        /// </summary>
        public void SaveError(string error)
        {
            Device.Device.Instance.Settings.SetVariable(error, ERROR_KEY);
        }

        /// <summary>
        /// Indicate if saved not with handled exception in setting
        /// </summary>
        public bool ExistException()
        {
            // True only when a non-empty exception string is stored; unlike LoadException, it
            // leaves the value in place.
            return !string.IsNullOrEmpty(Device.Device.Instance.Settings.GetVariable(EXCEPTION_KEY, string.Empty));
        }

        /// <summary>
        /// Load exception from settings
        /// </summary>
        public BaseException LoadException()
        {
            // An empty or missing value returns null and leaves settings untouched.
            string xmlExceptionString = Device.Device.Instance.Settings.GetVariable(EXCEPTION_KEY, string.Empty);

            if (string.IsNullOrEmpty(xmlExceptionString))
                return null;

            // Clear exception again
            Device.Device.Instance.Settings.ClearVariable(EXCEPTION_KEY);

            // Convert from xml string to exception
            var xs = new XmlSerializer(typeof(BaseException));

            using (var sr = new StringReader(xmlExceptionString))
            {
                // The key is already cleared at this point, so a string that fails to deserialize
                // is gone and the exception from Deserialize reaches the caller. The as cast
                // yields null for a result of another type.
                return xs.Deserialize(sr) as BaseException;
            }
        }

        /// <summary>
        /// Save not handled exception into setting
        /// </summary>
        public void SaveException(BaseException ex)
        {
            // Serialize exception to xml string
            var xs = new XmlSerializer(typeof(BaseException));

            using (var sw = new StringWriter())
            {
                xs.Serialize(sw, ex);

                // Stores the whole object's XML text under the exception key, replacing any
                // earlier value.
                Device.Device.Instance.Settings.SetVariable(sw.ToString(), EXCEPTION_KEY);
            }
        }

        /// <summary>
        /// Ošetří výjimku v logu a uloží ji pro následující použití
        /// </summary>
        /// <param name="ex">Výjimka</param>
        /// <param name="firstLogRecord">Indikuje že se jedná o první záznam v chybovém logu při startu aplikace</param>
        public async Task HandleException(Exception ex, bool firstLogRecord = false)
        {
            // If it is first log record - record exception to log
            if (firstLogRecord)
            {
                // Write first record
                await ErrorLog.Instance.AddRecord(ErrorTypes.MESSAGE, "Zavolána metoda pro globální ošetřování výjimek.", "Následující výjimka nebyla ošetřena.");

                // Write exception
                await ErrorLog.Instance.AddExceptionRecord(true, ex);
            }

            // Save error message and exception in seetings
            var error = ErrorLog.Instance.CreateRecord(ErrorTypes.ERROR, string.Empty, ex.StackTrace, ex.Message);

            // In the non-first-record path this save happens before any log write, so the
            // exception is already in settings if a log write then throws.
            this.SaveError(error);
            // BaseException keeps only the message, the stack trace and a new timestamp; the
            // exception type and inner exceptions are dropped.
            this.SaveException(new BaseException(ex));

            // If it isn't first log record - record exception to log
            if (!firstLogRecord)
            {
                // Write first record
                await ErrorLog.Instance.AddRecord(ErrorTypes.MESSAGE, "Zavolána metoda pro globální ošetřování výjimek.", "Následující výjimka nebyla ošetřena.");

                // Write exception
                await ErrorLog.Instance.AddExceptionRecord(true, ex);
            }
        }

    }

    /// <summary>
    /// Rozšířená třída pomocí které je možno serializovat výjimku do xml struktury
    /// Výchozí třída Exception není serializovatelná
    /// </summary>
    public class BaseException
    {
        /// <summary>
        /// Čas vzniku výjímky
        /// </summary>
        public DateTime TimeStamp { get; set; }

        /// <summary>
        /// Zpráva výjimky
        /// </summary>
        public string Message { get; set; }

        /// <summary>
        /// Stack výjimky
        /// </summary>
        public string StackTrace { get; set; }

        /// <summary>
        /// Konstruktor bez parametrů vyžadován pro serializaci
        /// </summary>
        public BaseException()
        {
            // XmlSerializer runs this constructor and then sets the stored TimeStamp, so a loaded
            // object keeps its saved time rather than the load time.
            TimeStamp = DateTime.Now;
        }

        /// <summary>
        /// Konstruktor s parametrem
        /// </summary>
        public BaseException(string message) : this()
        {
            Message = message;
        }

        /// <summary>
        /// Konstruktor s předáním výchozí výjimky
        /// </summary>
        public BaseException(Exception ex) : this(ex.Message)
        {
            // The stack trace is null for an exception that was never thrown.
            StackTrace = ex.StackTrace;
        }

        /// <summary>
        /// Vrací výjimku ve formě řetězce
        /// </summary>
        public override string ToString()
        {
            // There is no separator between message and stack trace, and a null part adds nothing.
            return Message + StackTrace;
        }
    }
}
