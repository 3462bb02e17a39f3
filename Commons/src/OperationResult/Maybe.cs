/*
 * Wraps an outcome as success with a result or as failure, with an error in the two-argument form.
 * The constructors are private, so the static factories are the only way to build one.
 */
namespace Commons.OperationResult
{
    public class Maybe<TResult, TError>
    {
        public bool IsSuccess { get; private set; }

        public bool IsError => !IsSuccess;

        public TResult Result { get; private set; }
        public TError Error { get; private set; }

        Maybe()
        {

        }

        /// <summary>
        /// Error stays default on success, and Result stays default on failure, so callers check
        /// IsSuccess first.
        /// </summary>
        public static Maybe<TResult, TError> CreateSuccess(TResult result) => new Maybe<TResult, TError>()
        {
            IsSuccess = true,
            Result = result
        };

        public static Maybe<TResult, TError> CreateFailure(TError ex) => new Maybe<TResult, TError>()
        {
            IsSuccess = false,
            Error = ex
        };

        // The payroll run's names for the two factories.
        public static Maybe<TResult, TError> CreateWithResult(TResult result) => CreateSuccess(result);

        public static Maybe<TResult, TError> CreateWithError(TError error) => CreateFailure(error);
    }

    public class Maybe<TResult>
    {
        public bool IsSuccess { get; private set; }

        public bool IsError => !IsSuccess;

        public TResult Result { get; private set; }

        Maybe()
        {

        }

        public static Maybe<TResult> CreateSuccess(TResult result) => new Maybe<TResult>()
        {
            IsSuccess = true,
            Result = result
        };

        /// <summary>
        /// A failure here carries no error value; Result is default, e.g. null or 0.
        /// </summary>
        public static Maybe<TResult> CreateFailure() => new Maybe<TResult>()
        {
            IsSuccess = false
        };
    }
}
