/*
 * Signals a state that callers consider impossible, with a message.
 */
using System;

namespace Commons.Exceptions
{
    public class ShouldNotHappenException : Exception
    {
        public ShouldNotHappenException(string message) : base(message)
        {
        }
    }
}
