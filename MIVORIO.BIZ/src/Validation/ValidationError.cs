/*
 * Holds one validation problem: an ErrorType fixed at construction plus settable source, message
 * and path. The one-argument constructor leaves those three null for callers to fill in later.
 */
namespace MIVORIO.BIZ.Validation
{
    public class ValidationError : IValidationError
    {
        public ValidationError(ErrorType type, string source, string error, string path)
        {
            Type = type;
            Source = source;
            Error = error;
            Path = path;
        }

        public ValidationError(ErrorType type) : this(type, null, null, null)
        {
        }

        public ErrorType Type { get; }
        public string Error { get; set; }
        public string Source { get; set; }
        public string Path { get; set; }
    }
}
