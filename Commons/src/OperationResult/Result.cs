/*
 * Reports success or failure; the generic form carries an error of type T rather than a result
 * value.
 */
namespace Commons.OperationResult
{
    public class Result
    {
        public bool IsSuccess { get; private set; }
        public bool IsError => !IsSuccess;
        public string ErrorInfo { get; private set; }

        /// <summary>
        /// Private, so the factories keep IsSuccess and ErrorInfo consistent.
        /// </summary>
        private Result()
        {

        }

        public static Result CreateSuccess() => new Result()
        {
            IsSuccess = true
        };

        public static Result CreateFailure(string errorInfo) => new Result()
        {
            IsSuccess = false,
            ErrorInfo = errorInfo
        };
    }

    /// <summary>
    /// T is the error type, not a result type; Error is default on success.
    /// </summary>
    public class Result<T>
    {
        public bool IsSuccess { get; private set; }
        public bool IsError => !IsSuccess;
        public T Error { get; private set; }

        private Result()
        {

        }

        public static Result<T> CreateSuccess() => new Result<T>()
        {
            IsSuccess = true
        };

        public static Result<T> CreateFailure(T error) => new Result<T>()
        {
            IsSuccess = false,
            Error = error
        };
    }
}
