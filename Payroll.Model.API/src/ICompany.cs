/*
 * Describes the employer: UID, name, address, salary-responsible contact and phones, and a
 * delegate record.
 */
namespace Payroll.Model.API
{
    public interface ICompany
    {
        string UID { get; set; }
        string Name { get; set; }

        IAddress Address { get; set; }
        string SalaryResponsibleLastName { get; set; }
        string SalaryResponsibleFirstName { get; set; }
        string Email { get; set; }
        string Phone1 { get; set; }
        string Phone2 { get; set; }

        /// <summary>
        /// The delegate has its own address, separate from the company address.
        /// </summary>
        ICompanyDelegate CompanyDelegate { get; set; }
    }
}
