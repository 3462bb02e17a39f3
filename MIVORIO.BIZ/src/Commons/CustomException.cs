using System;

namespace Commons
{
    /// <summary>
    /// An exception that carries how severe it is and at which level it is logged.
    /// </summary>
    public class CustomException : Exception
    {
        public CustomException(SeverityLevel severity, LogLevel logLevel, Exception innerException, string message)
            : base(message, innerException)
        {
            Severity = severity;
            LogLevel = logLevel;
        }

        public SeverityLevel Severity { get; }

        public LogLevel LogLevel { get; }
    }
}
