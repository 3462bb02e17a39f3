/*
 * Computes social-insurance wage ceilings and floors from the AHV and insurance rate tables,
 * scaling a yearly table value by days/360 and rounding it. It counts an employee's insurance
 * days, either from all working periods or from the date an insurance code last changed, and
 * caches these counts per person in LoerCache. VerbuchungimPersonalstamm evaluates the booking
 * formulas of the current pay run and writes each result into a reserve, calculation or salary
 * field chosen by the field number's range. CalculateBvgLohnJahr derives the pension-insured
 * yearly wage. The IsBerechenbar... checks run in a fixed order and report the first failure as a
 * BerechnungErrors value.
 */
#region

using System;
using System.Collections.Generic;
using System.Data;
using System.Globalization;
using System.Linq;
using System.Runtime.CompilerServices;
using Commons;
using Commons.Exceptions;
using Commons.OperationResult;
using Commons.Service;
using DevExpress.Xpo;
using MIVORIO.BIZ.Dao;
using MIVORIO.BIZ.Model;
using MIVORIO.BIZ.Parser;
using MIVORIO.BIZ.Qst2021;
using MIVORIO.BIZ.Qst2021.API;
using Payroll.DataAccess.Extensions;
using Payroll.Model;
using NLog;
using JetBrains.Annotations;
using StructureMap;

#endregion

namespace MIVORIO.BIZ
{
    public partial class Loer
    {
        /// <summary>
        /// One NLog logger shared by all instances; the debug lines below trace every intermediate
        /// value of the limit and booking calculations.
        /// </summary>
        private static readonly ILogger Logger = LogManager.GetCurrentClassLogger();

        /// <summary>
        /// Reads one cell of a dynamic AHV table for the given insurance: zeile selects the row by
        /// Notation, and spalte picks the column (0 wage from, 1 wage to, 2/3 employee male/female,
        /// 4/5 employer male/female). A null insurance, a missing row or an unknown column gives 0.
        /// </summary>
        private double DynAHVValue(sal_versicherungen vers, int zeile, int spalte)
        {
            if (vers == null) {
                return 0;
            }

            // The AHV insurance type itself takes its values from the AHV data provider for the
            // billing date, not from the insurance history.
            if (vers.VersTyp == (int) SwissdecDef.VersTyp.AHV) {
                return GetAhvData(zeile, spalte);
            }

            var dynAhv = LoerCache.GetVersHist(vers.key_versicherung)
                                  ?.sal_dynahv.FirstOrDefault(entry => entry.Notation == zeile);

            if (dynAhv == null) {
                return 0;
            }

            switch (spalte) {
                case 0:
                    return dynAhv.Lohn_ab;
                case 1:
                    return dynAhv.Lohn_bis;
                case 2:
                    return dynAhv.AN_m;
                case 3:
                    return dynAhv.AN_w;
                case 4:
                    return dynAhv.AG_m;
                case 5:
                    return dynAhv.AG_w;
            }

            return 0;
        }

        /// <summary>
        /// Same column layout as DynAHVValue, read from the AHV model valid at the run's billing
        /// date. The key holds the billing date, row and column, so runs in different periods never
        /// share an entry.
        /// </summary>
        private double GetAhvData(int zeile, int spalte)
        {
            DynAhvModel dyn = null;
            var           cacheKey   = $"AhvData_{Lohnlauf.Abrechnungsdatum:dd.MM.yyyy}_{zeile}_{spalte}";
            if (LoerCache.TryGetValue(cacheKey, out DynAhvModel cachedDynAhv)) {
                dyn = cachedDynAhv;
            } else {
                // Only a found row is cached, so a missing row is looked up again on every call
                // and keeps returning 0.
                dyn = _ahvDataProvider.GetModel(Lohnlauf.Abrechnungsdatum)
                                      ?.DynAhvModel.FirstOrDefault(entry => entry.Notation == zeile);
                if (dyn != null) {
                    LoerCache.SetCache(cacheKey, dyn, 180);
                }
            }

            if (dyn == null) {
                return 0;
            }

            switch (spalte) {
                case 0:
                    return dyn.LohnAb;
                case 1:
                    return dyn.LohnBis;
                case 2:
                    return dyn.AnM;
                case 3:
                    return dyn.AnW;
                case 4:
                    return dyn.AgM;
                case 5:
                    return dyn.AgW;
            }

            return 0;
        }

        /// <summary>
        /// Column mapping for a SUVA rate row: 0/1 occupational-accident employer male/female, 2/3
        /// non-occupational employee male/female, 4/5 non-occupational employer male/female. A null
        /// row or an unknown column gives 0.
        /// </summary>
        private double DynSUVA(sal_dynsuva dyn, int spalte)
        {
            if (dyn == null) {
                return 0;
            }

            switch (spalte) {
                case 0:
                    return dyn.BUAG_m;
                case 1:
                    return dyn.BUAG_w;
                case 2:
                    return dyn.NBUAN_m;
                case 3:
                    return dyn.NBUAN_w;
                case 4:
                    return dyn.NBUAG_m;
                case 5:
                    return dyn.NBUAG_w;
            }

            return 0;
        }

        /// <summary>
        /// Reads the job's austrittaufheben flag only; unlike NachzahlungNachAustritt it does not
        /// require an exit date.
        /// </summary>
        private bool IsNachzahlungNachAustritt()
        {
            return Convert.ToBoolean(LoerCache.StellenData(StellenKey).austrittaufheben);
        }

        /// <summary>
        /// True when the job's exit lies in a different calendar year than the billing date, i.e. a
        /// back payment booked in a year after the exit.
        /// </summary>
        private bool IsNachzahlungNachAustrittInFolgeJahr()
        {
            return NachzahlungNachAustritt(austritt => 
                austritt.Year != Lohnlauf.Abrechnungsdatum.Year);
        }

        /// <summary>
        /// Returns false when the job's austrittaufheben flag is not set; otherwise it requires an
        /// exit date and hands that date to the year test.
        /// </summary>
        private bool NachzahlungNachAustritt(Func<DateTime, bool> yearFunc)
        {
            var  stelle = LoerCache.StellenData(StellenKey);
            var bNachzahlung = Convert.ToBoolean(stelle.austrittaufheben);
            if (!bNachzahlung) return false;
            if (bNachzahlung) {
                if (!stelle.Stelle_Austritt.HasValue) {
                    // A back payment after exit without an exit date cannot be placed in time, so
                    // the calculation stops with an error here.
                    throw
                        new BerechnungErrorException(BerechnungErrors
                                                        .UngueltigerAustrittsDatumEingegeben);
                }
            }

            return (yearFunc(stelle.Stelle_Austritt.Value));
        }

        /// <summary>
        /// Sums a wage type over the month range through JahresGesLohn, passing along the current
        /// run's back-payment-in-next-year and cancelled-exit settings.
        /// </summary>
        private double GetSumAmount(int lohnart, IRange<int> monthRange)
        {
            return JahresGesLohn(lohnart, monthRange.Start, monthRange.End,
                                       true, _isNachzahlungInFolgeJahr ? 1 : 0,
                                       true, false, -1, false,
                                       _mBAustrittaufheben, -1, false);
        }

        /// <summary>
        /// Upper wage limit for the insurance mapped to this person code: the table's Lohn_bis is
        /// scaled by days/360 and rounded. Example: 180 days with Lohn_bis 120000 gives 180 *
        /// 120000 / 360 = 60000 before rounding.
        /// </summary>
        private double MaxLohn(LohncodePerson lcp, int days)
        {
            var lcMapping = LoerCache.GetLcMappings(lcp);
            if (lcMapping.FkDynAHV == null) {
                //Wenn keine AHV Berufung ist dann muss die Anzahl Tage reduziert werden um die bezogenen Tage
                var stelle   = LoerCache.StelleStruct(StellenKey);
                var bezTage = Commons.Utils.GetSVTage(stelle.Stelle_Eintritt, stelle.Stelle_Austritt,
                                                      Lohnlauf.Abrechnungsdatum);
                days -= bezTage;
            }

            // Without an insurance history for the mapping there is no limit, and 0 is returned
            // rather than an unlimited value.
            var dynVers = LoerCache.GetVersHist(lcMapping);
            if (dynVers == null) {
                return 0;
            }

            var notation = lcMapping.FkDynAHV?.Notation;
            var dyn = dynVers.sal_dynahv
                             ?.FirstOrDefault(entry => entry.Notation == notation);
            if (dyn == null) {
                return 0;
            }

            double lohn_bis = dyn.Lohn_bis;

            // RoundingService.Round is called with 2 and 0.05; a null result from it becomes 0.
            return
                RoundingService.Round((days * lohn_bis / 360), 2,
                                      0.05) ??
                0;
        }

        /// <summary>
        /// Lower wage limit, built like MaxLohn but from Lohn_ab and without reducing the days.
        /// Example: 90 days with Lohn_ab 2400 gives 90 * 2400 / 360 = 600 before rounding.
        /// </summary>
        private double UntereGrenze(LohncodePerson lcp, int days)
        {
            var lcMapping = LoerCache.GetLcMappings(lcp);

            var dynVers = LoerCache.GetVersHist(lcMapping);
            if (dynVers == null) {
                return 0;
            }

            var notation = lcMapping.FkDynAHV?.Notation;
            var dyn = dynVers.sal_dynahv
                             ?.FirstOrDefault(entry => entry.Notation == notation);
            if (dyn == null) {
                return 0;
            }

            double lohn_ab = dyn.Lohn_ab;

            return RoundingService.Round((days * lohn_ab / 360), 2, 0.05) ??
                   0;
        }

        /// <summary>
        /// Picks the source of the insurance day count: if the employee's code for this person code
        /// changed, or a new insurance timeline begins, in the billing period, days are counted
        /// from that date; otherwise they come from all working periods.
        /// </summary>
        private int GetRealSvDays4Employee(LohncodePerson lcp)
        {
            Logger.Debug($"Check if insurance code has changed or a new insurance timeline for lcp {lcp} is available");
            var changeDate = _lohncodeMaHistMappingDao.WhenHasCodeChanged(_histLc.fk_mitarbeiter.key_mitarbeiter,
                                                                          Lohnlauf.Abrechnungsdatum, lcp);
            int result     = 0;
            if (changeDate is null) {
                Logger.Debug($"Insurance code has not changed, no new insurance timeline for lcp {lcp}");
                result = GetSvDaysEmployee();
            } else {
                Logger.Debug($"Insurance code has changed, or  new insurance timeline found {changeDate:dd.MM.yyyy} for lcp {lcp}");
                result = AnzahlTageFrom(changeDate.Value);
            }

            Logger.Debug($"Got {result} SV days from employee data");
            return result;
        }

        /// <summary>
        /// Counts insurance days over all of the person's working periods up to the billing date,
        /// taking the back-payment-in-next-year setting into account. The result is cached per
        /// person for 180 under a key that holds only PersKey.
        /// </summary>
        private int GetSvDaysEmployee()
        {
            var cacheKey = $"{PersKey}_SVDays_Pers";
            if (LoerCache.TryGetValue(cacheKey, out int svDays)) {
                return svDays;
            }

            var periods = _einaustrittDao.GetWorkingPeriods(PersKey);
            var days = Utils.CalculateSVDays(periods, Lohnlauf.GetAbrechnungsDatum(),
                                                _isNachzahlungInFolgeJahr);
            LoerCache.SetCache(cacheKey, days, 180);
            return days;
        }

        /// <summary>
        /// Counts insurance days from a start date: the overlap of from..end of billing month,
        /// start of billing year..end of billing month, and job entry..job exit. A missing entry
        /// date falls back to from and a missing exit date to the end of the billing month.
        /// </summary>
        private int AnzahlTageFrom(DateTime from)
        {
            var cacheKey = $"{PersKey}_SVDays_Pers_From_{from:yyyyMMdd}";
            if (LoerCache.TryGetValue(cacheKey, out int svDays)) {
                return svDays;
            }

            var stelle = LoerCache.StelleStruct(StellenKey);
            var beginYear = new Range<DateTime>(from, Lohnlauf.Abrechnungsdatum.LastDayOfMonth());
            var abrechnungsmonat = new Range<DateTime>(Lohnlauf.Abrechnungsdatum.FirstDayOfYear(),
                                                       Lohnlauf.Abrechnungsdatum.LastDayOfMonth());
            var stelle_eintrittAustritt = new Range<DateTime>(stelle.Stelle_Eintritt ?? from,
                                                              stelle.Stelle_Austritt ??
                                                              Lohnlauf.Abrechnungsdatum
                                                                  .LastDayOfMonth ());
            // Example: from in March, job entry in February and a billing month of June intersect
            // to March through June.
            var rangeFirst = Commons.Utils.Intersect(new List<IRange<DateTime>>() {
                beginYear, abrechnungsmonat, stelle_eintrittAustritt
            });

            var result = Commons.Utils.AnzahlSVTage((Range<DateTime>) rangeFirst);
            LoerCache.SetCache(cacheKey, result, 180);
            return result;
        }

        /// <summary>
        /// AHV wage ceiling for the given days. A table value of 0 means no ceiling and returns
        /// double.MaxValue; this check comes before the pension test, so a missing value wins even
        /// for pensioners.
        /// </summary>
        private double MaxLohnAhv(int days, bool bAuchRentner = false)
        {
            var maxValue = DynAHVValue("AHV", 3, 1);
            if (maxValue == 0) {
                return double.MaxValue;
            }

            // Pensioners get a ceiling of 0 unless bAuchRentner asks for the regular ceiling.
            if (!bAuchRentner && IsPensioned()) {
                return 0;
            }

            return RoundingService.Round((days * maxValue / 360), 2, 0.05) ?? 0;
        }

        /// <summary>
        /// UVG ceiling scaled by days/360 from the company's social-insurance base value; a value
        /// of 0 means no ceiling (double.MaxValue).
        /// </summary>
        private double MaxLohnUvg(int days)
        {
            var limite = MandBasisSozialVersich("UVG", 101);
            if (limite == 0) {
                return double.MaxValue;
            }

            return RoundingService.Round((days * limite / 360), 2, 0.05) ?? 0;
        }

        /// <summary>
        /// ALV ceiling, computed like MaxLohnAhv from row 4 instead of row 3, with the same zero
        /// and pensioner rules.
        /// </summary>
        private double MaxLohnAlv(int days, bool bAuchRentner = false)
        {
            var maxValue = DynAHVValue("AHV", 4, 1);
            if (maxValue == 0) {
                return double.MaxValue;
            }


            if (!bAuchRentner && IsPensioned()) {
                return 0;
            }

            return RoundingService.Round((days * maxValue / 360), 2, 0.05) ?? 0;
        }

        /// <summary>
        /// Finds a company table entry by exact, case-sensitive match on both bezeichnung and
        /// zusatzwert1. Blank inputs or no match return null.
        /// </summary>
        private sal_firmaindividualtabellen GetEntryByBezeichnungAndZusatwert1(string bezeichnung,
                                                                               string zw1)
        {
            if (string.IsNullOrWhiteSpace(bezeichnung) || string.IsNullOrWhiteSpace(zw1)) {
                return null;
            }

            // The whole table is loaded into memory through the default XPO session and filtered
            // there.
            return new XPCollection<sal_firmaindividualtabellen>(XpoDefault.Session).ToList()
                                                                                .FirstOrDefault(entry
                                                                                    => string.Equals(entry.bezeichnung,
                                                                                        bezeichnung)
                                                                                       && string
                                                                                          .Equals(entry.zusatzwert1,
                                                                                               zw1));
        }

        /// <summary>
        /// Verbuchen im Pers: Speichert die Lohnläufe an den entsprechende Berechnung, Salär oder Reservefeldern
        /// </summary>
        /// <param name="lPersStelle">PersStelle-Key</param>
        /// <returns>true, wenn Salärfelder geändert wurden</returns>
        public bool VerbuchungimPersonalstamm(int lPersStelle, bool bBeimSpeichern = false)
        {
            // Runs after the calculation: it evaluates each booking formula for the job in the
            // current run and stores the result in the target field.
            Logger.Debug($"Start Verbuchung for Stelle {lPersStelle}");
            bool geaendert = false;
            // The flag selects which wage types are handled: those booked on save (1) or those
            // booked during the run (0).
            int bs         = bBeimSpeichern ? 1 : 0;

            // Only unfixed year rows of the current company, this job and the current run are
            // read, and only for wage types with a booking field above 0. The numeric values are
            // built into the SQL text.
            var sql =
                @"SELECT sal_jahr.fk_persstelle, sal_lohnarten.lc_verbuchen_pers, sal_lohnarten.verbuchungsformel, sal_lohnarten.key_lohnart, sal_jahr.FK_Pers, sal_jahr.FK_LohnLauf " +
                @"FROM sal_jahr " +
                @"INNER JOIN sal_firmaLohnlaeufe ON key_lohnlauf = FK_Lohnlauf " +
                @"LEFT JOIN sal_lohnarten ON sal_jahr.fk_lohnart = sal_lohnarten.key_lohnart " +
                $"   AND sal_jahr.fk_firma = sal_lohnarten.fk_firma WHERE sal_jahr.fixiert=0 "    +
                $"  AND sal_jahr.fk_firma={SessionManager.Current.Firma} "                   +
                "   AND sal_lohnarten.lc_verbuchen_pers > 0 "                           +
                $"  AND sal_jahr.fk_persstelle={lPersStelle} "                                +
                $"  AND sal_lohnarten.verbuch_beimspeichern={bs} "                            +
                $"  AND FK_LohnLauf = {Lohnlauf.AktuellerKey}";

            // The first result set holds the column metadata and the second the rows; ColumnNames
            // maps the field codes to column positions.
            var r = XpoDefault.Session.ExecuteQueryWithMetadata(sql);
            var columnNames = r.ResultSet[0].ColumnNames();
            var verbuchungList = r.ResultSet[1].Rows
                  .Select(row => new
                      {
                          PersStelleKey = columnNames.GetIntegerOrNull(row,
                                            (int) SwissdecDef.Feldcode.fk_persstelle),
                          BSfeld = columnNames.GetIntegerOrNull(row,
                                            (int) SwissdecDef.Feldcode.lc_verbuchen_pers),
                          BSformel       = columnNames.GetString(row, (int) SwissdecDef.Feldcode.verbuchungsformel),
                          LohnartKey     = columnNames.GetIntegerOrNull(row, (int) SwissdecDef.Feldcode.key_lohnart),
                          PersKey        = columnNames.GetIntegerOrNull(row, (int) SwissdecDef.Feldcode.fk_pers),
                          LohnlaufKey    = columnNames.GetIntegerOrNull(row, (int) SwissdecDef.Feldcode.fk_lohnlauf)
                      })
                    .Select(x => new VerbuchenRow
                    {
                        StelleKey = x.PersStelleKey,
                        VerbFeld = x.BSfeld,
                        Formula = x.BSformel,
                        LohnartKey = x.LohnartKey,
                        PersKey = x.PersKey,
                        LohnlaufKey = x.LohnlaufKey                        
                    }).ToList();
                    
            Logger.Debug($"Found {verbuchungList?.Count()} Verbuchungen for Stelle {lPersStelle}");
            if (verbuchungList.IsNullOrEmpty()) {
                return false;
            }

            // Each row must carry a wage type, job, person and non-negative booking field; one
            // incomplete row aborts the whole booking with VerbuchungFehlgeschlagen, and rows
            // already written stay written.
            foreach (var bsResult in verbuchungList) {
                if (!bsResult.LohnartKey.HasValue || bsResult.LohnartKey.Value <= 0) {
                    Logger.Error("Verbuchungserror: keine Lohnart");
                    throw new BerechnungErrorException(BerechnungErrors.VerbuchungFehlgeschlagen);
                }

                if (!bsResult.StelleKey.HasValue || bsResult.StelleKey.Value <= 0) {
                    Logger.Error("Verbuchungserror: keine Stelle");
                    throw new BerechnungErrorException(BerechnungErrors.VerbuchungFehlgeschlagen);
                }

                if (!bsResult.PersKey.HasValue || bsResult.PersKey.Value <= 0) {
                    Logger.Error("Verbuchungserror: keine Pwerson");
                    throw new BerechnungErrorException(BerechnungErrors.VerbuchungFehlgeschlagen);
                }

                if (!bsResult.VerbFeld.HasValue || bsResult.VerbFeld.Value < 0) {
                    Logger.Error("Verbuchungserror: keine Verbuchungsfeld");
                    throw new BerechnungErrorException(BerechnungErrors.VerbuchungFehlgeschlagen);
                }

                // During a run (not on save) the cancelled-exit flag of the job is reset and saved
                // when GetBFeld(3) is set; this is checked for every row.
                if (!bBeimSpeichern && GetBFeld(3)) {
                    Logger.Debug("Austritt aufheben");
                    var afs = LoerCache.StellenData(StellenKey);
                    afs.austrittaufheben = 0;
                    afs.Save();
                }

                // Rows without a formula are skipped.
                if (!string.IsNullOrEmpty(bsResult.Formula)) {
                    Logger.Debug("Parsing formula: " + bsResult.Formula);
                    // The parser evaluates the formula against this instance, so the person, job
                    // and wage type keys must be set first for formula functions to read the right
                    // data.
                    SetPersStellenKey(bsResult.PersKey.Value, bsResult.StelleKey.Value);
                    LoaKey = bsResult.LohnartKey.Value;
                    // A parser error fails the booking like the checks above; the result is
                    // converted with the invariant culture.
                    var retVal =
                        Convert.ToDouble( _parser.TryGetValue(bsResult.Formula, this, out FormulaError error),
                                          CultureInfo.InvariantCulture);
                    if (error != null) {
                        throw new BerechnungErrorException(BerechnungErrors.VerbuchungFehlgeschlagen, error.Message);
                    }
                    Logger.Debug($"RetVal formula: {retVal}");
                    // The field number picks the target: 6501–7000 is a job calculation field at
                    // number - 500 (6600 → 6100), 6001–6500 a job reserve field as is, 5001–6000 a
                    // salary field, 4501–5000 a person calculation field at number - 500,
                    // 4001–4500 a person reserve field. Results outside these ranges are computed
                    // but not stored.
                    if (bsResult.VerbFeld.Value >= 6501 &&
                        bsResult.VerbFeld.Value <= 7000) {
                        Resfelder.SetWert(StellenKey, bsResult.VerbFeld.Value - 500, ReserveFeldTyp.Berechnung,
                                          retVal);
                    } else if (bsResult.VerbFeld.Value >= 6001
                               && bsResult.VerbFeld.Value <= 6500) {
                        Resfelder.SetWert(StellenKey, bsResult.VerbFeld.Value, ReserveFeldTyp.Reserve,
                                          retVal);
                    } else if (bsResult.VerbFeld.Value >= 5001
                               && bsResult.VerbFeld.Value <= 6000) {
                        var sfNr = bsResult.VerbFeld.Value;
                        // Salary field numbers from 5100 up are shifted down by 100 (5150 → 5050);
                        // 5001–5099 are stored unchanged.
                        if (sfNr >= 5100) {
                            sfNr -= 100;
                        }

                        Logger.Debug(
                            $"Storing salärfeld {sfNr} on stelle: {bsResult.StelleKey}, wert:{retVal}");
                        _salaerDao.Save(StellenKey, sfNr, retVal);
                        // Only salary field writes set the return value; reserve and calculation
                        // field writes do not.
                        geaendert = true;
                    } else if (bsResult.VerbFeld.Value >= 4501
                               && bsResult.VerbFeld.Value <= 5000) {
                        ResfelderPers.SetWert(PersKey, bsResult.VerbFeld.Value - 500,
                                              ReserveFeldTyp.Berechnung, retVal);
                    } else if (bsResult.VerbFeld.Value >= 4001
                               && bsResult.VerbFeld.Value <= 4500) {
                        ResfelderPers.SetWert(PersKey, bsResult.VerbFeld.Value, ReserveFeldTyp.Reserve,
                                              retVal);
                    }
                }
            }

            if (geaendert) {
                //Den Cache löschen wenn Salärfelder geändert wurden weil sp_Stellen bereits gecached wird
                LoerCache.DeleteAllCache();
            }

            return geaendert;
        }

        /// <summary>
        /// Berechnung der BVG-Versicherung . Spezifisch für BVG
        /// </summary>
        public double CalculateBvgLohnJahr(double jahresLohn, double eintrittSchwelle,
                                           double minKoordLohn, double koordAbzug, double obereLimite,
                                           bool pensumBerücksichtigen, double pensum)
        {
            // Wages below the entry threshold are not insured at all; a wage exactly equal to the
            // threshold is.
            if (jahresLohn < eintrittSchwelle) {
                Logger.Debug($"Jahreslohn ({jahresLohn}) < (eintrittSchwelle {eintrittSchwelle}): 0");
                return 0.0;
            }

            // The coordination deduction is scaled by the work percentage given in percent.
            // Example: deduction 25000 at 80 gives 20000.
            if (pensumBerücksichtigen) {
                Logger.Debug($"Pensum wird berücksichtigt Pensum:{pensum}%");
                Logger.Debug($"Koordinationsabzug 100%:{koordAbzug}");
                koordAbzug *= pensum / 100.0;
                Logger.Debug($"Koordinationsabzug Pensum {pensum}%:{koordAbzug}");
            }

            // The wage is capped at the upper limit before the deduction is subtracted, and the
            // result never falls below minKoordLohn, even when the deduction exceeds the wage.
            // Example: wage 50000, limit 80000, deduction 20000, minimum 3000 gives max(3000,
            // 30000) = 30000.
            var effectiveJahresLohn = Math.Min(jahresLohn, obereLimite);
            Logger.Debug($"Max Lohn  {effectiveJahresLohn}");
            var maxKoordLohn = effectiveJahresLohn - koordAbzug;
            Logger.Debug($"maxKoordLohn   {maxKoordLohn}");
            var result = Math.Max(minKoordLohn, maxKoordLohn);
            Logger.Debug($"BVG-Lohn: {result}");
            return result;
        }        

        /// <summary>
        /// Returns the withholding-tax model already cached for the current person, or null; it
        /// never loads one.
        /// </summary>
        public IQstModel GetQstModel()
        {
            if (_qstDataCache.TryGetValue(PersKey, out var model)) {
                return model;
            }

            return null;
        }

        /// <summary>
        /// Builds the SQL that reads an employer or employee contribution from the dynamic pension
        /// table for the employee's age and gender. It uses the pension mapping and insurance
        /// history of person code Ervg.
        /// </summary>
        private string GetDynPKByAlter(DynPKDef def, sal_lohncodeHist lcHist)
        {
            Logger.Debug($"GetDynPKByAlter => {def}, lcHist:{lcHist}");

            var maLcHist = lcHist.fk_mitarbeiter;
            var thisPerson = LoerCache.GetLcMappings(LohncodePerson.Ervg);
            var versHist = LoerCache.GetVersHist(thisPerson);

            Logger.Debug($"mitarbeiter => {maLcHist}");

            // Age is the difference of calendar years between billing date and birth date,
            // ignoring the birthday; a missing birth date gives 0.
            var alter = maLcHist.GebDatum.HasValue
                ? Lohnlauf.Abrechnungsdatum.Year - maLcHist.GebDatum.Value.Year
                : 0;
            Logger.Debug($"mitarbeiter alter => {alter}");

            var geschlecht = Mitarbeiter.GetGeschlecht(maLcHist);
            var alterColumn = geschlecht == Geschlecht.Mann
                ? "Alter_von_m"
                : "Alter_von_f";
            var column = GetDynPKColumn(def, geschlecht);
            // Only employer and employee contributions have a column; any other definition aborts
            // with EckdatenNichtGefunden.
            if (column.IsNullOrEmpty()) {
                throw new BerechnungErrorException(BerechnungErrors.EckdatenNichtGefunden,
                                                   Convert.ToString(def));
            }

            // Selects the age band with the highest lower bound not above the age. Example: bands
            // starting at 25, 35 and 45 with age 40 give the 35 band. Quotes in the insurance code
            // are doubled before being embedded.
            return
                $"SET DATEFORMAT ymd \n" +
                $"select TOP 1 {column} from sal_dynpk " +
                $"inner join sal_bvgtabellen on sal_dynpk.fk_bvgtabellen = sal_bvgtabellen.key_bvg " +
                $"and RTRIM(sal_bvgtabellen.bezeichnung) = '{thisPerson.VersCode.SecureTrim()?.Replace("'", "''")}' " +
                $"and {alterColumn} <= {alter} " +
                $"and sal_dynpk.fk_versichhist = {versHist.key_versicherungshist} " +
                $"order by {alterColumn} desc ";
        }

        /// <summary>
        /// Maps contribution kind and gender to a sal_dynpk column; anything else gives an empty
        /// string, which GetDynPKByAlter treats as an error.
        /// </summary>
        private string GetDynPKColumn(DynPKDef def, Geschlecht gender)
        {
            switch (def) {
                case DynPKDef.Arbeitgeberbeitrag:
                    return gender == Geschlecht.Mann ? "AG_m" : "AG_w";
                case DynPKDef.Arbeitnehmerbeitrag:
                    return gender == Geschlecht.Mann ? "AN_m" : "AN_w";
            }

            return string.Empty;
        }

        /// <summary>
        /// Looks up the main gross wage type once and keeps it in _bruttoLohn; -1 is treated as not
        /// yet looked up.
        /// </summary>
        private int GetBruttoLohn()
        {
            if (_bruttoLohn == -1) {
                _bruttoLohn = SwissdecDef.GetLohnart(LohnartenDef.Haupt,
                                                     SwissdecDef.LohnartTyp.BRUTTO);
            }

            return _bruttoLohn;
        }

        /// <summary>
        /// Same lazy lookup for the main net wage type, kept in _nettoLohn.
        /// </summary>
        private int GetNettoLohn()
        {
            if (_nettoLohn == -1) {
                _nettoLohn = SwissdecDef.GetLohnart(LohnartenDef.Haupt,
                                                    SwissdecDef.LohnartTyp.NETTO);
            }

            return _nettoLohn;
        }
        /// <summary>
        /// Same lazy lookup for the main payout wage type, kept in _auszahlungsLohnart.
        /// </summary>
        private int GetAuszahlungsLohnart()
        {
            if (_auszahlungsLohnart == -1) {
                _auszahlungsLohnart = SwissdecDef.GetLohnart(LohnartenDef.Haupt,
                                                             SwissdecDef.LohnartTyp
                                                                        .AUSZAHLUNGSART);
            }

            return _auszahlungsLohnart;
        }

        /// <summary>
        /// Prüft, ob die Stelle berechenbar ist und bei Nettopersonen eine Nettolohnart definiert ist.
        /// </summary>
        private Maybe<bool, BerechnungErrors> IsBerechenbarMitNetto(int stelleKey,
                                                                                   int persKey,
                                                                                   int lohnlaufKey)
        {
            // The job check runs on the current StellenKey; its error is passed on unchanged.
            var error = IsBerechenbar(StellenKey);
            if (error != BerechnungErrors.OK) {
                return Maybe<bool, BerechnungErrors>
                                      .CreateFailure(error);
            }

            // A net-paid person can only be calculated when a net wage type is set; 0 means none.
            if (_bPersNetto && _mSkNettoLoa == 0) {
                return Maybe<bool, BerechnungErrors>
                                      .CreateFailure(BerechnungErrors
                                                        .LohnartFuerNettoPersonNotDefiniert);
            }

            return Maybe<bool, BerechnungErrors>.CreateSuccess(true);
        }


        /// <summary>
        /// Prüft, ob die Stelle berechenbar ist und weder im Lohnlauf noch danach bereits eine Berechnung besteht.
        /// </summary>
        private Maybe<bool, BerechnungErrors> IsBerechenbarOhneBerechnung(int stelleKey,
                                                                                         int persKey,
                                                                                         int lohnlaufKey)
        {
            // Checks run in order and the first failure is returned: job not calculable, already
            // calculated in this run, a later calculation existing, then missing net wage type.
            var error = IsBerechenbar(StellenKey);
            if (error != BerechnungErrors.OK) {
                return Maybe<bool, BerechnungErrors>
                                      .CreateFailure(error);
            }


            if (HatPersonBerechnung(-1, StellenKey, 2, lohnlaufKey)) {
                return Maybe<bool, BerechnungErrors>
                                      .CreateFailure(BerechnungErrors.MitarbeiterBereitsBerechnet);
            }

            // A returned value is the error to report; no value means no later calculation blocks
            // this one.
            var hatNachfolgendeBerechnung =
                HatPersonNachfolgendeBerechnung(PersKey,
                                                Lohnlauf.Abrechnungsdatum);

            if (hatNachfolgendeBerechnung.HasValue) {
                return Maybe<bool, BerechnungErrors>
                                      .CreateFailure(hatNachfolgendeBerechnung.Value);
            }


            if (_bPersNetto && _mSkNettoLoa == 0) {
                return Maybe<bool, BerechnungErrors>
                                      .CreateFailure(BerechnungErrors
                                                        .LohnartFuerNettoPersonNotDefiniert);
            }

            return Maybe<bool, BerechnungErrors>.CreateSuccess(true);
        }
        
        /// <summary>
        /// Pairs an entry date and an exit date; either may be missing.
        /// </summary>
        private class EinAustritt
        {
            /// <summary>
            /// Marks the parameterless constructor and the members for JetBrains analysis as used
            /// implicitly, so they are not reported as unused.
            /// </summary>
            [UsedImplicitly(ImplicitUseTargetFlags.WithMembers)]
            public EinAustritt()
            {
            }

            public EinAustritt(DateTime? ein, DateTime? aus)
            {
                Ein = ein;
                Aus = aus;
            }

            public DateTime? Aus { get; set; }

            public DateTime? Ein { get; set; }
        }

        /// <summary>
        /// Holds an employee, wage type and job key; the properties are private, so nothing outside
        /// the struct can read them. Two keys of the same three values are equal (SaveBerechnungen
        /// matches the stored rows with the new ones by them).
        /// </summary>
        private struct JahrBerechnungsKey
        {
            public JahrBerechnungsKey(int ma, int lohnart, int stelle)
            {
                Mitarbeiter = ma;
                Lohnart = lohnart;
                Stelle = stelle;
            }

            private int Mitarbeiter { get; }
            private int Lohnart { get; }
            private int Stelle { get; }
        }

        /// <summary>
        /// One row of the booking query; the keys are nullable because each column is read as a
        /// nullable value and checked before use.
        /// </summary>
        private class VerbuchenRow
        {
            public int? PersKey { get; set; }

            public int? StelleKey { get; set; }

            public int? VerbFeld { get; set; }

            public string Formula { get; set; }

            public int? LohnartKey { get; set; }

            public int? LohnlaufKey { get; set; }
        }

        private partial class PkEckDaten
        {
            /// <summary>
            /// Fixed code numbers for the pension key figures; each constant keeps one figure's
            /// code in one place.
            /// </summary>
            private const int BeginnBeitragsPflicht_Code = 101;
            private const int EintrittSchwelleJahr_Code = 102;
            private const int MinKoordLohnJahr_Code = 103;
            private const int KoordAbzugJahr_Code = 104;
            private const int ObereLimiteJLohn_Code = 105;
            private const int Pensum_Berücksichtigen = 120;
        }

        public double KtgAbzug2(bool IsKTG2 = true)
        {
            var lcp = IsKTG2 ? LohncodePerson.KTG2 : LohncodePerson.KTG;

            var cacheKey = $"KtgAbzug2_{this.PersKey}_{this.StellenKey}_{lcp}";
            if (LoerCache.TryGetValue<double>(cacheKey, out var ret)) return ret;

            var abzug = 0d;
            var lnUBTB = 91600;
            var lnKTG = 94005;

            if (null == this.MemLoa(lnUBTB))
            {
                throw new BerechnungErrorException(BerechnungErrors.LohnartNichtConfiguriert, string.Format(Properties.Resources.Loer_KtgAbzug__KTG___Lohnart__0__fehlt, lnUBTB));
            }
            if (null == this.MemLoa(lnKTG))
            {
                throw new BerechnungErrorException(BerechnungErrors.LohnartNichtConfiguriert, string.Format(Properties.Resources.Loer_KtgAbzug__KTG___Lohnart__0__fehlt, lnKTG));
            }

            if (!CheckBruttoLohn())
            {
                LoerCache.SetCache(cacheKey, 0, 180);
                return 0;
            }

            var codeChanged = _lohncodeMaHistMappingDao.HasCodeChanged(_histLc.fk_mitarbeiter.key_mitarbeiter, Lohnlauf.Abrechnungsdatum, lcp).Item2;

            var lcMapping = LoerCache.GetLcMappings(lcp);

            var sumUbtb =
                _jahrDao.GetValuesByMonth(PersKey, lnUBTB, lcMapping.VersCode.AsList(), lcp, Lohnlauf.Abrechnungsdatum, _isNachzahlungInFolgeJahr, LoerCache.LohnlaufTyp)
                    .Sum(m => m.Value);
            sumUbtb += Betrag(lnUBTB, true, true);
            sumUbtb += Betrag(lnUBTB, false, false);

            var sumKtg =
                _jahrDao.GetValuesByMonth(PersKey, lnKTG, lcMapping.VersCode.AsList(), lcp, Lohnlauf.Abrechnungsdatum, _isNachzahlungInFolgeJahr, LoerCache.LohnlaufTyp)
                    .Sum(m => m.Value);
            sumKtg += Betrag(lnKTG, true, true);

            int days = GetSvDaysEmployee();

            // Unlike MaxLohn, the lower limit always scales with the employee's full SV days, even
            // when the mapping has no FkDynAHV.
            var unsereGrenze = UntereGrenze(lcp, codeChanged, days);
            var maxLohn = MaxLohn(lcp, codeChanged, days);

            // Below the lower limit nothing is insured, so only the earlier deductions are
            // reversed (abzug becomes -sumKtg). Above it, the insured part is the salary capped at
            // maxLohn minus the lower limit. Example: lower 10000, max 50000, salary 60000,
            // deducted 35000 gives 50000 - 10000 - 35000 = 5000.
            if (sumUbtb > unsereGrenze)
            {
                sumUbtb = Math.Min(sumUbtb, maxLohn);
                abzug = sumUbtb - unsereGrenze - sumKtg;
            }
            else
            {
                abzug -= sumKtg;
            }

            var lohnData = MemLoa(lnKTG);
            if (lohnData != null) lohnData.deinheit = lohnData.dbetrag = abzug;

            LoerCache.SetCache(cacheKey, abzug, 180);

            return abzug;
        }

        private double MaxLohn(LohncodePerson lcp, DateTime from, int days)
        {
            var lcMapping = LoerCache.GetLcMappings(lcp);
            var upToDays = days;
            // Without a linked FkDynAHV the days of the current position are taken off the
            // employee's SV days, so the annual limit only covers days outside this position.
            // Example: 360 SV days, 180 in this position gives upToDays 180.
            if (null == lcMapping.FkDynAHV)
            {
                var StelleData = LoerCache.StelleStruct(StellenKey);
                var StelleTage = Commons.Utils.GetSVTage(StelleData.Stelle_Eintritt, StelleData.Stelle_Austritt, Lohnlauf.Abrechnungsdatum);

                upToDays = days - StelleTage;
            }
            var versHist = LoerCache.GetVersHist(lcMapping);
            // With no insurance history or no matching tariff the limit is 0, so KtgAbzug caps the
            // deduction at 0 minus what was already deducted.
            if (versHist == null) return 0;
            var tarif = versHist.sal_dynahv?.FirstOrDefault(m =>
                m.Zeile == lcMapping.FkDynAHV?.Zeile);
            if (tarif == null) return 0;
            var maxLohn = tarif.Lohn_bis;

            // Wir vermeiden damit die Rundungsdifferenzen
            return RoundingService.Round(upToDays * maxLohn / 360d, 2, 0.05).GetValueOrDefault();
        }

        private double UntereGrenze(LohncodePerson lcp, DateTime from, int days)
        {
            var lcMapping = LoerCache.GetLcMappings(lcp);

            var versHist = LoerCache.GetVersHist(lcMapping);
            if (versHist == null) return 0;
            var tarif = versHist.sal_dynahv?.FirstOrDefault(m =>
                m.Zeile == lcMapping.FkDynAHV?.Zeile);
            if (tarif == null) return 0;
            var maxLohn = tarif.Lohn_ab;

            // Wir vermeiden damit die Rundungsdifferenzen
            return RoundingService.Round(days * maxLohn / 360d, 2, 0.05).GetValueOrDefault();
        }

        public int AnzahlTage()
        {
            return (GetSvDaysEmployee());
        }

        public double BvgTab(string lpAusdruck, double dAlter, int lSpaltenNr)
        {
            var vars = new
            {
                cs = lpAusdruck.SecureTrim()
            };
            double dFactor = 0;
            var Alter = Convert.ToInt32(dAlter);

            var firma = Firma.StandardFirmaData();
            // Column 0 is treated as column 1. Numbers above 3 leave the factor at 0.
            if (lSpaltenNr == 0)
            {
                lSpaltenNr = 1;
            }
            if (this._mBThisIsAMansWorld)
            {
                foreach (var row in new XPQuery<sal_firmabvgtabellen>(XpoDefault.Session).Where(t => t.vonalter_m <= Alter && t.bisalter_m >= Alter && t.key.fk_bvg.bezeichnung == vars.cs && t.key.fk_bvg.fk_firma.key_firma == firma.key_firma))
                {
                    switch (lSpaltenNr)
                    {
                        case 1:
                            dFactor = row.beitragag_m.GetValueOrDefault();
                            break;

                        case 2:
                            dFactor = row.beitragan_m.GetValueOrDefault();
                            break;

                        case 3:
                            dFactor = row.reserve_m.GetValueOrDefault();
                            break;
                    }
                }
            }
            else
            {
                foreach (var row in new XPQuery<sal_firmabvgtabellen>(XpoDefault.Session).Where(t => t.vonalter_f <= Alter && t.bisalter_f >= Alter && t.key.fk_bvg.bezeichnung == vars.cs && t.key.fk_bvg.fk_firma.key_firma == firma.key_firma))
                {
                    switch (lSpaltenNr)
                    {
                        case 1:
                            dFactor = row.beitragag_f.GetValueOrDefault();
                            break;

                        case 2:
                            dFactor = row.beitragan_f.GetValueOrDefault();
                            break;

                        case 3:
                            dFactor = row.reserve_f.GetValueOrDefault();
                            break;
                    }
                }
            }

            return dFactor;
        }

        public double IndividualTabelleVon(string bezeichnung, string zw1)
        {
            double dFactor = 0;
            var row = GetEntryByBezeichnungAndZusatwert1(bezeichnung, zw1);
            if (row != null)
            {
                if (row.vonwert.HasValue)
                {
                    dFactor = row.vonwert.Value;
                }
            }

            return dFactor;
        }

        public double IndividualTabelleBis(string bezeichnung, string zw1)
        {
            double dFactor = 0;
            var row = GetEntryByBezeichnungAndZusatwert1(bezeichnung, zw1);
            if (row != null)
            {
                if (row.biswert.HasValue)
                {
                    dFactor = row.biswert.Value;
                }
            }

            return dFactor;

        }

        public double IndividualTabelleVal(string bezeichnung, string zw1)
        {
            double dFactor = 0;
            var row = GetEntryByBezeichnungAndZusatwert1(bezeichnung, zw1);
            if (row != null)
            {
                if (row.wert.HasValue)
                {
                    dFactor = row.wert.Value;
                }
            }

            return dFactor;
        }

        public double IndividualTabelle(string lpAusdruck, int lWert, string lpAusdruck2, string lpAusdruck3)
        {
            var vars = new
            {
                lWert = lWert
            };
            double dFactor = 0;
            var cs = lpAusdruck;
            var cs2 = lpAusdruck2;
            var cs3 = lpAusdruck3;

            cs = cs.SecureTrim();
            cs2 = cs2.SecureTrim();
            cs3 = cs3.SecureTrim();

            // The cache key is a plain concatenation without separators, so different argument
            // splits that join to the same text share one cached value.
            var key = $"IndividualTabelle{cs}{vars.lWert}{cs2}{cs3}";
            var val = LoerCache.GetCache(key);
            if (val != null) return Convert.ToDouble(val, CultureInfo.InvariantCulture);

            // The full company table is cached under a single key, so later lookups during the run
            // are served from memory.
            var full = (List<sal_firmaindividualtabellen>)LoerCache.GetCache("IndividualTabelleKomplett");
            if (full == null)
            {
                full = new XPQuery<sal_firmaindividualtabellen>(XpoDefault.Session).Where(t =>
                    t.key.fk_individual.fk_firma.key_firma == SessionManager.Current.Firma).ToList();
                LoerCache.SetCache("IndividualTabelleKomplett", full, 180);
            }

            // Only the first row valid on the billing date is used. An open voncode or biscode
            // counts as unbounded on that side.
            foreach (var row in full.Where(t => t.key.fk_individual.bezeichnung == cs && t.auswahlwert == vars.lWert &&
                t.karenzwert == cs2 && t.zusatzfeld1 == cs3 && (t.voncode <= Lohnlauf.Abrechnungsdatum || !t.voncode.HasValue) && (t.biscode >= Lohnlauf.Abrechnungsdatum || !t.biscode.HasValue))
                )
            {
                LoerCache.SetCache(key, row.wert.GetValueOrDefault(), 180);
                return (row.wert.GetValueOrDefault());
            }

            return dFactor;
        }
    }
}
