/*
 * Holds one employee's mail outcome, built by SendResponse.Convert, and formats it as one log
 * line.
 */
using Commons;

namespace MIVORIO.BIZ.Mail.Models
{

    public class EmployeeMailState
    {

        public string PersNr { get; set; }

        public string FirstName { get; set; }

        public string LastName { get; set; }

        public string EmailAddress { get; set; }

        public SendMailStatus Status { get; set; }

        /// <summary>
        /// Needs a non-null Status and gives "[PersNr] LastName, FirstName(EmailAddress): "
        /// followed by the Utils.Description text and the error, ending with a line break.
        /// </summary>
        public string StatusLog => $"[{PersNr}] {LastName}, {FirstName}({EmailAddress}): {Utils.Description(Status.Status)} {Status.Error}{System.Environment.NewLine}";

    }
}
