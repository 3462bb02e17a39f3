/*
 * Pairs a send outcome with its error text, which Convert leaves null for successes.
 */
namespace MIVORIO.BIZ.Mail.Models
{
    public class SendMailStatus
    {


        public SendStatus Status { get; set; }

        public string Error { get; set; }

        public override string ToString() => $"SendMailStatus[{Status},{Error}]";

    }
}
