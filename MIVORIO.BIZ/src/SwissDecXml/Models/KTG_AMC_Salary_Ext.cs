/*
 * Wraps a KTG_AMC_Salary in a new instance that also carries the employee's gender, so totals can
 * be split by gender the same way the builders above filter on MitarbeiterGender.
 */
using Obbenix.Payroll.Swissdec;
using Obbenix.Payroll.Swissdec.Xml;

namespace MIVORIO.BIZ.SwissDecXml.Models
{
    internal class KTG_AMC_Salary_Ext : KTG_AMC_Salary
    {
        internal KTG_AMC_Salary_Ext(KTG_AMC_Salary source, Sex? mitarbeiterGender)
        {
            this.InstitutionIDRef = source.InstitutionIDRef;
            this.AccountingTime = source.AccountingTime;
            this.KTG_AMC_Code = source.KTG_AMC_Code;
            this.KTG_AMC_ContributorySalary = source.KTG_AMC_ContributorySalary;
            this.Reference_AHV_AVS_Salary = source.Reference_AHV_AVS_Salary;
            this.MitarbeiterGender = mitarbeiterGender;
        }

        /// <summary>
        /// Set once in the constructor; a null value matches neither the Sex.M nor the Sex.F
        /// filter.
        /// </summary>
        public Sex? MitarbeiterGender { get; }
    }
}
