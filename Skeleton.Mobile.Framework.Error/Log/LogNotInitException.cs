using System;

namespace Skeleton.Mobile.Framework.Error.Log
{
    /// <summary>
    /// Exception inidcates that log not initialized
    /// </summary>
    public class LogNotInitException : Exception
    {
        /// <summary>
        /// Constructor
        /// </summary>
        public LogNotInitException() : base("Log has to be initialized before the first use") { }
    }
}
