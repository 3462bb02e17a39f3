/*
 * Kind of published report; its number is stored in sal_publishing.ReportType. No numbers are given in the code:
 * numbered in the order the code first names the members. ReportStateStoreService names the same two kinds
 * Salary and Bonus (keyed by run and by year, as LLReports and Certificates are): aliases of them.
 */
namespace Payroll.Model.Impl
{
    public enum ReportLinkedServiceType
    {
        LLReports = 0,
        Certificates = 1,
        Salary = LLReports,
        Bonus = Certificates
    }
}
