/*
 * Copies an existing accident-insurance salary entry, including its gross salary, field by field
 * and attaches the employee's gender alongside.
 */
using Obbenix.Payroll.Swissdec;
using Obbenix.Payroll.Swissdec.Xml;

namespace MIVORIO.BIZ.SwissDecXml.Models
{
    internal class UVG_LAA_Salary_Ext : UVG_LAA_Salary
    {
        internal UVG_LAA_Salary_Ext(UVG_LAA_Salary source, Sex? mitarbeiterGender)
        {
            InstitutionIDRef = source.InstitutionIDRef;
            AccountingTime = source.AccountingTime;
            UVG_LAA_BaseSalary = source.UVG_LAA_BaseSalary;
            UVG_LAA_Code = source.UVG_LAA_Code;
            UVG_LAA_ContributorySalary = source.UVG_LAA_ContributorySalary;
            UVG_LAA_GrossSalary = source.UVG_LAA_GrossSalary;
            
            MitarbeiterGender = mitarbeiterGender;
        }

        public Sex? MitarbeiterGender { get; }
    }
}
