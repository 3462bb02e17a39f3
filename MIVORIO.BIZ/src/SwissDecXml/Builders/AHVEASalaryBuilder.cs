/*
 * Builds the AHV_AVS salary entry for one employee's entry or exit notice, with both incomes
 * reported as zero. The constructor loads the employee's last position in the input period and the
 * AHV history at the period end. Build then derives a short accounting period from the position's
 * entry and exit dates and, from the same dates, chooses an entry or a withdrawal category. A
 * position with neither date produces a validation error and a null category.
 */
using Commons;
using NLog;
using MIVORIO.BIZ.SwissDecXml.Models;
using MIVORIO.BIZ.SwissDecXml.Validation;
using System;
using System.Globalization;
using Obbenix.Payroll.Swissdec.Xml;

namespace MIVORIO.BIZ.SwissDecXml.Builders;

internal class AHVEASalaryBuilder : SwissdecBuilderBase<ISwissdecDataProvider, AHV_AVS_Salary>
{
    #region Logger

    private static readonly ILogger Logger = LogManager.GetCurrentClassLogger();

    #endregion Logger

    private readonly sal_mitarbeiter _mitarbeiter;
    private readonly sal_xxmitarbeiterstelle _mitarbeiterStelle;
    private readonly AHVMitarbeiterHistory _ahvMitarbeiterHistory;

    internal AHVEASalaryBuilder(ISwissdecDataProvider dataProvider, sal_mitarbeiter mitarbeiter)
      : base(dataProvider)
    {
        _mitarbeiter = mitarbeiter;
        _mitarbeiterStelle = DataProvider.GetLetzteStelle(_mitarbeiter.key_mitarbeiter, DataProvider.InputParams.Date);
        _ahvMitarbeiterHistory = DataProvider.GetAHV(_mitarbeiter.key_mitarbeiter, DataProvider.InputParams.Date.End);
    }

    public override AHV_AVS_Salary Build()
    {
        string institutionIdRef = DataProvider.GetInstitutionIDRef(_ahvMitarbeiterHistory.VersKey);
        Logger.Debug($"EA Meldung for Mitarbeiter {_mitarbeiter}");
        AccountingPeriod accountingTime = CreateEAAccountingTime(_mitarbeiterStelle);
        return new AHV_AVS_Salary
        {
            AHV_AVS_Income = 0.ToString("0.00;-0.00;0.00", CultureInfo.InvariantCulture),
            ALV_AC_Income = 0.ToString("0.00;-0.00;0.00", CultureInfo.InvariantCulture),
            AccountingTime = accountingTime.GetTimePeriod(),
            DeclarationCategory = AHV_AVS_DeclarationCategory(_mitarbeiterStelle, accountingTime),
            InstitutionIDRef = institutionIdRef,
        };
    }

    private AccountingPeriod CreateEAAccountingTime(sal_xxmitarbeiterstelle stelle)
    {
        // Both ends start at the first day of the month containing the input start; an input
        // starting on the 15th gives the 1st of that month.
        DateTime reportFrom = DataProvider.InputParams.Date.Start.FirstDayOfMonth();
        var from = reportFrom;
        var to = reportFrom;
        if (stelle.Stelle_Austritt.HasValue)
        {
            to = stelle.Stelle_Austritt.Value;
        }

        // An entry date before that month start is clamped to it; a later entry date becomes the
        // start.
        if (stelle.Stelle_Eintritt.HasValue)
            from = stelle.Stelle_Eintritt.Value < reportFrom ? reportFrom : stelle.Stelle_Eintritt.Value;

        // Keeps the period from running backwards. An exit before the start, or an entry-only
        // position whose entry lies after the month start, collapses the period to the single day
        // of from.
        if (from > to)
            to = from;

        return new(from, to);
    }

    private AHV_AVS_DeclarationCategory AHV_AVS_DeclarationCategory(sal_xxmitarbeiterstelle stelle,
        AccountingPeriod accTime)
    {
        // When a position has both dates, the exit wins. Its date is the period end, which may
        // have been raised to the start above.
        if (stelle.Stelle_Austritt.HasValue)
        {
            Logger.Debug($"Austrittsmeldung Stelle {stelle.Key_MaStelle}:{accTime.To:yyyy-MM-dd}");

            return new AHV_AVS_DeclarationCategory
            {
                Withdrawal = new DeclarationCategoryDetailBase { ValidAsOf = $"{accTime.To:yyyy-MM-dd}", }
            };
        }

        // The entry date reported is the period start, so an entry before the input month is
        // reported as the first of that month.
        if (stelle.Stelle_Eintritt.HasValue)
        {
            Logger.Debug($"Eintrittsmeldung Stelle {stelle.Key_MaStelle}:{accTime.From:yyyy-MM-dd}");

            return new AHV_AVS_DeclarationCategory
            {
                Entry = new DeclarationCategoryDetailBase { ValidAsOf = $"{accTime.From:yyyy-MM-dd}" }
            };
        }
        // Neither date is set. This records a validation error naming the position and the
        // employee as "Name,Vorname", together with the insurer reference, and returns null, so
        // the salary entry has no category.
        var stelleBezeichnung=DataProvider.GetStelleBezeichnung(stelle.Key_MaStelle);

        var mitarbeiter = DataProvider.GetMitarbeiter(_mitarbeiter.key_mitarbeiter);
        var errorMsg = String.Format(Properties.Resources.AHVEASalaryBuilder_AHV_AVS_DeclarationCategory_Kein_Austritts__und_Eintritsdatum_gefunden_auf_Stelle__0_, stelleBezeichnung);
        DataProvider.AddValidationError(new XmlErrorData("AHV_AVS_DeclarationCategory", errorMsg, 
                    mitarbeiter.Name+","+mitarbeiter.Vorname, DataProvider.GetInstitutionIDRef(this._ahvMitarbeiterHistory.VersKey)));

        return null;
    }
}
