/*
 * Copies an existing accident-insurance supplement salary entry field by field and adds the
 * employee's gender, which the base type does not carry.
 */
using Obbenix.Payroll.Swissdec;
using Obbenix.Payroll.Swissdec.Xml;

namespace MIVORIO.BIZ.SwissDecXml.Models
{
    internal class UVGZ_LAAC_Salary_Ext : UVGZ_LAAC_Salary
    {
        internal UVGZ_LAAC_Salary_Ext(UVGZ_LAAC_Salary source, Sex? mitarbeiterGender)
        {
            InstitutionIDRef = source.InstitutionIDRef;
            AccountingTime = source.AccountingTime;
            UVGZ_LAAC_BaseSalary = source.UVGZ_LAAC_BaseSalary;
            UVGZ_LAAC_Code = source.UVGZ_LAAC_Code;
            UVGZ_LAAC_ContributorySalary = source.UVGZ_LAAC_ContributorySalary;
            MitarbeiterGender = mitarbeiterGender;
        }

        public Sex? MitarbeiterGender { get; }
    }
}
