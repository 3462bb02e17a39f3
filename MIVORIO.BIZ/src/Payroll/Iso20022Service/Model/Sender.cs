/*
 * The paying party of a pain.001 file: the company's name, the IBAN of the account debited and
 * the BIC of its bank.
 */
namespace Payroll.Iso20022Service.Model
{
    public class Sender
    {
        public string SenderPartyName { get; set; }
        public string SenderIban { get; set; }
        public string SenderBic { get; set; }
    }
}
