/*
 * One credit transfer of a pain.001 file: amount and currency, the receiver's IBAN and bank, the
 * end-to-end reference and free remittance text.
 */
namespace Payroll.Iso20022Service.Model.Transactions
{
    public abstract class TransactionBase
    {
        /// <summary>
        /// ISO 4217 code of the amount, e.g. "CHF".
        /// </summary>
        public string CurrencyCode { get; set; }
        public decimal Amount { get; set; }
        public string ReceiverIban { get; set; }

        /// <summary>
        /// The end-to-end id of the transfer (PmtId/EndToEndId), at most 35 characters.
        /// </summary>
        public string ReferenceIdentification { get; set; }
        public string ReceiverBIC { get; set; }

        /// <summary>
        /// Remittance lines; null entries are left out.
        /// </summary>
        public string[] AdditionalRemittanceInformation { get; set; }
    }
}
