// Stand-in for the IBAN4Net library (namespace SinKien.IBAN4Net): the IBAN check that 004 calls
// (IbanUtils.IsValid with the violation found), handed on to the IbanNet package's validator.
using IbanNet;
using IbanNet.Validation.Results;

namespace SinKien.IBAN4Net
{
    /// <summary>
    /// Why an account number is not a valid IBAN; NO_VIOLATION when it is one.
    /// </summary>
    public enum IbanFormatViolation
    {
        NO_VIOLATION = 0,
        IBAN_NOT_EMPTY,
        IBAN_INVALID_CHARACTERS,
        COUNTRY_CODE_UNSUPPORTED,
        IBAN_INVALID_LENGTH,
        BBAN_INVALID_STRUCTURE,
        IBAN_INVALID_CHECK_DIGIT,
        UNKNOWN
    }

    public static class IbanUtils
    {
        private static readonly IIbanValidator Validator = new IbanValidator();

        /// <summary>
        /// Checks an IBAN in its electronic form (no spaces): country, length, structure and check digits.
        /// </summary>
        public static bool IsValid(string iban, out IbanFormatViolation violation)
        {
            if (string.IsNullOrEmpty(iban))
            {
                violation = IbanFormatViolation.IBAN_NOT_EMPTY;
                return false;
            }

            violation = ToViolation(Validator.Validate(iban));
            return violation == IbanFormatViolation.NO_VIOLATION;
        }

        private static IbanFormatViolation ToViolation(ValidationResult result)
        {
            if (result.IsValid) return IbanFormatViolation.NO_VIOLATION;
            switch (result.Error)
            {
                case IllegalCharactersResult _:
                    return IbanFormatViolation.IBAN_INVALID_CHARACTERS;
                case UnknownCountryCodeResult _:
                    return IbanFormatViolation.COUNTRY_CODE_UNSUPPORTED;
                case InvalidLengthResult _:
                    return IbanFormatViolation.IBAN_INVALID_LENGTH;
                case InvalidStructureResult _:
                    return IbanFormatViolation.BBAN_INVALID_STRUCTURE;
                case InvalidCheckDigitsResult _:
                    return IbanFormatViolation.IBAN_INVALID_CHECK_DIGIT;
                default:
                    return IbanFormatViolation.UNKNOWN;
            }
        }
    }
}
