// Stand-in for the OperationResult library: Status<TError>, Result<T, TError> and the Helpers.Ok/Error factories,
// with the members that 006 and 009 call.
namespace OperationResult
{
    /// <summary>
    /// Helpers values turn implicitly into Status or Result; an error-made Result leaves Value at
    /// default, and an unassigned Status or Result reads as error.
    /// </summary>
    public struct SuccessStatus { }

    public struct SuccessResult<T>
    {
        public T Value;
    }

    public struct ErrorResult<TError>
    {
        public TError Error;
    }

    public static class Helpers
    {
        public static SuccessStatus Ok() => new SuccessStatus();
        public static SuccessResult<T> Ok<T>(T value) => new SuccessResult<T> { Value = value };
        public static ErrorResult<TError> Error<TError>(TError error) => new ErrorResult<TError> { Error = error };
    }

    public struct Status<TError>
    {
        public bool IsSuccess { get; private set; }
        public bool IsError => !IsSuccess;
        public TError Error { get; private set; }

        public static implicit operator Status<TError>(SuccessStatus _) => new Status<TError> { IsSuccess = true };
        public static implicit operator Status<TError>(ErrorResult<TError> e) => new Status<TError> { Error = e.Error };
    }

    public struct Result<T, TError>
    {
        public bool IsSuccess { get; private set; }
        public bool IsError => !IsSuccess;
        public T Value { get; private set; }
        public TError Error { get; private set; }

        public static implicit operator Result<T, TError>(SuccessResult<T> s) => new Result<T, TError> { IsSuccess = true, Value = s.Value };
        public static implicit operator Result<T, TError>(ErrorResult<TError> e) => new Result<T, TError> { Error = e.Error };
    }
}
