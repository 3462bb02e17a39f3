/*
 * Builds the supplementary accident insurance salary entry for one group of salary rows of an
 * employee position and insurer. The accounting period comes from AccountingTimeBuilder over the
 * group. The contributory salary sums the group's calculated accident and calculated
 * non-occupational rows, and the base salary takes the calculated total pool rows.
 */
using System.Collections.Generic;
using Commons;
using NLog;
using Payroll.Serializers.Xml;
using MIVORIO.BIZ.SwissDecXml.Models;
using Obbenix.Payroll.Swissdec.Xml;

namespace MIVORIO.BIZ.SwissDecXml.Builders
{
    internal class UVGZSalaryBuilder : SalaryBuilderBase<UVGZ_LAAC_Salary>
    {
        private static readonly ILogger Logger = NLog.LogManager.GetCurrentClassLogger();
        
        public UVGZSalaryBuilder(ISwissdecDataProvider parameters, IEnumerable<SalaryExtended> allSalaries) 
            : base(parameters, allSalaries)
        {
        }

        public override UVGZ_LAAC_Salary Build()
        {
            Logger.Debug($"Creating UVGZ_LAAC_Salary..for MitarbeiterKey:{SalaryGroup.First.MitarbeiterKey}, stelle:{SalaryGroup.First.StelleKey}");
            
            var accountingPeriod = new AccountingTimeBuilder(DataProvider)
                .UseSalary(SalaryGroup)
                .Build();

            // Calculated accident and NBU rows both count toward the contributory salary, unlike
            // the basic builder, which keeps them in separate fields.
            string unfallSalaryValue = GetValue(SalaryGroup, x => x.TypJahresAuswertung == 
                TypJahresAuswertung.INS_Beitragspflichtige_Zeile_UVG_calc_Unfall ||
                                                                  x.TypJahresAuswertung == 
                                                                  TypJahresAuswertung.INS_Beitragspflichtige_Zeile_UVG_calc_NBU, true);
            
            string nbuSalaryValue = GetValue(SalaryGroup, x => x.TypJahresAuswertung == 
                TypJahresAuswertung.INS_Beitragspflichtige_Zeile_UVG_calc_Total_Pool, true);
            
            // Unlike the basic entry, no gross salary is reported; the insurer reference and code
            // come from the group's first row.
            return new UVGZ_LAAC_Salary
            {
                InstitutionIDRef = DataProvider.GetInstitutionIDRef(SalaryGroup.First.VersicherungKey),
                AccountingTime = accountingPeriod.GetTimePeriod(),
                UVGZ_LAAC_Code = SalaryGroup.First.Lohncode,
                UVGZ_LAAC_ContributorySalary = unfallSalaryValue,
                UVGZ_LAAC_BaseSalary = nbuSalaryValue
            };
        }
    }
}
