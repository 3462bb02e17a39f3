/*
 * Pairs a PaymentError code with a message text; the single-argument constructor takes the message
 * from the code's description via Utils.GetDescription.
 */
using Commons;
namespace MIVORIO.BIZ.ISO20022
{
    public class PaymentErrorDescription
    {
        public PaymentErrorDescription(PaymentError error, string message)
        {
            PaymentError = error;
            ErrorMessage = message;
        }

        public PaymentErrorDescription(PaymentError error) : this(error, Utils.GetDescription(error))
        {
        }

        public PaymentError PaymentError { get; }

        public string ErrorMessage { get; }

        /// <summary>
        /// Shows the code by its DescriptionAttribute text rather than its enum name, followed by
        /// the stored message.
        /// </summary>
        public override string ToString() {
            return "PaymentErrorDescription[ Error:" + Utils.GetAttribute<System.ComponentModel.DescriptionAttribute>(PaymentError).Description
                   + ", Message: " + ErrorMessage + "]";
        }
    }
}
