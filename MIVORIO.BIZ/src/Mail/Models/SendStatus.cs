/*
 * Lists three mail sending outcomes, each tied through LocalizedDescription to a resource key for
 * its display text.
 */
using Commons;
using MIVORIO.BIZ.Properties;

namespace MIVORIO.BIZ.Mail.Models
{
    public enum SendStatus
    {
        [LocalizedDescription("Mail_SendStatus_NOT_PROCESSED", typeof(Resources))]
        NOT_PROCESSED,
        [LocalizedDescription("Mail_SendStatus_SUCCESSFUL", typeof(Resources))]
        SUCCESSFUL,
        [LocalizedDescription("Mail_SendStatus_ERROR", typeof(Resources))]
        ERROR
    }
}
