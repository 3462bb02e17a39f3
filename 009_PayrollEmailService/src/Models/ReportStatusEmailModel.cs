namespace Payroll.EmailService.Models
{
    /// <summary>
    /// Model type of the report status mail definition; its template reads what it needs from the instance.
    /// </summary>
    public class ReportStatusEmailModel
    {
    }
}
