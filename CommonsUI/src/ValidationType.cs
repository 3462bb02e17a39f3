/*
 * Enumerates the validation rule kinds, from Mandatory through Custom, reported by
 * IValidationRule.
 */
namespace CommonsUI
{
    public enum ValidationType
    {
        Mandatory,
        Email,
        DateFuture,
        MaxLength,
        Length,
        Password,
        URL,
        Custom
    }
}
