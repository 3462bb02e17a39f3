/*
 * Every constructor logs a warning for the new exception, so creating one logs even if it is never
 * thrown. The wrapping constructor joins both messages, e.g. "load:timeout", and logs the inner
 * stack trace too.
 */
using NLog;
using System;

namespace Commons.Exceptions
{
    public class ManagedException : Exception
    {
        private static readonly ILogger Logger = LogManager.GetCurrentClassLogger();

        public ManagedException()
        {
            Logger.Warn(this, Message);
        }

        /// <summary>
        /// Keeps only ex.Message; ex is not stored as InnerException, so its stack trace is lost.
        /// </summary>
        public ManagedException(Exception ex) : base(ex.Message)
        {

            Logger.Warn(this, Message);
        }

        public ManagedException(string message) : base(message)
        {
            Logger.Warn(this, message);
        }

        public ManagedException(string message, Exception innerException) : base(
            message + ":" + innerException.Message, innerException)
        {
            Logger.Warn(this, message + "," + innerException.Message + "," + innerException.StackTrace);
        }
    }
}
