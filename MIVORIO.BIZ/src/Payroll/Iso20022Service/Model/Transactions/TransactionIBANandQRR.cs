/*
 * A transfer to an IBAN that may carry a QR reference (the Swiss structured creditor reference of
 * a QR bill).
 */
namespace Payroll.Iso20022Service.Model.Transactions
{
    public class TransactionIBANandQRR : TransactionBase
    {
        /// <summary>
        /// Written as the creditor reference of type QRR when set.
        /// </summary>
        public string QRReferenceNumber { get; set; }
    }
}
