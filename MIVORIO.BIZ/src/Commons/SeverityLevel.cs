/*
 * Severity levels of a CustomException, read through its Severity property.
 */
namespace Commons
{
    public enum SeverityLevel
    {
        Warning,
        Error
    }
}
