/*
 * Inherits ManagedException, so constructing one also logs a warning through that base class's
 * constructor.
 */
using System;

namespace Commons.Exceptions
{
    public class VersionMismatchException : ManagedException
    {
        public VersionMismatchException()
        {
        }

        public VersionMismatchException(string message) : base(message)
        {
        }

        public VersionMismatchException(string message, Exception innerException) : base(message, innerException)
        {
        }
    }
}
