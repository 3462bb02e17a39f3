/*
 * Builds the yearly AHV_AVS salary entry for one salary group of an employee, using the salaries
 * grouped by the base class. The institution and the log line come from the group's first salary,
 * and the accounting period is derived from the group. Each income field is looked up by its
 * TypJahresAuswertung. Only the AHV open amount also reads all of the employee's salaries,
 * measured against that accounting period.
 */
using Commons;
using NLog;
using MIVORIO.BIZ.SwissDecXml.Models;
using System.Collections.Generic;
using Obbenix.Payroll.Swissdec.Xml;

namespace MIVORIO.BIZ.SwissDecXml.Builders;

internal class AHVSalaryBuilder : SalaryBuilderBase<AHV_AVS_Salary>
{
    #region Logger

    private static readonly ILogger Logger = LogManager.GetCurrentClassLogger();

    #endregion Logger

    internal AHVSalaryBuilder(ISwissdecDataProvider dataProvider, IEnumerable<SalaryExtended> allSalaries)
        : base(dataProvider, allSalaries)
    {
    }

    public override AHV_AVS_Salary Build()
    {
        var institutionIdRef = DataProvider.GetInstitutionIDRef(SalaryGroup.First.VersicherungKey);
        Logger.Debug($"Jahresmeldung for Mitarbeiter {SalaryGroup.First.MitarbeiterKey} and Stelle {SalaryGroup.First.StelleKey}..");
        // The period is built before the values because the AHV open amount needs it.
        var accountingTime = new AccountingTimeBuilder(DataProvider).UseSalary(SalaryGroup).Build();

        var ahv = GetValue(SalaryGroup, it => it.TypJahresAuswertung == TypJahresAuswertung.AHV_UVG_Lohn, true);
        var ahvOpen = GetExtValueByTypJahresAuswertung(SalaryGroup, MitarbeiterSalaries, TypJahresAuswertung.AHV_Basislohn_der_Ergänzenden_Meldung, accountingTime, false);
        var alv = GetValue(SalaryGroup, it => it.TypJahresAuswertung == TypJahresAuswertung.ALV_Brutto, true);
        var alvOpen = GetValue(SalaryGroup, it => it.TypJahresAuswertung == TypJahresAuswertung.ALV_AVIG_Basislohn, false);
        var alvz = GetValue(SalaryGroup, it => it.TypJahresAuswertung == TypJahresAuswertung.ALV_Brutto_Abzüge, false);
        return new AHV_AVS_Salary
        {
            AHV_AVS_Income = ahv,
            AHV_AVS_Open = ahvOpen,
            ALVZ_ACS_Income = alvz,
            ALV_AC_Income = alv,
            ALV_AC_Open = alvOpen,
            AccountingTime = accountingTime.GetTimePeriod(),
            InstitutionIDRef = institutionIdRef,
        };
    }
}
