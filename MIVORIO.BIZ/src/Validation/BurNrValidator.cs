/*
 * Checks a BUR number for being empty, having the wrong length, having the wrong shape or failing
 * its check digit, and reports the first failure as a resource message through the out parameter.
 */
namespace MIVORIO.BIZ.Validation
{
    using System.Text.RegularExpressions;

    using Commons;

    using Properties;

    public class BurNrValidator
    {
        #region Fields

        /// <summary>
        /// These weights multiply the first seven of the eight digits; the eighth digit is the
        /// check digit.
        /// </summary>
        private readonly int[] BUR_NR_CHECK =
            {
                5, 4, 3, 2, 7, 6, 5
            };

        private const string BUR_PATTERN = @"([A-Z])([0-9]{8})";

        #endregion

        #region Methods

        public bool Validate(string burNr, out string error)
        {
            if (burNr.IsNullOrEmpty())
            {
                error = Resources.BUR_VAL_ERR_EMPTY;
                return false;
            }

            // Because the pattern matches exactly nine characters, a nine-character input can only
            // match as a whole: one capital letter followed by eight digits.
            if (burNr.Length != 9)
            {
                error = Resources.BUR_VAL_ERR_LENGTH;
                return false;
            }

            if (!Regex.IsMatch(burNr, BUR_PATTERN))
            {
                error = Resources.BUR_VAL_ERR_FORMAT;
                return false;
            }

            var groups = Regex.Match(burNr, BUR_PATTERN).Groups;
            var num = groups[2].Value;
            int position;
            if (!int.TryParse(num, out position))
            {
                error = Resources.BUR_VAL_ERR_FORMAT;
                return false;
            }

            // Positive numbers only
            if (position < 0)
            {
                error = Resources.BUR_VAL_ERR_FORMAT;
                return false;
            }

            // QUERSUMME
            int sum = 0;
            for (int i = 0; i < 7; i++)
            {
                // Subtracting 48, the code of '0', turns the digit character into its value.
                int digit = num[i] - 48;
                sum += digit * BUR_NR_CHECK[i];
            }

            // MODULO
            int rest = sum % 11;

            // CHECKSUM BERECHNEN
            int checkSum = 11 - rest;

            // PRUEFZIFFER
            int test = num[7] - 48;

            // Sonderfall
            if (checkSum == 11)
            {
                // A remainder of 0 gives check digit 0, while a remainder of 1 gives 10, which no
                // single digit can equal.
                checkSum = 0;
            }

            // C) ERGEBNIS
            if (checkSum != test)
            {
                // For example, A12345677 gives 5+8+9+8+35+36+35=136 and 136 % 11 = 4, so the check
                // digit must be 11-4=7.
                error = Resources.BUR_VAL_ERR_CHECKSUM;
                return false;
            }

            error = null;
            return true;
        }

        #endregion
    }
}
