/*
 * Builds the basic accident insurance salary entry for one group of salary rows of an employee
 * position and insurer. The accounting period comes from AccountingTimeBuilder over the group. The
 * gross salary is looked up by salary type key 50000. The contributory and base salaries sum the
 * group's rows marked as accident or non-occupational accident lines.
 */
using System.Collections.Generic;
using Commons;
using NLog;
using Payroll.Serializers.Xml;
using MIVORIO.BIZ.SwissDecXml.Models;
using Obbenix.Payroll.Swissdec.Xml;

namespace MIVORIO.BIZ.SwissDecXml.Builders
{
    internal class UVGSalaryBuilder : SalaryBuilderBase<UVG_LAA_Salary>
    {
        private static readonly ILogger Logger = NLog.LogManager.GetCurrentClassLogger();
        
        public UVGSalaryBuilder(ISwissdecDataProvider dataProvider, IEnumerable<SalaryExtended> allSalaries) 
            : base(dataProvider, allSalaries)
        {
        }

        public override UVG_LAA_Salary Build()
        {
            Logger.Debug($"Creating UVG_LAA_Salary..for MitarbeiterKey:{SalaryGroup.First.MitarbeiterKey}, stelle:{SalaryGroup.First.StelleKey}");
            
            var accountingPeriod = new AccountingTimeBuilder(DataProvider)
                .UseSalary(SalaryGroup)
                .Build();


            // Unlike the two values below, the gross salary lookup also receives the employee's
            // full salary list and the accounting period.
            string bruttoLohn = GetValueByLohnart(SalaryGroup, MitarbeiterSalaries, 50000, accountingPeriod, true);

            string unfallSalaryValue = GetValue(SalaryGroup, x => x.TypJahresAuswertung == 
                TypJahresAuswertung.UNFALLZEILE_Unfall, true);
            
            string nbuSalaryValue = GetValue(SalaryGroup, x => x.TypJahresAuswertung == 
                TypJahresAuswertung.UNFALLZEILE_NBU, true);
                
            // The NBU row total becomes the base salary and the accident row total the
            // contributory salary. The insurer reference and code come from the group's first row.
            return new UVG_LAA_Salary
            {
                InstitutionIDRef = DataProvider.GetInstitutionIDRef(SalaryGroup.First.VersicherungKey),
                AccountingTime = accountingPeriod.GetTimePeriod(),
                UVG_LAA_GrossSalary = bruttoLohn,
                UVG_LAA_ContributorySalary = unfallSalaryValue,
                UVG_LAA_Code = SalaryGroup.First.Lohncode,
                UVG_LAA_BaseSalary = nbuSalaryValue
            };
        }
    }
}
