/*
 * The company (sal_firma) with its trust-company delegate, as ModelConverter builds it.
 */
using Commons;
using Payroll.Model.API;

namespace Payroll.Model.Impl
{
    public class Company : ICompany
    {
        public string UID { get; set; }
        public string Name { get; set; }
        /// <summary>
        /// The company's own address; CompanyDelegate carries its own separate address.
        /// </summary>
        public IAddress Address { get; set; }
        public string SalaryResponsibleLastName { get; set; }
        public string SalaryResponsibleFirstName { get; set; }
        public string Email { get; set; }
        public string Phone1 { get; set; }
        public string Phone2 { get; set; }
        /// <summary>
        /// Not initialized here: null when the company has no delegate set.
        /// </summary>
        public ICompanyDelegate CompanyDelegate { get; set; }
        /// <summary>
        /// Nullable: null when no pay agreement type is chosen.
        /// </summary>
        public Lohnvereinbarung? PayAgreementType { get; set; }
    }
}
