/*
 * Pairs a PaymentError value with a readable message, either supplied by the caller or taken from
 * the enum's description, and prints both in ToString.
 */
namespace MIVORIO.BIZ.Iso20022_2025
{
    using System;
    using System.ComponentModel;
    using Commons;

    public class PaymentErrorDescription
    {
        /// <summary>
        /// Creates a new instance of <see cref="PaymentErrorDescription"/> with the given <see cref="Commons.PaymentError"/>
        /// and the given message.
        /// </summary>
        /// <param name="error"></param>
        /// <param name="message"></param>
        public PaymentErrorDescription(PaymentError error, string message)
        {
            PaymentError = error;
            ErrorMessage = message;
        }

        /// <summary>
        /// Creates a new instance of <see cref="PaymentErrorDescription"/> with the given <see cref="Commons.PaymentError"/>.
        /// 
        /// The constructor will use the description of the Enum as the ErrorMessage, as opposed to
        /// the constructor which additionally takes a string as input.
        /// 
        /// </summary>
        /// <param name="error"></param>
        public PaymentErrorDescription(PaymentError error) : this(error, error.GetDescription())
        {
            // NOP
        }

        /// <summary>
        /// The <see cref="Commons.PaymentError"/>.
        /// </summary>
        public PaymentError PaymentError { get; }

        /// <summary>
        /// The text describing the error.
        /// </summary>
        public string ErrorMessage { get; }

        /// <summary>
        /// Shows the error's DescriptionAttribute text next to ErrorMessage, as in
        /// PaymentErrorDescription[ Error:&lt;description&gt;, Message: &lt;message&gt;]. With the
        /// one-argument constructor, the message part comes from GetDescription rather than from a
        /// caller.
        /// </summary>
        public override string ToString()
        {
            return "PaymentErrorDescription[ Error:" + PaymentError.GetAttribute<DescriptionAttribute>().Description 
                                                       + ", Message: " + ErrorMessage + "]";
        }
    }
}
