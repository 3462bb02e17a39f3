namespace Payroll.EmailService.Models
{
    /// <summary>
    /// Model of the report status mail (MailRepository.MAIL_REPORTSTATUS).
    /// </summary>
    public class ReportStatusEmailModel
    {
    }
}
