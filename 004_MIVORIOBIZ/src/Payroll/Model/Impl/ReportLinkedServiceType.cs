/*
 * Kind of published report; its number is stored in sal_publishing.ReportType. No numbers are given in the code:
 * numbered in the order the code first names the members.
 */
namespace Payroll.Model.Impl
{
    public enum ReportLinkedServiceType
    {
        LLReports = 0,
        Certificates = 1
    }
}
