/*
 * An error record; Message returns the same text as Error, and Source is set separately.
 */
namespace Commons
{
    public class ErrorLog : IErrorLog
    {
        public ErrorLog()
        {
        }

        public ErrorLog(string error)
        {
            Error = error;
        }

        public string Source { get; set; }
        public string Error { get; set; }
        public string Message => Error;
    }
}
