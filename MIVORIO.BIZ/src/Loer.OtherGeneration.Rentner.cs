/*
 * Computes a pensioner's AHV free amount for a payroll run and writes the results back into the
 * in-memory wage-type entries. It also holds the helpers that feed this work: pension status,
 * individual bases, social-insurance parameters and withholding tax. There are three calculation
 * variants: yearly, yearly for the year after a lifted exit, and monthly. Each variant prorates
 * the configured yearly allowance over a number of months and caps it at the free amount actually
 * received. It then subtracts the free amounts already granted, adjusts gross pay by the result,
 * and overwrites deinheit and dbetrag of several MemLoa entries. Rentner caches the pension status
 * in LoerCache, and MandBasisSozialVersich supplies the configured values used throughout. QSteuer
 * returns a withholding-tax percentage or amount from the employee's canton and tariff.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Commons;
using Commons.API.i18n;
using Commons.Exceptions;
using Commons.Service;
using DevExpress.Xpo;
using NLog;
using QstTarifService.API.Service;
using QstTarifService.API.Model;
using MIVORIO.BIZ.Dao;
using MIVORIO.BIZ.Model;
using MIVORIO.BIZ.Properties;

namespace MIVORIO.BIZ
{
  public partial class Loer
  {
    /// <summary>
    /// Evaluates the calendar year before the settlement date. CalculateJährlichModel calls it when
    /// the exit was lifted and the exit year lies before the run year, passing the first day of the
    /// pension month as renteAb.
    /// </summary>
    private void CalculateJährlichModelNachzahlungFollowingYear(DateTime renteAb)
    {
      Logger.Debug("Rentner-> Jährliche Modell Nachzahlung");
      var lDt = Lohnlauf.GetAbrechnungsDatum();
      // For a settlement in any month of year Y, all three ranges below are bounded to Y-1.
      var lDtRelevantYear = lDt.Year - 1;
      int lMon;
      double dMaxAhvFrei;
      double dLohnUDiverseFrei;
      double dErhalteneAhvFrei;
      double dErhalteneAhvAltFrei;
      double dAhvFrei;
      double dAhvAltFrei;
      double streit;
      double neuAhvFrei;

      var struStand = LoerCache.StelleStruct(StellenKey);
      // A missing entry or exit date defaults to the edge of the relevant year, so the
      // intersection is then bounded only by that year and the pension start.
      var dtSta = struStand.Stelle_Eintritt ?? new DateTime(lDtRelevantYear, 1, 1);
      var dtSte = struStand.Stelle_Austritt ?? new DateTime(lDtRelevantYear, 12, 31);
      // Ueberschneidung des Standvolumens und des letzten Jahres
      var lRange = new List<IRange<DateTime>>
                     {
                       new Range<DateTime>
                         {Start = new DateTime(lDtRelevantYear, 1, 1), End = new DateTime(lDtRelevantYear, 12, 31)},
                       new Range<DateTime> {Start = renteAb, End = new DateTime(lDtRelevantYear, 12, 31)},
                       new Range<DateTime>
                         {
                           Start = dtSta,
                           End = dtSte
                         }
                     };
      // Intersect yields null when the three ranges do not overlap; lMon is then 0, the cap stays
      // 0 and no earlier month is summed as received.
      var res = Commons.Utils.Intersect(lRange);
      Logger.Debug("Relevante Arbeitsbereich  {0:dd.MM.yyyy} -> {1:dd.MM.yyyy}", res?.Start, res?.End);
      lMon = (res != null)
        ? Commons.Utils.GetNrMonthInRangeWithinYear(res)
        : 0;

      dMaxAhvFrei = 0;
      if (lMon > 0)
      {
        // The yearly allowance is prorated by month. For example, 16800 / 12 * 5 months = 7000.
        // The value is a double, so no integer truncation occurs.
        dMaxAhvFrei = MandBasisSozialVersich("AHV", (int)VersCodes.ALTERSRENTNER_MAXAHVFREI) / 12 * lMon;
      }

      // ahvFrei
      dLohnUDiverseFrei = Betrag((int)LohnArtenKeys.Q_AHV_FREI, true, false);

      // The received free amount is the Q_AHV_FREI total over the months of the intersected range,
      // plus the current run's own Q_AHV_FREI amount.
      dErhalteneAhvFrei = (res != null ? JahresGesLohn((int)LohnArtenKeys.Q_AHV_FREI, res.Start.Month, res.End.Month, true, 1) : 0) +
                          dLohnUDiverseFrei;
      if (dErhalteneAhvFrei >= 0)
      {
        dMaxAhvFrei = Math.Min(dErhalteneAhvFrei, dMaxAhvFrei);
      }
      Logger.Debug($"Relevant maxahvfrei-> {dMaxAhvFrei}");

      //ahvAltFrei
      dErhalteneAhvAltFrei = (res != null ? JahresGesLohn((int)LohnArtenKeys.Q_AHV_ALT_FREI, res.Start.Month, res.End.Month, true,
                  1) : 0) +
                          Betrag((int)LohnArtenKeys.Q_AHV_ALT_FREI, true, true);
      dAhvFrei = Betrag((int)LohnArtenKeys.L_AHV_ALTER_FREI, false, false);
      dAhvAltFrei = Betrag((int)LohnArtenKeys.L_AHV_FREI, false, false);
      // The new free amount is the capped allowance minus what was already granted under
      // Q_AHV_ALT_FREI. With a cap of 7000 and 4200 already granted, 2800 is granted now.
      neuAhvFrei = dMaxAhvFrei - dErhalteneAhvAltFrei;
      // A negative received sum reverses everything already granted. For example, 4200 already
      // granted gives neuAhvFrei = -4200.
      if (dErhalteneAhvFrei < 0)
        neuAhvFrei = -1 * dErhalteneAhvAltFrei;
      // streit is taken before CheckBruttoLohn can zero neuAhvFrei, so gross is reduced by the
      // computed amount even when the free amount written below ends up as 0.
      streit = Betrag((int)LohnArtenKeys.L_BRUTTOLOHN, false, false) - neuAhvFrei;
      // The free amount is dropped when this run's gross is zero and the ahv_suva_rechnen option
      // is off.
      if (!CheckBruttoLohn())
        neuAhvFrei = 0;

      // Each write sets deinheit and dbetrag to the same value. Wage types absent from MemLoa are
      // skipped, and a later write to the same key replaces an earlier one.
      LoaStruct ls = MemLoa((int)LohnArtenKeys.L_AHV_ALTER_FREI);
      if (ls != null)
      {
        ls.deinheit = ls.dbetrag = dAhvFrei;
      }
      ls = MemLoa((int)LohnArtenKeys.L_AHV_ALT);
      if (ls != null)
      {
        ls.deinheit = ls.dbetrag = dAhvAltFrei;
      }
      ls = MemLoa((int)LohnArtenKeys.L_AHV_FREI);
      if (ls != null)
      {
        ls.deinheit = ls.dbetrag = dAhvAltFrei;
      }
      ls = MemLoa((int)LohnArtenKeys.L_AHV_ALTER_FREI);
      if (ls != null)
      {
        ls.deinheit = ls.dbetrag = dAhvFrei;
      }
      ls = MemLoa((int)LohnArtenKeys.L_BRUTTOLOHN);
      if (ls != null)
      {
        ls.deinheit = ls.dbetrag = streit;
      }
      ls = MemLoa((int)LohnArtenKeys.Q_AHV_ALT_FREI);
      if (ls != null)
      {
        ls.deinheit = ls.dbetrag = neuAhvFrei;
      }
    }

    /// <summary>
    /// Derives the pension date from the employee's birth date and sex, using the configured
    /// statutory pension ages for men and women.
    /// </summary>
    private DateTime GetPensionDate(int emplId)
    {
      var revMAPens = Convert.ToInt32(MandBasisSozialVersich("AHV", (int)VersCodes.GESETZLICHE_AHV_ALTER_MANN));
      var revFAPens = Convert.ToInt32(MandBasisSozialVersich("AHV", (int)VersCodes.AHV_FRAUEN_ALTER_NEU));
      var sm = LoerCache.MitarbeiterData(emplId);
      var geschlecht = Mitarbeiter.GetGeschlecht(sm);
      return ((DateTime)sm.GebDatum).CalculatePensionDate(geschlecht, revMAPens, revFAPens);
    }

    /// <summary>
    /// In the yearly model, the period runs from the start of the pension month, or the later entry
    /// date, up to the settlement date, all within the settlement year.
    /// </summary>
    private void CalculateJährlichModel()
    {
      Logger.Debug("Rentner-> Jährliche Modell");
      var pensDt = GetPensionDate(PersKey);
      var lDt = Lohnlauf.GetAbrechnungsDatum();
      var lPensDt = pensDt.FirstDayOfMonth();
      var dtSta = BerechneEintritt();
      var dtSte = (LoerCache.StelleStruct(StellenKey).Stelle_Austritt);
      var dtStart = dtSta > lPensDt ? dtSta : lPensDt;
      double dMaxAhvFrei;
      double dLohnUDiverseFrei;
      double dErhalteneAhvFrei;
      double dErhalteneAhvAltFrei;
      double dAhvFrei;
      double dAhvAltFrei;
      double streit;
      double neuAhvFrei;
      if (dtStart.Year < Lohnlauf.Abrechnungsdatum.Year)
      {
        dtStart = Lohnlauf.Abrechnungsdatum.FirstDayOfYear();
      }
      // Because of the short-circuit, dtSte.Value is read only when austrittaufheben is set. The
      // branch moves the whole calculation to the previous year.
      if (Convert.ToBoolean(LoerCache.StelleStruct(StellenKey).austrittaufheben) &&
          dtSte.Value.Year < lDt.Year)
      {
        CalculateJährlichModelNachzahlungFollowingYear(lPensDt);
        return;
      }

      dLohnUDiverseFrei = Betrag((int)LohnArtenKeys.Q_AHV_FREI, true, false);
      // The three ranges are year-to-date, pension start to date, and employment. An open
      // employment end is treated as the settlement date.
      var lRange = new List<IRange<DateTime>>
                     {
                       new Range<DateTime>
                         {Start = lDt.FirstDayOfYear(), End = lDt},
                       new Range<DateTime> {Start = lPensDt, End = lDt},
                       new Range<DateTime>
                         {
                           Start = dtSta,
                           End = dtSte ?? lDt
                         }
                     };
      var res = Commons.Utils.Intersect(lRange);
      Logger.Debug("Relevante Arbeitsbereich  {0:dd.MM.yyyy} -> {1:dd.MM.yyyy}", res?.Start, res?.End);
      var lMon = (res != null)
        ? Commons.Utils.GetNrMonthInRangeWithinYear(res)
        : 0;

      dMaxAhvFrei = 0;
      if (lMon > 0)
      {
        dMaxAhvFrei = MandBasisSozialVersich("AHV", (int)VersCodes.ALTERSRENTNER_MAXAHVFREI) / 12 * lMon;
      }
      Logger.Debug($"berechnete maxahvfrei-> {dMaxAhvFrei}");
      // Unlike the following-year variant, the sum runs from dtStart's month to the settlement
      // month rather than over the intersected range.
      dErhalteneAhvFrei = JahresGesLohn((int)LohnArtenKeys.Q_AHV_FREI, dtStart.Month, Lohnlauf.Abrechnungsdatum.Month, true) + dLohnUDiverseFrei;
      if (dErhalteneAhvFrei >= 0)
      {
        dMaxAhvFrei = Math.Min(dErhalteneAhvFrei, dMaxAhvFrei);
      }
      
      Logger.Debug($"Relevant maxahvfrei-> {dMaxAhvFrei}");
      dErhalteneAhvAltFrei = JahresGesLohn((int)LohnArtenKeys.Q_AHV_ALT_FREI, dtStart.Month, Lohnlauf.Abrechnungsdatum.Month, true) + Betrag((int)LohnArtenKeys.Q_AHV_ALT_FREI, true, true);
      dAhvFrei = Betrag((int)LohnArtenKeys.L_AHV_ALTER_FREI, false, false);
      dAhvAltFrei = Betrag((int)LohnArtenKeys.L_AHV_FREI, false, false);
      neuAhvFrei = dMaxAhvFrei - dErhalteneAhvAltFrei;
      
      if (dErhalteneAhvFrei < 0)
        neuAhvFrei = -1 * dErhalteneAhvAltFrei;

      streit = Betrag((int)LohnArtenKeys.L_BRUTTOLOHN, false, false) - neuAhvFrei;
      
      if (!CheckBruttoLohn())
        neuAhvFrei = 0;
      LoaStruct ls = MemLoa((int)LohnArtenKeys.L_AHV_ALTER_FREI);
      if (ls != null)
      {
        ls.deinheit = ls.dbetrag = dAhvFrei;
      }
      ls = MemLoa((int)LohnArtenKeys.L_AHV_ALT);
      if (ls != null)
      {
        ls.deinheit = ls.dbetrag = dAhvAltFrei;
      }
      ls = MemLoa((int)LohnArtenKeys.L_AHV_FREI);
      if (ls != null)
      {
        ls.deinheit = ls.dbetrag = dAhvAltFrei;
      }
      ls = MemLoa((int)LohnArtenKeys.L_AHV_ALTER_FREI);
      if (ls != null)
      {
        ls.deinheit = ls.dbetrag = dAhvFrei;
      }
      ls = MemLoa((int)LohnArtenKeys.L_BRUTTOLOHN);
      if (ls != null)
      {
        ls.deinheit = ls.dbetrag = streit;
      }
      ls = MemLoa((int)LohnArtenKeys.Q_AHV_ALT_FREI);
      if (ls != null)
      {
        ls.deinheit = ls.dbetrag = neuAhvFrei;
      }
    }


    /// <summary>
    /// In the monthly model, the allowance is based on months in which AHV contributions were
    /// booked in default payroll runs since dtStart, rather than on calendar months in a range.
    /// </summary>
    private void CalculateRentnerMonatlichModel()
    {
      Logger.Debug("Rentner-> Monatliche Modell");
      double dMaxAhvFrei;
      double dLohnUDiverseFrei;
      var lDt = Lohnlauf.GetAbrechnungsDatum();

      var lPensDt = GetPensionDate(PersKey).FirstDayOfMonth();
      var dtSta = BerechneEintritt();
      var dtStart = dtSta > lPensDt ? dtSta : lPensDt;
      double dErhalteneAhvFrei, dErhalteneAhvAltFrei, dAhvFrei, dAhvAltFrei, streit, neuAhvFrei;
      if (dtStart.Year < lDt.Year)
      {
        dtStart = lDt.FirstDayOfYear();
      }

      var lAhvBeitragsLohnarten = _lohnartDao.GetLohnartenByTypJahresAuswertung(TypJahresAuswertung.AhvBeitrag);

      var lausgewerteteLohläufe = _lohnlaufDao.GeLLBetweenDates(new DateTime(lDt.Year, dtStart.Month, 1),
        lDt,
        Lohnlauf.LohnlaufTyp.DEFAULT);
      // Counts the employee's months with AHV contribution wage types across the keys of the
      // loaded runs.
      var lMon = _jahrDao.GetNumberOfAHVContibutionMonths(PersKey, lAhvBeitragsLohnarten,
        lausgewerteteLohläufe.Select(x => x.key).ToList());

      dLohnUDiverseFrei = Betrag((int)LohnArtenKeys.Q_AHV_FREI, true, false);
      // The current run adds one month when it carries a positive Q_AHV_FREI amount. For example,
      // 3 earlier months plus this run gives allowance / 12 * 4.
      double dforZah = (dLohnUDiverseFrei > 0) ? 1 : 0;
      dMaxAhvFrei = MandBasisSozialVersich("AHV", (int)VersCodes.ALTERSRENTNER_MAXAHVFREI) / 12 *
                    (lMon + dforZah);
      Logger.Debug($"berechnete maxahvfrei-> {dMaxAhvFrei}");

      // ahvFrei
      dErhalteneAhvFrei = JahresGesLohn((int)LohnArtenKeys.Q_AHV_FREI, dtStart.Month, lDt.Month, true) +
                          dLohnUDiverseFrei;

      if (dErhalteneAhvFrei >= 0)
      {
        dMaxAhvFrei = Math.Min(dErhalteneAhvFrei, dMaxAhvFrei);
      }
      Logger.Debug($"Relevant maxahvfrei-> {dMaxAhvFrei}");
      // ahvAltFrei
      dErhalteneAhvAltFrei = JahresGesLohn((int)LohnArtenKeys.Q_AHV_ALT_FREI, dtStart.Month, lDt.Month, true) + Betrag((int)LohnArtenKeys.Q_AHV_ALT_FREI, true, true);
      dAhvFrei = Betrag((int)LohnArtenKeys.L_AHV_ALTER_FREI, false, false);
      dAhvAltFrei = Betrag((int)LohnArtenKeys.L_AHV_FREI, false, false);

      neuAhvFrei = dMaxAhvFrei - dErhalteneAhvAltFrei;
      if (dErhalteneAhvFrei < 0)
        neuAhvFrei = -1 * dErhalteneAhvAltFrei;

      streit = Betrag((int)LohnArtenKeys.L_BRUTTOLOHN, false, false) - neuAhvFrei;

      if (!CheckBruttoLohn())
        neuAhvFrei = 0;

      LoaStruct ls = MemLoa((int)LohnArtenKeys.L_AHV_ALTER_FREI);
      if (ls != null)
      {
        ls.deinheit = ls.dbetrag = dAhvFrei;
      }
      ls = MemLoa((int)LohnArtenKeys.L_AHV_ALT);
      if (ls != null)
      {
        ls.deinheit = ls.dbetrag = dAhvAltFrei;
      }
      ls = MemLoa((int)LohnArtenKeys.L_AHV_FREI);
      if (ls != null)
      {
        ls.deinheit = ls.dbetrag = dAhvAltFrei;
      }

      ls = MemLoa((int)LohnArtenKeys.L_AHV_ALTER_FREI);
      if (ls != null)
      {
        ls.deinheit = ls.dbetrag = dAhvFrei;
      }
      ls = MemLoa((int)LohnArtenKeys.L_BRUTTOLOHN);
      if (ls != null)
      {
        ls.deinheit = ls.dbetrag = streit;
      }
      ls = MemLoa((int)LohnArtenKeys.Q_AHV_ALT_FREI);
      if (ls != null)
      {
        ls.deinheit = ls.dbetrag = neuAhvFrei;
      }
    }

    /// <summary>
    /// Returns true only for the hourly-wage and daily-wage pay statuses.
    /// </summary>
    private bool IstStdOderTagLöhner()
    {
      var stellenStruct = LoerCache.StelleStruct(StellenKey);
      if (stellenStruct.FK_Lohnstatus == (int)TypLohnstatus.STDLOHN ||
          stellenStruct.FK_Lohnstatus == (int)TypLohnstatus.TAGLOHN)
      {
        return true;
      }
      return false;
    }

    private bool CheckBruttoLohn()
    {
      // True when this run's gross amount is non-zero or the ahv_suva_rechnen option is set. The
      // three calculation variants use it to decide whether to keep neuAhvFrei.
      return Betrag(GetBruttoLohn(), true, false) != 0 || Convert.ToBoolean(_optionen.ahv_suva_rechnen);
    }

    private bool IsPensioned()
    {
      // The configured ages are truncated to whole numbers. A value that does not convert becomes
      // 0 through GetValueOrDefault.
      var revMAPens = Math.Truncate(MandBasisSozialVersich("AHV", (int)VersCodes.GESETZLICHE_AHV_ALTER_MANN)).ToInt32().GetValueOrDefault();
      var revFAPens = Math.Truncate(MandBasisSozialVersich("AHV", (int)VersCodes.AHV_FRAUEN_ALTER_NEU)).ToInt32().GetValueOrDefault();

      // A non-positive configured age for the employee's sex means the employee is never treated
      // as pensioned.
      if ((_mBThisIsAMansWorld ? revMAPens : revFAPens) <= 0)
        return false;

      // For a back payment after exit, the age is checked at the exit date rather than at the
      // settlement date.
      var date = IsNachzahlungNachAustritt()
        ? LoerCache.StellenData(StellenKey).Stelle_Austritt.Value
        : Lohnlauf.Abrechnungsdatum;
      if (_mBThisIsAMansWorld)
        return Commons.Utils.IsPensionAgeAccordingAHV21(_mDtGeburtsDatum, date, Geschlecht.Male, revMAPens, revFAPens);

      return Commons.Utils.IsPensionAgeAccordingAHV21(_mDtGeburtsDatum, date, Geschlecht.Female, revMAPens, revFAPens);
    }

    /// <summary>
    /// The result is cached per employee and per value of considerFreeAmountRenounced.
    /// </summary>
    public bool Rentner(bool considerFreeAmountRenounced = false)
    {
      // The key holds the flag and PersKey, so each employee can have two cached answers, one per
      // flag value.
      var cacheKey = $"Rentner_{considerFreeAmountRenounced}_{PersKey}";

      if (LoerCache.TryGetValue(cacheKey, out bool cachedResult))
      {
        return cachedResult;
      }

      if (!IsPensioned())
      {
        Logger.Debug("Employee not pensioned");
        LoerCache.SetCache(cacheKey, false);

        return false;
      }
      
      Logger.Debug("Employee pensioned, check for AHV Free AMount renounced..");

      // With the flag set, a pensioned employee who renounced the free amount counts as not a
      // pensioner. A null renounce flag counts as not renounced.
      if (considerFreeAmountRenounced)
      {
        bool verzichtAuflAHV = false;
        Logger.Debug("");
        if (LoerCache.StelleStruct(StellenKey).AhvFreeAmountRenounced != null)
        {
          verzichtAuflAHV = (bool)LoerCache.StelleStruct(StellenKey).AhvFreeAmountRenounced;
        }

        LoerCache.SetCache(cacheKey, !verzichtAuflAHV);

        return !verzichtAuflAHV;
      }

      LoerCache.SetCache(cacheKey, true);

      return true;
    }
    /// <summary>
    /// Adds dEinheit to every basis wage type configured for lLoa. For example, a basis unit of 10
    /// plus 2.5 sets deinheit, dLoblaEinheit and dbetrag to 12.5, with the rates set to 1.
    /// </summary>
    private void BildeBasen(int lLoa, double dEinheit)
    {
      // The basis list is loaded once and reused. An empty result is queried again on the next
      // call.
      if (_cacheBaseLaohnarten.IsNullOrEmpty())
      {
        _cacheBaseLaohnarten = _lohnartIndivBasenDao.GetList();
      }

      if (!_cacheBaseLaohnarten.TryGetValue(lLoa, out var basenArray))
        return;
      
      foreach (var lohnartIndivBasen in basenArray)
      {
        LoaStruct los;
        // A basis entry with no basis key, or whose basis wage type is missing from _memLoa, stops
        // the calculation with an error naming both keys.
        if (lohnartIndivBasen.LohnartBasisKey == null || 
            !_memLoa.TryGetValue(lohnartIndivBasen.LohnartBasisKey.Value, out los) || los == null)
            throw new BerechnungErrorException(BerechnungErrors.BerechnungErrorIndividualBasen404, 
              string.Format(Resources.Loer_BildeBasen_Lohnart__0___Basis__1_, lohnartIndivBasen?.LohnartKey, lohnartIndivBasen?.LohnartBasisKey));
        var t = los.deinheit;
        los.dLoblaEinheit =
          los.deinheit = t + dEinheit;
        los.dbetrag = t + dEinheit;

        los.dLoblaAnsatz = los.dansatz = 1;
        los.IsValid = true;
      }
    }

    /// <summary>
    /// Compares calendar years only and ignores the birthday. Someone born in December of year Y
    /// counts as 18 throughout year Y+18 when the configured age is 18. The result is cached per
    /// employee.
    /// </summary>
    private bool Erwachsen()
    {
      var cacheKey = $"Erwachsen{PersKey}";

      if (LoerCache.TryGetValue(cacheKey, out bool cachedResult))
      {
        return cachedResult;
      }

      var ahvAge = (int)MandBasisSozialVersich("AHV", (int)VersCodes.EMPLOYEE_AGE);

      bool result = Lohnlauf.Abrechnungsdatum.Year - _mDtGeburtsDatum.Year >= ahvAge;

      LoerCache.SetCache(cacheKey, result);

      return result;
    }

    private double GetCurrentDynAhvDataValue(int codenr)
    {
      // Returns 0 when there is no AHV model for the settlement date or no entry for the code.
      var data = _ahvDataProvider.GetModel(Lohnlauf.Abrechnungsdatum)?.GetVersDataByCode(codenr);
      return data?.Value ?? 0;
    }

    /// <summary>
    /// Dispatches on the type of the insurance named by lpAusdruck. Tax parameters and global AHV
    /// values come from their providers. Other insurance types are searched in the cached history
    /// rows. An unknown insurance or a missing history returns 0.
    /// </summary>
    public double MandBasisSozialVersich(string lpAusdruck, int lWert)
    {
      var lVers = GetVersFromString(lpAusdruck);
      if (lVers == null)
      {
        return 0;
      }

      if (lVers.VersTyp == (int)Versicherungstyp.STEUER)
        return this.GetFakProvider().GetFakParameter(lWert) ?? 0;

      if (lVers.VersTyp == (int)Versicherungstyp.AHV_GLOBAL)
        return GetCurrentDynAhvDataValue(lWert);

      var sm = LoerCache.GetVersHist(lVers.key_versicherung);
      if (sm == null)
      {
        return 0;
      }

      foreach (sal_firmaversicherungen lhistFa in sm.sal_firmaversicherungen)
      {
        // A value of -1 returns the first history row, whatever its code number.
        if (lWert == -1)
        {
          if (lhistFa.Archived)
          {
            throw new BerechnungErrorException(BerechnungErrors.BerechnungErrorArchiviert,
              lhistFa.PG.SecureTrim() + @"-" + lhistFa.GetBezeichnung());
          }
          return lhistFa.wert;
        }

        // Rows with another code number are skipped. The first matching row is used, and it is an
        // error if that row is archived.
        if (lhistFa.key.codenummer != lWert)
          continue;
        if (lhistFa.Archived)
        {
          throw new BerechnungErrorException(BerechnungErrors.BerechnungErrorArchiviert,
            lhistFa.PG.SecureTrim() + @"-" + lhistFa.GetBezeichnung());
        }
        return lhistFa.wert;
      }

      return 0;
    }

    /// <summary>
    /// Returns 0 when the wage type, the employee or a usable tariff code is missing. It throws
    /// when the canton, its insurance mapping, the tax type or the tariff cannot be found.
    /// </summary>
    public double QSteuer(int lKey)
    {
      var lQSteuer = 0.0;
      var pLOA = MemLoa(lKey);
      if (pLOA == null)
      {
        Logger.Debug($"Keine Lohnart {lKey} gefunden, skipping");
        return lQSteuer;
      }

      //Kanton bestimmen
      var mitarbeiter = new XPQuery<sal_mitarbeiter>(XpoDefault.Session)
        .SingleOrDefault(l => l.key_mitarbeiter == PersKey);

      if (mitarbeiter == null)
      {
        Logger.Debug($"Keine Mitarbeiter {PersKey} gefunden, skipping");
        return lQSteuer;
      }

      string sTarifCode = mitarbeiter.qstcode.SecureTrim();
      // Codes starting with "[" are skipped before the blank check.
      if (sTarifCode.StartsWith("["))
      {
        Logger.Debug($"Mitarbeiter {PersKey}: Code 'Vordefinierte Kategorie', skipping");
        return lQSteuer;
      }

      if (string.IsNullOrWhiteSpace(sTarifCode))
      {
        Logger.Debug($"Mitarbeiter {PersKey}: Kein Code definiert, skipping");
        return lQSteuer;
      }

      if (mitarbeiter.fk_qstort?.fk_kanton == null)
        throw new BerechnungErrorException(BerechnungErrors.BerechnungErrorKanton404, mitarbeiter.fk_qstort?.ort.SecureTrim());
      
      var lVers = _versicherungDao.GetQstVersicherungByKanton(mitarbeiter.fk_qstort.fk_kanton.Value);

      if (lVers == null)
       throw new BerechnungErrorException(BerechnungErrors.BerechnungErrorKantonMapping404, mitarbeiter.fk_qstort?.fk_kanton?.ToString());

      // The insurance data is taken at the date chosen by _mBAustrittaufheben.
      var date = _mBAustrittaufheben ? Lohnlauf.GetAbrechnungsDatum() : Lohnlauf.Abrechnungsdatum;
      var versicherung = VersicherungsHistory.GetActualData(lVers.Id, date);

      // The taxable target is the wage type's amount, falling back to its unit when the amount is
      // 0.
      var dZielBetrag = pLOA.dbetrag != 0 ? pLOA.dbetrag : pLOA.deinheit;
      Logger.Debug($"Mitarbeiter {PersKey}: Zielbetrag:{dZielBetrag}");

      //Tarif bestimmen
      var sKanton = _cantonService.GetCantonShortName(versicherung.fk_versicherung.fk_kanton);
      if (sKanton.IsNullOrEmpty())
        throw new BerechnungErrorException(BerechnungErrors.BerechnungErrorKantonMapping404,
          mitarbeiter.fk_qstort?.fk_kanton?.ToString());

      // The lookup passes the untrimmed qstcode, whereas the checks above used the trimmed code.
      if (_qstTarifService.TryGetQstTarif(Lohnlauf.GetAbrechnungsDatum().Year, mitarbeiter.qstcode,
        sKanton, dZielBetrag, out var tarif))
      {
        Logger.Debug($"Mitarbeiter {PersKey}: Tarif gefunden =>{tarif}");
        if (mitarbeiter.fk_qst == null)
          throw new BerechnungErrorException(BerechnungErrors.BerechnungErrorQstTyp404, null);
        // A tax type other than PROZENT or BETRAG matches no case and leaves the result at 0.
        switch (mitarbeiter.fk_qst)
        {

          case (int)QSteuerTyp.PROZENT:
            Logger.Debug($"Mitarbeiter {PersKey}: Tarif % {tarif?.Steuerpr}");
            lQSteuer = tarif?.Steuerpr ?? 0;
            break;
          case (int)QSteuerTyp.BETRAG:
            Logger.Debug($"Mitarbeiter {PersKey}: Tarif Betrag {tarif?.Steuerfr}");
            lQSteuer = tarif?.Steuerfr ?? 0;
            break;
        }
      }
      else
        throw new BerechnungErrorException(BerechnungErrors.BerechnungErrorQstTarif404,
          string.Format(Resources.Loer_QSteuer_Jahr__0___Code__1___Kanton__2___Einkommen__3__,
          Lohnlauf.GetAbrechnungsDatum().Year, mitarbeiter.qstcode, sKanton, dZielBetrag));
      return lQSteuer;
    }
  }
}
