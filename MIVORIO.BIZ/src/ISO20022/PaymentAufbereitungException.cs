/*
 * Exception that carries a list of PaymentErrorDescription entries instead of a single text;
 * Message is rebuilt from that list through Utils.ToString on every read.
 */
using System;
using System.Collections.Generic;
using Commons;

namespace MIVORIO.BIZ.ISO20022
{
    public class PaymentAufbereitungException : System.Exception
    {
        private readonly List<PaymentErrorDescription> _errors;
        public PaymentAufbereitungException(PaymentError error, string message) {
            _errors = new List<PaymentErrorDescription>()
            {
                new PaymentErrorDescription(error, message)
            };
        }

        public List<PaymentErrorDescription> GetErrors() {
            return _errors;
        }

        /// <summary>
        /// Keeps the caller's list itself rather than a copy, so later changes to it, or to the
        /// list returned by GetErrors, show up in Message.
        /// </summary>
        public PaymentAufbereitungException(List<PaymentErrorDescription> errors) {
            _errors = errors;
        }

        public override string Message {
            get { return Utils.ToString(_errors); }
        }
    }
}
