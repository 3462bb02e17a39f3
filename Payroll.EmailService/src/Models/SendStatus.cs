/*
 * Outcome of a send attempt, with explicit numeric values 0, 1 and 2. Each member's
 * LocalizedDescription names a key in the project's Properties.Resources.
 */
using Commons;

namespace Payroll.EmailService.Models
{
    public enum SendStatus
    {
        [LocalizedDescription("Mail_SendStatus_NOT_PROCESSED", typeof(Properties.Resources))]
        NOT_PROCESSED = 0,
        [LocalizedDescription("Mail_SendStatus_SUCCESSFUL", typeof(Properties.Resources))]
        SUCCESSFUL = 1,
        [LocalizedDescription("Mail_SendStatus_ERROR", typeof(Properties.Resources))]
        ERROR = 2
    }
}
