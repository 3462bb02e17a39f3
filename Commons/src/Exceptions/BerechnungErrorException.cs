using System;

namespace Commons.Exceptions
{
    public class BerechnungErrorException : Exception
    {
        /// <summary>
        /// The base Message stays the default exception text. The error code and details live only
        /// in these properties.
        /// </summary>
        public BerechnungErrorException(BerechnungErrors error, string details = null)
        {
            BerechnungError = error;
            Details = details;
        }

        /// <summary>
        /// A wage type's formula that could not be evaluated: the text of its error becomes the details.
        /// </summary>
        public BerechnungErrorException(string details) : this(BerechnungErrors.Lohnart_Syntax_Error, details)
        {
        }

        public BerechnungErrors BerechnungError { get; }

        public string Details { get; }
    }
}
