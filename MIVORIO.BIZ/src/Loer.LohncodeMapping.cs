/*
 * Computes the KTG deduction for the current person and position, the AHV, UVG and ALV salary
 * ceilings prorated by social-insurance days, and the posting of wage-type formula results into
 * position, person and salary fields. KtgAbzug requires wage types 91600, 94000 and 94001 to be
 * present, finds the insurance tariff from the code mapping, and then either hands off to
 * KtgAbzug2 or caps this year's base at the ceiling and subtracts what is already booked.
 * Intermediate and final results go into LoerCache under keys built from PersKey and StellenKey.
 * VerbuchungimPersonalstamm reads unfixed rows of the current run, evaluates each wage type's
 * formula and routes the value by field-number range; writing a salary field clears the whole
 * cache.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using DevExpress.Xpo;
using Commons;
using Commons.Exceptions;
using Commons.Service;
using Payroll.Model;
using StructureMap;

// ReSharper disable ConvertToLocalFunction

namespace MIVORIO.BIZ
{
    using System.Diagnostics.CodeAnalysis;
    using Dao;
    using Model;
    using Parser;

    [SuppressMessage("ReSharper", "InconsistentNaming")]
    partial class Loer
    {
        public double KtgAbzug(string PG, int betrifftLoa)
        {
            // Only 94001 selects KTG2; every other value, including 94000, selects KTG.
            var bKTG2 = betrifftLoa == 94001;

            var lcp = bKTG2 ? Commons.LohncodePerson.KTG2 : Commons.LohncodePerson.KTG;

            // The key combines person, position, code and wage type, so a cached result never
            // crosses employments or deduction types.
            var cacheKey = $"KtgAbzug_{this.PersKey}_{this.StellenKey}_{lcp}_{betrifftLoa}";
            if (LoerCache.TryGetValue<double>(cacheKey, out var ktgAbzug)) return ktgAbzug;

            // All three wage types must be configured even when the result would later turn out to
            // be 0.
            if (null == this.MemLoa(91600))
            {
                throw new BerechnungErrorException(BerechnungErrors.LohnartNichtConfiguriert, String.Format(Properties.Resources.Loer_KtgAbzug_KTG__0_, 91600));
            }
            if (null == this.MemLoa(94000))
            {
                throw new BerechnungErrorException(BerechnungErrors.LohnartNichtConfiguriert, String.Format(Properties.Resources.Loer_KtgAbzug_KTG__0_, 94000));
            }
            if (null == this.MemLoa(94001))
            {
                throw new BerechnungErrorException(BerechnungErrors.LohnartNichtConfiguriert, String.Format(Properties.Resources.Loer_KtgAbzug_KTG__0_, 94001));
            }

            var lcMapping = LoerCache.GetLcMappings(lcp);
            var versHist = LoerCache.GetVersHist(lcMapping);
            // A missing insurance history returns 0 without caching, so the lookup is repeated on
            // every call.
            if (versHist == null) return 0;

            // Picks the row whose step range contains Tg (bounds inclusive) and whose category
            // equals Kat, e.g. Tg 30 with the same Kat matches a row 1..60; a null sal_dynahv also
            // leads to the exception below.
            var tarif = versHist.sal_dynahv?.FirstOrDefault(m =>
                m.von_stufe <= lcMapping.Tg && m.bis_stufe >= lcMapping.Tg && m.von_bezeichnung_stufen == lcMapping.Kat);
            if (tarif == null)
            {
                var errConf = bKTG2 ? "KTG2" : "KTG";
                throw new BerechnungErrorException(BerechnungErrors.TarifInVersicherungNichtConfiguriert, errConf + "-" + lcMapping?.VersCode);
            }

            // The delegated result is not cached under cacheKey here.
            if (tarif.Lohn_ab != 0)
            {
                // weil für KTG das Lohn_ab verwendet wird, muss eine andere Routine verwendet werden
                return KtgAbzug2(bKTG2);
            }

            // Without gross salary the 0 is cached, so later calls skip the database reads.
            if (!CheckBruttoLohn())
            {
                LoerCache.SetCache(cacheKey, 0d, 180);
                return 0;
            }

            // Only the flag part of the tuple is used; MaxLohn takes it into account when working
            // out the ceiling.
            var codeChanged = _lohncodeMaHistMappingDao.HasCodeChanged(_histLc.fk_mitarbeiter.key_mitarbeiter, Lohnlauf.Abrechnungsdatum, lcp).Item2;
            // Year-to-date base summed over the months booked for this insurance code and code
            // type.
            var sumUbtb =
                _jahrDao.GetValuesByMonth(PersKey, 91600, lcMapping.VersCode.AsList(), lcp, Lohnlauf.Abrechnungsdatum, _isNachzahlungInFolgeJahr, LoerCache.LohnlaufTyp)
                    .Sum(m => m.Value);

            // Amount already booked on the deduction wage type this year, subtracted from the
            // capped base below.
            var sumKtg =
                _jahrDao.GetValuesByMonth(PersKey, betrifftLoa, lcMapping.VersCode.AsList(), lcp, Lohnlauf.Abrechnungsdatum, _isNachzahlungInFolgeJahr, LoerCache.LohnlaufTyp)
                    .Sum(m => m.Value);


            var days = GetSvDaysEmployee();

            // -999 is the value MaxLohn returns when there is no ceiling to apply; that case is
            // cached as 0.
            var maxLohn = MaxLohn(lcp, codeChanged, days);
            if (maxLohn == -999)
            {
                LoerCache.SetCache(cacheKey, 0d, 180);
                return 0;
            }

            var ubtb = Betrag(91600, true, true);
            var ubtbNB = Betrag(91600, false, false);

            // Nachzahlungen berücksichtigen
            sumUbtb += ubtb + ubtbNB;

            // Example: ceiling 148200, prior base 50000 and current base 10000 give a cap of
            // 60000; with 3000 already booked and 500 in this run, abzug is 60000 - 3500 = 56500.
            if (sumUbtb < maxLohn) maxLohn = sumUbtb;
            var ktg = Betrag(betrifftLoa, true, true);

            var abzug = maxLohn - (sumKtg + ktg);

            var lohnData = MemLoa(betrifftLoa);
            // Quantity and amount both receive the deduction; betrifftLoa may be a wage type other
            // than the three checked above, hence the exception.
            if (lohnData != null) lohnData.deinheit = lohnData.dbetrag = abzug;
            else throw new BerechnungErrorException(BerechnungErrors.LohnartNichtConfiguriert, string.Format(Properties.Resources.Loer_KtgAbzug__KTG___Lohnart__0__fehlt, betrifftLoa));

            LoerCache.SetCache(cacheKey, abzug, 180);

            return abzug;
        }

        /// <summary>
        /// Annual AHV value prorated by days/360, e.g. 148200 * 90 / 360 = 37050, rounded by
        /// RoundingService with 2 and 0.05; a null rounding result becomes 0.
        /// </summary>
        private double MaxLohnAhv(int days, bool bAuchRentner = false)
        {
            var dMaxLohn = this.DynAHVValue("AHV", 3, 1);
            // An unconfigured value means no ceiling; this check runs before the pension check, so
            // pensioners also get double.MaxValue then.
            if (dMaxLohn == 0)
            {
                return (double.MaxValue);
            }
            // Pensioners get a ceiling of 0 unless bAuchRentner is set.
            if (!bAuchRentner && this.IsPensioned())
            {
                return 0;
            }
            return (RoundingService.Round(days * dMaxLohn / 360d, 2, 0.05).GetValueOrDefault());
        }

        /// <summary>
        /// Same proration as MaxLohnAhv but from the firm's UVG base and with no pension exemption.
        /// </summary>
        private double MaxLohnUvg(int days)
        {
            var MaxLohn = this.MandBasisSozialVersich("UVG", 101);
            if (MaxLohn == 0)
            {
                return (double.MaxValue);
            }
            return RoundingService.Round(days * MaxLohn / 360d, 2, 0.05).GetValueOrDefault();
        }

        /// <summary>
        /// Same as MaxLohnAhv but reads the fourth AHV value.
        /// </summary>
        private double MaxLohnAlv(int days, bool bAuchRentner = false)
        {
            var dMaxLohn = this.DynAHVValue("AHV", 4, 1);
            if (dMaxLohn == 0)
            {
                return (double.MaxValue);
            }
            if (!bAuchRentner && this.IsPensioned())
            {
                return 0;
            }
            return (RoundingService.Round(days * dMaxLohn / 360d, 2, 0.05).GetValueOrDefault());
        }

        private int GetSvDaysEmployee()
        {
            // The key holds only the person, so every position of that person shares one day count
            // for the cache's lifetime.
            var key = $"{this.PersKey}_SVDays_Pers";
            if (LoerCache.TryGetValue<int>(key, out var days)) return days;

            days = Utils.CalculateSVDays(_einaustrittDao.GetWorkingPeriods(PersKey), Lohnlauf.GetAbrechnungsDatum(), _isNachzahlungInFolgeJahr);
            LoerCache.SetCache(key, days, 180);
            return days;
        }

        /// <summary>
        /// Returns null for a blank name or blank extra value without querying; otherwise the first
        /// row of the current firm whose table name and zusatzfeld1 match, or null.
        /// </summary>
        private sal_firmaindividualtabellen GetEntryByBezeichnungAndZusatwert1(string bezeichnung, string zw1)
        {
            var vars = new
            {
                bezeichnung = bezeichnung,
                zw1 = zw1
            };

            if (string.IsNullOrWhiteSpace(vars.bezeichnung) ||
                string.IsNullOrWhiteSpace(vars.zw1))
                return null;

            // All rows of the table are loaded into memory before the filter runs.
            var rows = new XPCollection<sal_firmaindividualtabellen>(XpoDefault.Session).ToList();
            return rows.FirstOrDefault(t => t.key.fk_individual.bezeichnung == vars.bezeichnung &&
                                            t.key.fk_individual.fk_firma.key_firma == SessionManager.Current.Firma &&
                                            t.zusatzfeld1 == vars.zw1);
        }



        public bool VerbuchungimPersonalstamm(int lPersStelle, bool bBeimSpeichern = false)
        {
            Logger.Debug($"Start Verbuchung for Stelle {lPersStelle}");
            var bWirklichVerbucht = false;
            var BeimSpeichern = bBeimSpeichern ? 1 : 0;


            // Selects unfixed rows of the current firm, position and run whose wage type has a
            // posting field and whose save-time flag matches bBeimSpeichern; the interpolated
            // values are all integers.
            var sql =
                "SELECT sal_jahr.fk_persstelle, sal_lohnarten.lc_verbuchen_pers, sal_lohnarten.verbuchungsformel, " +
                "sal_lohnarten.key_lohnart, sal_jahr.FK_Pers, sal_jahr.FK_LohnLauf " +
                "FROM sal_jahr " +
                "INNER JOIN sal_firmaLohnlaeufe ON key_lohnlauf = FK_Lohnlauf " +
                "LEFT JOIN sal_lohnarten ON sal_jahr.fk_lohnart = sal_lohnarten.key_lohnart " +
                "   AND sal_jahr.fk_firma = sal_lohnarten.fk_firma " +
                "WHERE sal_jahr.fixiert=0 " +
                $"  AND sal_jahr.fk_firma={SessionManager.Current.Firma} " +
                "   AND sal_lohnarten.lc_verbuchen_pers > 0 " +
                $"  AND sal_jahr.fk_persstelle={lPersStelle} " +
                $"  AND sal_lohnarten.verbuch_beimspeichern={BeimSpeichern} " +
                $"  AND FK_LohnLauf = {Lohnlauf.AktuellerKey}";

            var rows = XpoDefault.Session.ExecuteQueryWithMetadata(sql);

            // The first result set carries the column names; the second carries the data rows,
            // which are read by name through them.
            var columnNames = rows.ResultSet[0].ColumnNames();

            var verbuchung = rows.ResultSet[1].Rows
                .Select(m => new
                {
                    StelleKey = m.ToInt(columnNames, "fk_persstelle"),
                    Formula = m.ToString(columnNames, "verbuchungsformel"),
                    VerbFeld = m.ToInt(columnNames, "lc_verbuchen_pers"),
                    LohnartKey = m.ToInt(columnNames, "key_lohnart"),
                    PersKey = m.ToInt(columnNames, "FK_Pers"),
                    LohnlaufKey = m.ToInt(columnNames, "FK_LohnLauf")
                }).ToList();

            Logger.Debug($"Found {(verbuchung != null ? verbuchung.Count() : 0)} Verbuchungen for Stelle {lPersStelle}");

            // No matching rows means nothing is posted and false is returned.
            if (verbuchung.IsNullOrEmpty()) return false;

            foreach (var verbuchen in verbuchung)
            {
                // Any row with a missing or non-positive key, or a missing or negative field,
                // aborts the whole posting with an exception, including rows that come after
                // successful writes.
                if (!verbuchen.LohnartKey.HasValue || verbuchen.LohnartKey.Value <= 0)
                {
                    Logger.Error("Verbuchungserror: keine Lohnart");
                    throw new BerechnungErrorException(BerechnungErrors.VerbuchungNichtMoeglich);
                }
                if (!verbuchen.StelleKey.HasValue || verbuchen.StelleKey.Value <= 0)
                {
                    Logger.Error("Verbuchungserror: keine Stelle");
                    throw new BerechnungErrorException(BerechnungErrors.VerbuchungNichtMoeglich);
                }
                if (!verbuchen.PersKey.HasValue || verbuchen.PersKey.Value <= 0)
                {
                    Logger.Error("Verbuchungserror: keine Pwerson");
                    throw new BerechnungErrorException(BerechnungErrors.VerbuchungNichtMoeglich);
                }
                if (!verbuchen.VerbFeld.HasValue || verbuchen.VerbFeld.Value < 0)
                {
                    Logger.Error("Verbuchungserror: keine Verbuchungsfeld");
                    throw new BerechnungErrorException(BerechnungErrors.VerbuchungNichtMoeglich);
                }

                // Runs once per row outside save time, so the position's austrittaufheben is reset
                // and saved again for each row while the flag reads true.
                if (!bBeimSpeichern && GetBFeld((int)PersBFelder.Austritt_aufheben))
                {
                    Logger.Debug($"Austritt aufheben");
                    var StellenData = LoerCache.StellenData(StellenKey);
                    StellenData.austrittaufheben = 0;
                    StellenData.Save();
                }

                if (!string.IsNullOrEmpty(verbuchen.Formula))
                {
                    Logger.Debug($"Parsing formula: {verbuchen.Formula}");
                    // The formula is evaluated against this object, so person, position and wage
                    // type are set to the row's values first.
                    this.SetPersStellenKey(verbuchen.PersKey.Value, verbuchen.StelleKey.Value);
                    this.LoaKey = verbuchen.LohnartKey.Value;
                    var retVal = Convert.ToDouble(this._parser.TryGetValue(verbuchen.Formula, this, out var ret), CultureInfo.InvariantCulture);
                    Logger.Debug($"RetVal formula: {retVal}");
                    // 6501–7000 goes to the position's number reserve field 500 lower, e.g. 6510
                    // to 6010.
                    if (verbuchen.VerbFeld.Value >= 6501 && verbuchen.VerbFeld.Value <= 7000)
                    {
                        Resfelder.SetWert(StellenKey, verbuchen.VerbFeld.Value - 500, ReserveFeldTyp.Number, retVal);
                    }
                    else if (verbuchen.VerbFeld.Value >= 6001 && verbuchen.VerbFeld.Value <= 6500)
                    {
                        // 6001–6500 is stored as a position date reserve field under the same
                        // number.
                        Resfelder.SetWert(StellenKey, verbuchen.VerbFeld.Value, ReserveFeldTyp.Date, retVal);
                    }

                    else if (verbuchen.VerbFeld.Value >= 5001 && verbuchen.VerbFeld.Value <= 6000)
                    {
                        var verbuchFeld = verbuchen.VerbFeld.Value;
                        // Numbers from 5100 up are shifted down by 100, e.g. 5150 to 5050;
                        // 5001–5099 are kept as they are.
                        if (verbuchFeld >= 5100) verbuchFeld -= 100;

                        Logger.Debug($"Storing salärfeld {verbuchFeld} on stelle: {verbuchen.StelleKey}, wert:{retVal}");

                        this._salaerDao.Save(StellenKey, verbuchFeld, retVal);
                        // Only salary-field writes count as a real posting for the cache reset and
                        // the return value.
                        bWirklichVerbucht = true;
                    }

                    else if (verbuchen.VerbFeld.Value >= 4501 && verbuchen.VerbFeld.Value <= 5000)
                    {
                        // 4501–5000 goes to the person's number reserve field 500 lower; 4001–4500
                        // is stored as a person date field as it is, and values outside all ranges
                        // are evaluated but not stored.
                        ResfelderPers.SetWert(PersKey, verbuchen.VerbFeld.Value - 500, ReserveFeldTyp.Number, retVal);
                    }
                    else if (verbuchen.VerbFeld.Value >= 4001 && verbuchen.VerbFeld.Value <= 4500)
                    {
                        ResfelderPers.SetWert(PersKey, verbuchen.VerbFeld.Value, ReserveFeldTyp.Date, retVal);
                    }
                }
            }

            // Clearing the cache makes later calculations read the newly saved salary values
            // rather than stale cached ones.
            if (bWirklichVerbucht) LoerCache.DeleteAllCache();
            return (bWirklichVerbucht);
        }
    }
}
