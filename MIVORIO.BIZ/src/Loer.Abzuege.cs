/*
 * Reads position and company data for payslip formulas and computes capped yearly insurance wage
 * bases for a payroll run. Formula helpers map numeric field codes to position codes, result
 * fields or cost-center shares. DynTAB looks up table values per insurance and caches them per
 * lohncode history. The deduction methods share one pattern: return a cached value for the person
 * and position, or else sum the year's earlier monthly amounts of a wage type through _jahrDao,
 * add the current run's amounts, cap them by a ceiling derived from social-insurance days,
 * subtract what was already booked, and write the rest into the in-memory wage type from MemLoa.
 * The UVGZ and KTG methods hand over to their banded variants when the matched insurance row has a
 * nonzero Lohn_ab.
 */
using System;
using System.Linq;
using Commons;
using Commons.Exceptions;
using DevExpress.Xpo;
using MIVORIO.BIZ.Properties;

namespace MIVORIO.BIZ
{
    public partial class Loer
    {
        /// <summary>
        /// Maps a formula field number to a text code of the current position. 1001, 1011, 1012 and
        /// 1013 give the trimmed kuerzel of the linked position, function, department and
        /// FFunktion, and 1101 gives that of the einstufung. 1102 gives the trimmed Loa_Nr of the
        /// wage type whose key is stored in nettoschluessel. Any other number, a missing position
        /// record or a missing link falls through to an empty string.
        /// </summary>
        public string BrowserT_S(int sNummer)
        {
            sal_xxmitarbeiterstelle myStelle = LoerCache.StellenData(StellenKey);

            // Without position data for StellenKey there is nothing to read, so every code yields
            // an empty string.
            if (myStelle == null)
                return string.Empty;
            switch (sNummer)
            {
                case 1001:
                    if (myStelle.FK_Stelle != null)
                        return myStelle.FK_Stelle.kuerzel.SecureTrim();
                    break;
                case 1011:
                    if (myStelle.FK_Funktion != null)
                        return myStelle.FK_Funktion.kuerzel.SecureTrim();
                    break;
                case 1012:
                    if (myStelle.FK_Abteilung != null)
                        return myStelle.FK_Abteilung.kuerzel.SecureTrim();
                    break;
                case 1013:
                    if (myStelle.FK_FFunktion != null)
                        return myStelle.FK_FFunktion.kuerzel.SecureTrim();
                    break;
                case 1101:
                    if (myStelle.fk_einstufung != null) //lohnklasse
                        return myStelle.fk_einstufung.kuerzel.SecureTrim();
                    break;
                case 1102:
                    if (myStelle.nettoschluessel != null) // lohtyp
                    {
                        // nettoschluessel holds a wage type key; when Lohnart.Data finds no wage
                        // type, the case breaks to the empty-string return.
                        sal_lohnarten objLart = Lohnart.Data((int)myStelle.nettoschluessel);

                        if (objLart != null)
                            return objLart.Loa_Nr.SecureTrim();
                    }
                    break;
            }

            return string.Empty;
        }

        /// <summary>
        /// Returns the employer pension rate scaled by dMaxProz. Age is the plain difference of the
        /// run year and the birth year, ignoring month and day, so anyone born in year Y counts as
        /// 44 throughout run year Y+44. The first company table row of the current run whose
        /// age range (vonalter..bisalter, both inclusive, _m or _f) holds that age supplies
        /// beitragag_m or beitragag_f, both sides chosen by _mBThisIsAMansWorld. A missing rate counts as 0. Example: rate
        /// 8 and dMaxProz 50 give 8 * 0.5 = 4.
        /// </summary>
        public double BvgProz(double dMaxProz)
        {
            // Without a current lohncode history the rate is 0, and no table is read.
            if (_histLc == null)
                return (0.0);
            var alter = new System.DateTime(_mDtGeburtsDatum.Year, _mDtGeburtsDatum.Month, _mDtGeburtsDatum.Day);
            int lAlter = Lohnlauf.Abrechnungsdatum.Year - alter.Year;
            // XPCollection is enumerated, so the age and run filter runs in memory over the loaded
            // rows; with no matching row the result is 0.
            sal_firmabvgtabellen fa = new XPCollection<sal_firmabvgtabellen>(XpoDefault.Session)
                .FirstOrDefault(q => lAlter >= (_mBThisIsAMansWorld ? q.vonalter_m : q.vonalter_f) && lAlter <= (_mBThisIsAMansWorld ? q.bisalter_m : q.bisalter_f) && q.key.fk_lohnlauf.key_Lohnlauf == Lohnlauf.AktuellerKey);
            if (fa == null)
                return 0;

            return (_mBThisIsAMansWorld ? fa.beitragag_m : fa.beitragag_f).GetValueOrDefault() * (0.01 * dMaxProz);
        }


        /// <summary>
        /// Numbers 4001 to 4500 read GetResNFeld unchanged, and 4501 to 5000 read GetResHFeld
        /// shifted down by 500 (4600 reads 4100), both with the flag true; anything else gives 0.
        /// </summary>
        public double TransN_P(int sNummer)
        {
            if (sNummer > 4000 && sNummer <= 4500)
                return GetResNFeld(sNummer, true);
            if (sNummer > 4500 && sNummer <= 5000)
                return GetResHFeld(sNummer - 500, true);
            return 0;
        }

        /// <summary>
        /// Uses the same range scheme with the flag false: 5001 to 6000 go to GetDFeld, 6001 to
        /// 6500 to GetResNFeld, and 6501 to 7000 to GetResHFeld less 500 (6600 reads 6100). Only
        /// numbers outside these ranges reach the position-based codes below.
        /// </summary>
        public double TransN_S(int sNummer)
        {
            if (sNummer > 5000 && sNummer <= 6000)
                return GetDFeld(sNummer, false);
            if (sNummer > 6000 && sNummer <= 6500)
                return GetResNFeld(sNummer, false);
            if (sNummer > 6500 && sNummer <= 7000)
                return GetResHFeld(sNummer - 500, false);

            sal_xxmitarbeiterstelle myStelle = LoerCache.StellenData(StellenKey);
            if (sNummer == 5101)
            {
                if (_optionen.keinegehaltstabelle == 1)
                    return (StellenJahreslohn());
                else
                    if (myStelle?.fk_einstufung != null)
                        return (myStelle.fk_einstufung.jahreslohn);
            }

            // 8001 gives the prozent of the cost-center distribution row flagged stammkst for the
            // current run and position; when no row matches, the loop never runs and 0 is
            // returned.
            if (sNummer == 8001)
            {
                var kstVert = new XPCollection(XpoDefault.Session, XpoDefault.Session.GetClassInfo(typeof(sal_kstverteilung)))
                {
                    Criteria = DevExpress.Data.Filtering.CriteriaOperator.Parse(string.Format("stammkst == 1 && key.fk_lohnlauf.key_Lohnlauf == {0} && key.fk_stelle.Key_MaStelle == {1}", Lohnlauf.AktuellerKey, StellenKey))
                };
                foreach (sal_kstverteilung t in kstVert)
                {
                    // Returning inside the loop takes only the first row the collection yields.
                    return (t.prozent);
                }
            }
            // 1011 gives the position's Stelle_Pensum, or 0 when it is unset.
            if (sNummer == 1011)
            {
                return myStelle?.Stelle_Pensum ?? 0;
            }

            return 0;
        }

        /// <summary>
        /// Passes the company additional field iCode through from LoerCache.
        /// </summary>
        public double GetFirmaZusatzfeld(int iCode)
        {
            return LoerCache.FZus(iCode);
        }

        /// <summary>
        /// Counts the employee's children born inside a window set by two ages relative to the run
        /// month: from the first day of that month bis years back to its last day von years back.
        /// Example: run month May of year Y, with von 0 and bis 16, counts children born between
        /// May 1 of Y-16 and May 31 of Y, both inclusive. The count is returned as a double.
        /// </summary>
        public double AnzKinderVon(int von, int bis)
        {
            int dwDays = 31;
            double dwAnzKinder = 0;
            DateTime abrDt = Lohnlauf.Abrechnungsdatum;
            DateTime dtBis = new DateTime(abrDt.Year - bis, abrDt.Month, 1);
            // February takes its length from the year von years back, so the window ends on the
            // 29th only when that year is a leap year; other months use 30 or the default 31.
            if (Lohnlauf.Abrechnungsdatum.Month == 2)
            {
                DateTime newdt = new DateTime(Lohnlauf.Abrechnungsdatum.Year - von, Lohnlauf.Abrechnungsdatum.Month, 1);
                dwDays = DateTime.DaysInMonth(newdt.Year, 2);
            }
            else
                if (abrDt.Month == 4 || abrDt.Month == 6 || abrDt.Month == 9 || abrDt.Month == 11)
                dwDays = 30;
            var dtVon = new DateTime(abrDt.Year - von, abrDt.Month, dwDays);


            // All children linked to the cached employee record for PersKey are loaded, then
            // filtered by date in memory.
            var coll = new DevExpress.Xpo.XPQuery<sal_mitarbeiterkinder>(XpoDefault.Session).Where(t => t.key.fk_mitarbeiter == LoerCache.MitarbeiterData(PersKey)).ToList();
            foreach (sal_mitarbeiterkinder objMAKinder in coll)
            {
                // A child without gebdatum is not counted.
                if (objMAKinder.gebdatum == null)
                    continue;
                System.DateTime gebDt = objMAKinder.gebdatum;
                if (gebDt >= dtBis && gebDt <= dtVon)
                    dwAnzKinder++;
            }

            return dwAnzKinder;
        }

        /// <summary>
        /// Returns a table value for an insurance column. "AHV" goes straight to GetAhvData without
        /// caching. Each other insurance name reads the row (Zeile) from the matching employer
        /// lohncode mapping and computes the value through DynAHVValue, or through DynNBUValue for
        /// "UVG". A missing mapping or row yields 0, as does an unrecognized insurance name.
        /// </summary>
        public double DynTAB(string vers, int zeile, int spalte)
        {
            //Performance, Caching!
            double amt = 0;
            string cacheKey = string.Empty;
            switch (vers)
            {
                case "AHV":
                    return GetAhvData(zeile, spalte);
                case "KTG":
                    // The `is var` pattern always matches, so the test reduces to the mapping
                    // being null or having no Zeile; either case returns 0 without caching.
                    if (LoerCache.GetLcMappings(LohncodePerson.KTG_AG) is var ktgAgLcMap && ktgAgLcMap?.Zeile is null)
                        return 0;

                    // The key joins history Id, insurance name, row and column; for example, Id
                    // 12, "KTG", row 3 and column 4 give "12KTG3_4". A later call for the same
                    // history and cell is then served from LoerCache.
                    cacheKey = string.Format("{0}{1}{2}_{3}", _histLc.Id, vers, ktgAgLcMap.Zeile, spalte);
                    if (LoerCache.TryGetValue<double>(cacheKey, out var dynTabKtg))
                        return dynTabKtg;
                    amt = DynAHVValue(ktgAgLcMap.FkVersicherung, ktgAgLcMap.Zeile.Value, spalte);
                    LoerCache.SetCache(cacheKey, amt);
                    break;
                case "KTG2":
                    if (LoerCache.GetLcMappings(LohncodePerson.KTG2_AG) is var ktg2AgLcMap && ktg2AgLcMap?.Zeile is null)
                        return 0;

                    cacheKey = string.Format("{0}{1}{2}_{3}", _histLc.Id, vers, ktg2AgLcMap.Zeile, spalte);
                    if (LoerCache.TryGetValue<double>(cacheKey, out var dynTabKtg2))
                        return dynTabKtg2;
                    amt = DynAHVValue(ktg2AgLcMap.FkVersicherung, ktg2AgLcMap.Zeile.Value, spalte);
                    LoerCache.SetCache(cacheKey, amt);
                    break;
                case "UVGZ":
                    if (LoerCache.GetLcMappings(LohncodePerson.UVGZ_AG) is var uvgzAgMap && uvgzAgMap?.Zeile is null)
                        return 0;

                    cacheKey = string.Format("{0}{1}{2}_{3}", _histLc.Id, vers, uvgzAgMap.Zeile, spalte);
                    if (LoerCache.TryGetValue<double>(cacheKey, out var dynTabUvgz))
                        return dynTabUvgz;
                    amt = DynAHVValue(uvgzAgMap.FkVersicherung, uvgzAgMap.Zeile.Value, spalte);
                    LoerCache.SetCache(cacheKey, amt);
                    break;
                case "UVGZ2":
                    if (LoerCache.GetLcMappings(LohncodePerson.UVGZ2_AG) is var uvgz2AgMap && uvgz2AgMap?.Zeile is null)
                        return 0;

                    cacheKey = string.Format("{0}{1}{2}_{3}", _histLc.Id, vers, uvgz2AgMap.Zeile, spalte);
                    if (LoerCache.TryGetValue<double>(cacheKey, out var dynTabUvgz2))
                    {
                        return dynTabUvgz2;
                    }

                    amt = DynAHVValue(uvgz2AgMap.FkVersicherung, uvgz2AgMap.Zeile.Value, spalte);
                    LoerCache.SetCache(cacheKey, amt);
                    break;
                case "UVG":
                    if (LoerCache.GetLcMappings(LohncodePerson.UV_AG) is var uvgMap && uvgMap?.Zeile is null)
                        return 0;

                    cacheKey = string.Format("{0}{1}{2}_{3}", _histLc.Id, vers, uvgMap.Zeile, spalte);
                    if (LoerCache.TryGetValue<double>(cacheKey, out var nbuData))
                        return nbuData;
                    // UVG passes the nullable Zeile and the mapping's VersCode to DynNBUValue
                    // instead of DynAHVValue.
                    amt = DynNBUValue(uvgMap.FkVersicherung, uvgMap.Zeile, spalte, uvgMap.VersCode);
                    LoerCache.SetCache(cacheKey, amt);
                    break;
                case "BVG":
                    if (LoerCache.GetLcMappings(LohncodePerson.BVG_AG) is var bvgMap && bvgMap?.Zeile is null)
                        return 0;

                    cacheKey = string.Format("{0}{1}{2}_{3}", _histLc.Id, vers, bvgMap.Zeile, spalte);
                    if (LoerCache.TryGetValue<double>(cacheKey, out var bvgData))
                        return bvgData;
                    amt = DynAHVValue(bvgMap.FkVersicherung, bvgMap.Zeile.Value, spalte);
                    LoerCache.SetCache(cacheKey, amt);
                    break;
                case "BVG2":
                    if (LoerCache.GetLcMappings(LohncodePerson.BVG2_AG) is var bvg2Map && bvg2Map?.Zeile is null)
                        return 0;

                    cacheKey = string.Format("{0}{1}{2}_{3}", _histLc.Id, vers, bvg2Map.Zeile, spalte);
                    if (LoerCache.TryGetValue<double>(cacheKey, out var bvg2Data))
                        return bvg2Data;
                    amt = DynAHVValue(bvg2Map.FkVersicherung, bvg2Map.Zeile.Value, spalte);
                    LoerCache.SetCache(cacheKey, amt);
                    break;
            }
            LoerCache.SetCache(cacheKey, amt);
            return amt;
        }

        /// <summary>
        /// Computes the yearly base for the band between the MaxLohnAhv and MaxLohnAlv ceilings,
        /// both derived from the employee's social-insurance days. Gross is the year's earlier
        /// monthly 91100 amounts plus the current run's two 91100 Betrag values. Whatever already
        /// went into 93811 this year and in this run is subtracted, so the written amount is only
        /// this run's increment.
        /// </summary>
        public double AlvAbzug2()
        {
            // The result is cached per person and position, so repeated formula calls in one run
            // compute it once; the early exits cache 0 as well.
            string cacheKey = $"AlvAbzug2_{PersKey}_{StellenKey}";
            if (LoerCache.TryGetValue<double>(cacheKey, out var cacheValue))
                return cacheValue;

            // Non-adults (Erwachsen false) and pensioners get no base.
            if (!Erwachsen() || IsPensioned())
            {
                LoerCache.SetCache(cacheKey, 0);
                return 0;
            }

            double dwBetrag = 0;
            if (!CheckBruttoLohn())
            {
                LoerCache.SetCache(cacheKey, 0);
                return 0;
            }

            double dwBrutto = _jahrDao.GetValuesByMonth(PersKey, 91100, null, null, Lohnlauf.Abrechnungsdatum, _isNachzahlungInFolgeJahr, LoerCache.LohnlaufTyp)
                                .Sum(q => q.Value) +
                              Betrag(91100, true, true) + Betrag(91100, false, false);

            int lSvTage = GetSvDaysEmployee();
            var maxLohnAhv = MaxLohnAhv(lSvTage, true);
            var maxLohn = MaxLohnAlv(lSvTage, false);

            double dwLaAnProzentsatz = GetSumAmount(93811, new Range<int>(1, 12)) + Betrag(93811, true, true);


            // Example: gross 180000, MaxLohnAhv 148200, MaxLohnAlv 300000 and 20000 already booked
            // give 180000 - 148200 - 20000 = 11800. Gross above 300000 is first cut to 300000.
            if (dwBrutto > maxLohnAhv)
            {
                dwBrutto = Math.Min(dwBrutto, maxLohn);
                dwBetrag = dwBrutto - maxLohnAhv - dwLaAnProzentsatz;
            }
            else
            {
                // At or below the lower ceiling the result is minus the already booked amount,
                // which takes the year's earlier bookings back out.
                dwBetrag -= dwLaAnProzentsatz;
            }

            // The result goes into both deinheit and dbetrag of the in-memory 93811 entry when it
            // exists; without that entry the value is still cached and returned.
            var loaAng = MemLoa(93811);
            if (loaAng != null)
                loaAng.deinheit = loaAng.dbetrag = dwBetrag;
            LoerCache.SetCache(cacheKey, dwBetrag);
            return dwBetrag;
        }

        /// <summary>
        /// Computes the yearly base up to the MaxLohnAhv ceiling: the smaller of the year's
        /// cumulative 91100 gross and the ceiling, less what 93800 already holds for months 1 to 12
        /// and the current run. Example: ceiling 148200, cumulative gross 100000 and 80000 booked
        /// give 20000. Once gross passes the ceiling, each run yields only what is left up to
        /// 148200.
        /// </summary>
        public double AlvAbzug()
        {
            string cacheKey = $"AlvAbzug_{PersKey}_{StellenKey}";
            if (LoerCache.TryGetValue<double>(cacheKey, out var cacheValue))
                return cacheValue;

            // Non-adults, pensioners and runs failing CheckBruttoLohn get 0, cached under the same
            // key.
            if (!Erwachsen() || IsPensioned() || !CheckBruttoLohn())
            {
                LoerCache.SetCache(cacheKey, 0);
                return 0;
            }

            double totalBrutto = _jahrDao.GetValuesByMonth(PersKey, 91100, null, null, Lohnlauf.Abrechnungsdatum, _isNachzahlungInFolgeJahr, LoerCache.LohnlaufTyp)
                                .Sum(q => q.Value);

            int lSvTage = GetSvDaysEmployee();
            var maxLohn = MaxLohnAhv(lSvTage, true);

            double dwBeitragsfreiBrutto = Betrag(91100, true, true) + Betrag(91100, false, false);
            totalBrutto += dwBeitragsfreiBrutto;

            // ahv-versicherter-bruttolohn muss begrenzt werden...
            if (totalBrutto < maxLohn)
                maxLohn = totalBrutto;

            double cumulativeLaAnProzentsatz = GetSumAmount(93800, new Range<int>(1, 12)) + Betrag(93800, true, true);
            maxLohn = maxLohn - cumulativeLaAnProzentsatz;
            var loaAng = MemLoa(93800);
            // The result is written into the 93800 entry only when that entry exists.
            if (loaAng != null)
                loaAng.deinheit = loaAng.dbetrag = maxLohn;


            LoerCache.SetCache(cacheKey, maxLohn);
            return maxLohn;
        }





        /// <summary>
        /// Computes the accident insurance base: cumulative 91500 gross for the employee's UV_AG
        /// insurance codes, capped by MaxLohnUvg for that insurance's real social-insurance days.
        /// The year's 93900 amounts and the current 93900 value are subtracted. The result goes
        /// into the in-memory 93900 entry and is cached per person and position.
        /// </summary>
        public double SuvaAbzug()
        {
            string cacheKey = $"UVGAbzug_{PersKey}_{StellenKey}";
            if (LoerCache.TryGetValue<double>(cacheKey, out var cacheValue))
                return cacheValue;

            double dwBetrag = 0;
            if (!CheckBruttoLohn())
            {
                LoerCache.SetCache(cacheKey, 0);
                return 0;
            }

            MIVORIO.BIZ.Model.LohncodeHistMappingModelEntry uvgHist = LoerCache.GetLcMappings(LohncodePerson.UV_AG);

            System.Collections.Generic.List<string> lst = new System.Collections.Generic.List<string>();
            // A VersCode ending in digit 1 or 2 is widened to both sub-codes built from its first
            // character, so "A1" or "A2" sums over "A1" and "A2". A code ending in another digit
            // is used alone. An empty code, or one ending in a non-digit, leaves the list empty.
            if (uvgHist?.VersCode.IsNotNullOrEmpty() == true)
            {
                if (int.TryParse(uvgHist.VersCode[uvgHist.VersCode.Length - 1] + "", out var abte))
                {
                    if (abte == 1 || abte == 2)
                    {
                        var abtKey = uvgHist.VersCode.Substring(0, 1);
                        lst.Add(abtKey + "1");
                        lst.Add(abtKey + "2");
                    }
                    else
                    {
                        lst.Add(uvgHist.VersCode);
                    }
                }
            }
            // Both year-to-date reads use the same code list, so the gross and the already booked
            // base cover the same codes.
            System.Collections.Generic.Dictionary<System.DateTime, double> dictAbzug =
                    _jahrDao.GetValuesByMonth(PersKey, 91500, lst, LohncodePerson.UV_AG, Lohnlauf.Abrechnungsdatum, _isNachzahlungInFolgeJahr, LoerCache.LohnlaufTyp);
            System.Collections.Generic.Dictionary<System.DateTime, double> dictUvgLohn = _jahrDao.GetValuesByMonth(PersKey, 93900, lst, LohncodePerson.UV_AG, Lohnlauf.Abrechnungsdatum, _isNachzahlungInFolgeJahr, LoerCache.LohnlaufTyp);

            double dUvgMinusLohn = dictAbzug.Sum(q => q.Value);
            double dUvgBonusLohn = dictUvgLohn.Sum(q => q.Value);

            double dwKwgRealBrutto =
                        Betrag(91500, true, true) +
                         Betrag(91500, false, false);
            dwKwgRealBrutto += dUvgMinusLohn;

            int lTage = GetRealSvDays4Employee(LohncodePerson.UV_AG);

            double dwKwgBrutto = MaxLohnUvg(lTage);

            // wenn der lohn kleiner als die Grenze, dann darf der Lohn wegen der Rundung nicht auf die Grenze fest geschrieben werden...
            if (dwKwgRealBrutto < dwKwgBrutto)
                dwKwgBrutto = dwKwgRealBrutto;

            // Example: real gross 90000 under a ceiling of 148200 stays 90000; with 70000 booked
            // earlier and nothing in this run, 20000 is written.
            dwBetrag = dwKwgBrutto -
                           (dUvgBonusLohn +
                            Betrag(93900, true, true));

            var loa = MemLoa(93900);
            if (loa != null)
                loa.deinheit = loa.dbetrag = dwBetrag;

            LoerCache.SetCache(cacheKey, dwBetrag);
            return dwBetrag;
        }

        /// <summary>
        /// Computes the base for UVGZ or UVGZ2: pg "2" selects UVGZ2_AG, and any other value
        /// selects UVGZ_AG. Wage types 91550 and 93906 must exist in memory, or a
        /// BerechnungErrorException is thrown first. The insurance row is chosen from the version
        /// history. A row with nonzero Lohn_ab hands over to UvgzAbzug2; otherwise the base from
        /// zero up to MaxLohn is computed and written into betrifftLoa.
        /// </summary>
        public double UvgzAbzug(string pg, int betrifftLoa)
        {
            bool isUVGZ2 = pg == "2";
            var lcPers = isUVGZ2 ? Commons.LohncodePerson.UVGZ2_AG : Commons.LohncodePerson.UVGZ_AG;

            // betrifftLoa and the insurance are part of the key, since the result differs per
            // target wage type.
            string cacheKey = $"UVGZAbzug_{PersKey}_{StellenKey}_{lcPers}_{betrifftLoa}";

            if (LoerCache.TryGetValue<double>(cacheKey, out var cacheValue))
                return cacheValue;

            MIVORIO.BIZ.Model.LoaStruct loe91550 = MemLoa(91550);
            if (loe91550 == null)
                throw new BerechnungErrorException(BerechnungErrors.ErrLohnartFehlt, string.Format(Resources.Loer_UvgzAbzug_UVGZ___0_, 91550));

            Model.LoaStruct loe93906 = MemLoa(93906);
            if (loe93906 == null)
                throw new BerechnungErrorException(BerechnungErrors.ErrLohnartFehlt, string.Format(Resources.Loer_UvgzAbzug_UVGZ___0_, 93906));

            var uvgzAnLcMap = LoerCache.GetLcMappings(isUVGZ2 ? Commons.LohncodePerson.UVGZ2_AG : Commons.LohncodePerson.UVGZ_AG);
            var vHist = LoerCache.GetVersHist(uvgzAnLcMap);
            // No version history returns 0 without caching it.
            if (vHist == null)
                return 0;
            // A row with persLohn 1 equal to the mapping's PersLohn is preferred; otherwise the
            // first row where both are unset, or where the row has persLohn 0, is taken.
            var personalLohnVers = vHist.sal_dynahv?.FirstOrDefault(q => q.persLohn.HasValue && q.persLohn == 1
                                                                && (uvgzAnLcMap.PersLohn.HasValue && q.persLohn == uvgzAnLcMap.PersLohn))
                                   ?? vHist.sal_dynahv?.FirstOrDefault(q => !uvgzAnLcMap.PersLohn.HasValue && !q.persLohn.HasValue || q.persLohn.HasValue && q.persLohn == 0);
            if (personalLohnVers == null)
            {
                var vers = isUVGZ2 ? "UVGZ2" : "UVGZ";
                // The error text is the insurance name, a dash and the mapping's VersCode.
                throw new BerechnungErrorException(BerechnungErrors.ErrVersicherungFehlt, vers + "-" + uvgzAnLcMap?.VersCode);
            }
            // The banded result is cached under UvgzAbzug2's own key, not under this one.
            if (personalLohnVers.Lohn_ab != 0)
                return UvgzAbzug2(isUVGZ2);

            double dwBetrag = 0;
            if (!CheckBruttoLohn())
            {
                LoerCache.SetCache(cacheKey, 0);
                return 0;
            }

            var dictUvgzLohn = _jahrDao.GetValuesByMonth(PersKey, 91550, uvgzAnLcMap.VersCode.AsList(), lcPers, Lohnlauf.Abrechnungsdatum, _isNachzahlungInFolgeJahr, LoerCache.LohnlaufTyp);

            // Earlier reductions sum 93906 and betrifftLoa together over the year, so both count
            // against the ceiling.
            var dictUvgzAbzug = _jahrDao.GetValuesByMonth(PersKey, new System.Collections.Generic.List<int> { 93906, betrifftLoa }, uvgzAnLcMap.VersCode.AsList(), lcPers, Lohnlauf.Abrechnungsdatum, _isNachzahlungInFolgeJahr, LoerCache.LohnlaufTyp);

            double dwUvgzLohn = dictUvgzLohn.Sum(q => q.Value);
            double dwUvgzRedu = dictUvgzAbzug.Sum(q => q.Value);

            int lTage = GetRealSvDays4Employee(lcPers);

            double dwUvgzRealBrutto =
                        Betrag(91550, true, true) +
                         Betrag(91550, false, false);
            dwUvgzRealBrutto += dwUvgzLohn;

            double dwUvgzBrutto = MaxLohn(lcPers, lTage);
            if (dwUvgzBrutto == -999)
            {
                LoerCache.SetCache(cacheKey, 0d);
                return 0;
            }

            // wenn der lohn kleiner als die Grenze, dann darf der Lohn wegen der Rundung nicht auf die Grenze fest geschrieben werden...
            if (dwUvgzRealBrutto < dwUvgzBrutto)
                dwUvgzBrutto = dwUvgzRealBrutto;

            // Example: real gross 60000 below ceiling 120000 stays 60000; earlier 93906 and
            // betrifftLoa amounts of 45000 plus 5000 in this run leave 10000.
            dwBetrag = dwUvgzBrutto -
                           (dwUvgzRedu +
                            Betrag(betrifftLoa, true, true)
                           );
            // A missing target wage type throws here, so nothing is cached for that call.
            var loa = MemLoa(betrifftLoa);
            if (loa != null)
            {
                loa.deinheit = loa.dbetrag = dwBetrag;
            }
            else
                throw new BerechnungErrorException(BerechnungErrors.ErrLohnartFehlt, string.Concat("UVGZ:", betrifftLoa));

            LoerCache.SetCache(cacheKey, dwBetrag);
            return dwBetrag;
        }

        /// <summary>
        /// Computes the banded base between UntereGrenze and MaxLohn for the chosen insurance, both
        /// taken from the real social-insurance days, and writes it into 93910. Cumulative gross is
        /// the year's 91550 for the mapping's VersCode plus this run's two 91550 values; the year's
        /// 93910 and this run's 93910 are subtracted. Called without an argument, it uses UVGZ2.
        /// </summary>
        public double UvgzAbzug2(bool IsUVGZ2 = true)
        {
            var lcPers = IsUVGZ2 ? Commons.LohncodePerson.UVGZ2_AG : Commons.LohncodePerson.UVGZ_AG;
            string cacheKey = $"UVGZAbzug2_{PersKey}_{StellenKey}_{lcPers}";
            if (LoerCache.TryGetValue<double>(cacheKey, out var cacheValue))
                return cacheValue;

            double dwBetrag = 0;  //dwBetrag = bruttoBetrag fuer [93910]
            if (!CheckBruttoLohn())
            {
                LoerCache.SetCache(cacheKey, 0);
                return 0;
            }
            var lcMap = LoerCache.GetLcMappings(lcPers);
            var dictUvgzLohn = _jahrDao.GetValuesByMonth(PersKey, 91550, lcMap.VersCode.AsList(), lcPers, Lohnlauf.Abrechnungsdatum, _isNachzahlungInFolgeJahr, LoerCache.LohnlaufTyp);
            var dictUvgzAbzug = _jahrDao.GetValuesByMonth(PersKey, 93910, lcMap.VersCode.AsList(), lcPers, Lohnlauf.Abrechnungsdatum, _isNachzahlungInFolgeJahr, LoerCache.LohnlaufTyp);

            double dwUvgzLohn = dictUvgzLohn.Sum(q => q.Value);
            double dwUvgzRedu = dictUvgzAbzug.Sum(q => q.Value);

            int lTage = GetRealSvDays4Employee(lcPers);
            double dwUvgzBrutto =
                dwUvgzLohn +
                Betrag(91550, true, true) +
                Betrag(91550, false, false);

            double dwBegrenzUvgz2 = UntereGrenze(lcPers, lTage);
            double dwMaxJahreslohnUvgz2 = MaxLohn(lcPers, lTage);
            double dwBetragMaxGrenze = dwUvgzRedu +
                                       Betrag(93910, true, true);

            // Example: gross 150000, lower limit 148200, maximum 300000 and 1000 booked give
            // 150000 - 148200 - 1000 = 800. At or below the lower limit the result is -1000,
            // reversing the earlier bookings.
            if (dwUvgzBrutto > dwBegrenzUvgz2)
            {
                dwUvgzBrutto = Math.Min(dwUvgzBrutto, dwMaxJahreslohnUvgz2);
                dwBetrag = dwUvgzBrutto - dwBegrenzUvgz2 - dwBetragMaxGrenze;
            }
            else
            {
                dwBetrag -= dwBetragMaxGrenze;
            }

            // The value is computed before this check, but a missing 93910 throws before anything
            // is cached.
            var loa = MemLoa(93910);
            if (loa != null)
                loa.deinheit = loa.dbetrag = dwBetrag;
            else
                throw new BerechnungErrorException(BerechnungErrors.ErrLohnartFehlt, string.Format(Resources.Loer_UvgzAbzug2_UVGZ2__0_, 93910));
            LoerCache.SetCache(cacheKey, dwBetrag);
            return dwBetrag;
        }

        /// <summary>
        /// Computes the daily sickness base for KTG or KTG2: betrifftLoa 94001 selects KTG2_AG, and
        /// any other value selects KTG_AG; both feed the cache key. All three wage types 91600,
        /// 94000 and 94001 must be in memory whichever insurance is used. Row selection and the
        /// Lohn_ab hand-over to KtgAbzug2 follow UvgzAbzug. Otherwise the year's 91600 gross plus
        /// this run's is capped by MaxLohn, and the year's and this run's betrifftLoa amounts are
        /// subtracted.
        /// </summary>
        public double KtgAbzug(string PG, int betrifftLoa)
        {
            var lcPers = betrifftLoa == 94001 ? Commons.LohncodePerson.KTG2_AG : Commons.LohncodePerson.KTG_AG;
            string cacheKey = $"KtgAbzug_{PersKey}_{StellenKey}_{lcPers}_{betrifftLoa}";
            if (LoerCache.TryGetValue<double>(cacheKey, out var cacheValue))
                return cacheValue;

            var ktgLoaAN = MemLoa(91600);
            if (ktgLoaAN == null)
                throw new BerechnungErrorException(BerechnungErrors.ErrLohnartFehlt, string.Format(Resources.Loer_KtgAbzug_KTG__0_, 91600));

            var ktgAbzugLoa = MemLoa(94000);
            if (ktgAbzugLoa == null)
                throw new BerechnungErrorException(BerechnungErrors.ErrLohnartFehlt, string.Format(Resources.Loer_KtgAbzug_KTG__0_, 94000));

            var ktgAbzugLoa2 = MemLoa(94001);
            if (ktgAbzugLoa2 == null)
                throw new BerechnungErrorException(BerechnungErrors.ErrLohnartFehlt, string.Format(Resources.Loer_KtgAbzug_KTG__0_, 94001));

            var ktgAnLcMap = LoerCache.GetLcMappings(lcPers);

            var vHist = LoerCache.GetVersHist(ktgAnLcMap);
            if (vHist == null)
                return 0;
            // The row is chosen as in UvgzAbzug: persLohn 1 equal to the mapping's first, otherwise
            // both unset or row persLohn 0.
            var personalLohnVers = vHist.sal_dynahv?.FirstOrDefault(q => q.persLohn.HasValue && q.persLohn == 1
                                                                && (ktgAnLcMap.PersLohn.HasValue && q.persLohn == ktgAnLcMap.PersLohn))
                                   ?? vHist.sal_dynahv?.FirstOrDefault(q => !ktgAnLcMap.PersLohn.HasValue && !q.persLohn.HasValue || q.persLohn.HasValue && q.persLohn == 0);
            if (personalLohnVers == null)
            {
                var vers = (betrifftLoa == 94001 ? "KTG2" : "KTG");
                throw new BerechnungErrorException(BerechnungErrors.ErrVersicherungFehlt, vers + "-" + ktgAnLcMap?.VersCode);
            }
            if (personalLohnVers.Lohn_ab != 0)
                return KtgAbzug2(betrifftLoa == 94001);
            double dwBetrag = 0; //dBetrag = bruttoBetrag für 94000/94001
            if (!CheckBruttoLohn())
            {
                LoerCache.SetCache(cacheKey, 0d);
                return 0;
            }

            var dictKtgLohn = _jahrDao.GetValuesByMonth(PersKey, 91600, ktgAnLcMap.VersCode.AsList(), lcPers, Lohnlauf.Abrechnungsdatum, _isNachzahlungInFolgeJahr, LoerCache.LohnlaufTyp);
            // Only betrifftLoa is read as an earlier reduction; no second wage type is added,
            // unlike in UvgzAbzug.
            var dictKtgAbzug = _jahrDao.GetValuesByMonth(PersKey, betrifftLoa, ktgAnLcMap.VersCode.AsList(), lcPers, Lohnlauf.Abrechnungsdatum, _isNachzahlungInFolgeJahr, LoerCache.LohnlaufTyp);

            double dwKtgLohn = dictKtgLohn.Sum(q => q.Value);
            double dwKtgRedu = dictKtgAbzug.Sum(q => q.Value);

            int lTage = GetRealSvDays4Employee(lcPers);

            double dwKtgBrutto = MaxLohn(lcPers, lTage);
            // When MaxLohn returns -999, the result is 0, and that 0 is cached.
            if (dwKtgBrutto == -999)
            {
                LoerCache.SetCache(cacheKey, 0d);
                return 0;
            }

            double dwKtgRealBrutto =
                        Betrag(91600, true, true) +
                         Betrag(91600, false, false);
            dwKtgRealBrutto += dwKtgLohn;

            // wenn der lohn kleiner als die Grenze, dann darf der Lohn wegen der Rundung nicht auf die Grenze fest geschrieben werden...
            if (dwKtgRealBrutto < dwKtgBrutto)
                dwKtgBrutto = dwKtgRealBrutto;

            // Example: gross 50000 under the ceiling, with 30000 booked earlier and 2000 in this
            // run, gives 50000 - 32000 = 18000, written into betrifftLoa.
            dwBetrag = dwKtgBrutto -
                (dwKtgRedu + Betrag(betrifftLoa, true, true));

            var loaAbzug = MemLoa(betrifftLoa);
            if (loaAbzug != null)
                loaAbzug.deinheit = loaAbzug.dbetrag = dwBetrag;
            else
                throw new BerechnungErrorException(BerechnungErrors.ErrLohnartFehlt, string.Format(Resources.Loer_KtgAbzug__KTG___Lohnart__0__fehlt, betrifftLoa));
            LoerCache.SetCache(cacheKey, dwBetrag);
            return dwBetrag;
        }

        /// <summary>
        /// Maps a formula date-field index to a date. -123 gives today's UTC date at midnight.
        /// Unknown indexes give today's local date.
        /// </summary>
        public DateTime GetDateFeld(int iIndex)
        {
            var dtTmp = DateTime.Today;

            switch (iIndex)
            {
                case -123:
                    var utcNow = DateTime.UtcNow;
                    dtTmp = new DateTime(utcNow.Year, utcNow.Month, utcNow.Day , 0,0,0, DateTimeKind.Utc);
                    break;
                case 0:
                    dtTmp = _mDtConstTechEintritt;
                    break;
                case 1:
                    dtTmp = _mDtFirmaEintritt;
                    break;
                case 2:
                    dtTmp = _mDtFirmaAustritt;
                    break;
                case 3:
                    dtTmp = _mDtGeburtsDatum;
                    break;
                case 4:
                    dtTmp = Lohnlauf.GetAbrechnungsDatum();
                    break;
                case 5:
                    dtTmp = DateTime.Today;
                    break;
                case 6:
                    dtTmp = _mDtEintritt;
                    break;
                case 7:
                    dtTmp = _mDtAustritt;
                    break;
            }

            return dtTmp;
        }

        /// <summary>
        /// Age in whole calendar years, by year only. Returns 0 when no birth date is set.
        /// </summary>
        public int GetAlter1()
        {
            if (_mDtGeburtsDatum == DateTime.MinValue) return 0;

            return Lohnlauf.Abrechnungsdatum.Year - _mDtGeburtsDatum.Year;
        }

        /// <summary>
        /// Age that counts a year once the billing month reaches the birth month. The day is
        /// ignored. A non-zero s first moves the birth date s months earlier. For example, born
        /// 1960-08, billed 2024-07, s = 0 gives 63. With s = 1, the birth date becomes 1960-07 and
        /// the result is 64.
        /// </summary>
        public long GetAlter(int s)
        {
            if (_mDtGeburtsDatum == DateTime.MinValue) return 0;

            var dt = _mDtGeburtsDatum;
            if (s != 0) dt = dt.AddMonths((s * -1));

            return Lohnlauf.Abrechnungsdatum.Month >= dt.Month ? Lohnlauf.Abrechnungsdatum.Year - dt.Year : Lohnlauf.Abrechnungsdatum.Year - dt.Year - 1;
        }
    }
}
