/*
 * Checks a BUR number string step by step and returns false with the first failing rule's resource
 * message in error. The rules, in order, are: not empty, exactly nine characters, one capital
 * letter followed by eight digits, and a weighted check digit computed over the first seven
 * digits.
 */
#region using

using MIVORIO.BIZ.Properties;
using System.Text.RegularExpressions;
using Commons;

#endregion

namespace MIVORIO.BIZ.Validation.Validators
{
    public class BurNrValidator
    {
        private readonly int[] BUR_NR_CHECK = { 5, 4, 3, 2, 7, 6, 5 };
        private const string BUR_PATTERN = "([A-Z])([0-9]{8})";

        public bool Validate(string burNr, out string error)
        {
            if (burNr.IsNullOrEmpty())
            {
                error = Resources.BUR_VAL_ERR_EMPTY;
                return false;
            }

            if (burNr.Length != 9)
            {
                error = Resources.BUR_VAL_ERR_LENGTH;
                return false;
            }

            // Because the length is already nine and the pattern needs exactly nine characters,
            // the unanchored match can only succeed on the whole string.
            if (!Regex.IsMatch(burNr, BUR_PATTERN))
            {
                error = Resources.BUR_VAL_ERR_FORMAT;
                return false;
            }

            var digitsStr = Regex.Match(burNr, BUR_PATTERN).Groups[2].Value;
            if (!int.TryParse(digitsStr, out var digits))
            {
                error = Resources.BUR_VAL_ERR_FORMAT;
                return false;
            }

            if (digits < 0)
            {
                error = Resources.BUR_VAL_ERR_FORMAT;
                return false;
            }

            // For the digits 12345678 the weighted sum is 5+8+9+8+35+36+35 = 136, and 136 % 11 =
            // 4, so the check digit must be 7; the last digit 8 fails.
            int burSum = 0;
            for (int i = 0; i < 7; i++)
            {
                var digit = digitsStr[i] - '0';
                burSum += digit * BUR_NR_CHECK[i];
            }

            int rest = burSum % 11;
            // A remainder of 1 gives 10, which no single digit can equal, so such numbers always
            // fail the checksum.
            int burCheck = 11 - rest;

            var digitsCheck = digitsStr[7] - '0';

            // Prüfziffer 11 entspricht 0
            if (burCheck == 11)
                burCheck = 0;

            if (burCheck != digitsCheck)
            {
                error = Resources.BUR_VAL_ERR_CHECKSUM;
                return false;
            }

            error = null;
            return true;
        }
    }
}
