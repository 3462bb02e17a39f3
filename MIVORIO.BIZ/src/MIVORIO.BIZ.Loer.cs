using System.Collections.Generic;
using MIVORIO.BIZ.Dao;
using StructureMap;
using System;
using System.Linq;
using Commons;
using MIVORIO.BIZ.Model;
using System.Diagnostics;
using Commons.Exceptions;
using DevExpress.Xpo;
using NLog;
// ReSharper disable All

namespace MIVORIO.BIZ
{
    /// <summary>
    /// Dynamische Daten
    /// </summary>
	public partial class Loer
	{
        /// <summary>
        /// Dynamische Daten
        /// </summary>
        /// <param name="vers">Versicherung</param>
        /// <param name="zeile">Zeile der Versicherung</param>
        /// <param name="spalte">Spalte der Versicherung</param>
        /// <returns></returns>
        public double DynTAB(string vers, int zeile, int spalte)
        {
            // The AHV case returns at once. Every other listed code either returns early or has
            // already cached its amount before the break.
            double amount = 0;
            string cachedKey = string.Empty;
            switch (vers)
            {
                case "AHV":
                    return GetAhvData(zeile, spalte);
                case "KTG":
                    {
                        // das Mapping holen, um zu sehen, welche Versicherung nun in Frage kommt. Key: aktuelle Kasse
                        var Mapping = LoerCache.GetLcMappings(LohncodePerson.KTG);
                        // If no mapping exists, or the mapping has no row, the result is 0. It is
                        // not an error and nothing is cached.
                        if (Mapping?.Zeile == null)
                        {
                            return 0.0;
                        }

                        // The key combines the history record, the insurance code, the table row
                        // and the column. One value is cached per cell for each wage-code history.
                        cachedKey = $"{_histLc.Id}{vers}{Mapping.Zeile}_{spalte}";
                        if (LoerCache.TryGetValue(cachedKey, out double ktg))
                        {
                            return ktg;
                        }

                        amount = DynAHVValue(Mapping.FkVersicherung, (int) Mapping.Zeile, spalte);
                        LoerCache.SetCache(cachedKey, amount);

                        break;
                    }
                case "KTG2":
                {
                    // das Mapping holen, um zu sehen, welche Versicherung nun in Frage kommt. Key: aktuelle Kasse
                    var Mapping = LoerCache.GetLcMappings(LohncodePerson.KTG2);
                    if (Mapping?.Zeile == null)
                    {
                        return 0.0;
                    }

                    cachedKey = $"{_histLc.Id}{vers}{Mapping.Zeile}_{spalte}";
                    if (LoerCache.TryGetValue(cachedKey, out double ktg2))
                    {
                        return ktg2;
                    }

                    amount = DynAHVValue(Mapping.FkVersicherung, (int) Mapping.Zeile, spalte);
                    LoerCache.SetCache(cachedKey, amount);

                    break;
                }
                case "UVGZ":
                    {
                        // das Mapping holen, um zu sehen, welche Versicherung nun in Frage kommt. Key: aktuelle Kasse
                        var Mapping = LoerCache.GetLcMappings(LohncodePerson.UVGZ);
                        if (Mapping?.Zeile == null)
                        {
                            return 0.0;
                        }

                        cachedKey = $"{_histLc.Id}{vers}{Mapping.Zeile}_{spalte}";
                        if (LoerCache.TryGetValue(cachedKey, out double uvgz))
                        {
                            return uvgz;
                        }

                        amount = DynAHVValue(Mapping.FkVersicherung, (int) Mapping.Zeile, spalte);
                        LoerCache.SetCache(cachedKey, amount);

                        break;
                    }
                case "UVGZ2":
                    {
                        // das Mapping holen, um zu sehen, welche Versicherung nun in Frage kommt. Key: aktuelle Kasse
                        var Mapping = LoerCache.GetLcMappings(LohncodePerson.UVGZ2);
                        if (Mapping?.Zeile == null)
                        {
                            return 0.0;
                        }

                        cachedKey = $"{_histLc.Id}{vers}{Mapping.Zeile}_{spalte}";
                        if (LoerCache.TryGetValue(cachedKey, out double uvgz2))
                        {
                            return uvgz2;
                        }

                        amount = DynAHVValue(Mapping.FkVersicherung, (int) Mapping.Zeile, spalte);
                        LoerCache.SetCache(cachedKey, amount);

                        break;
                    }
                case "UVG":
                    {
                        // das Mapping holen, um zu sehen, welche Versicherung nun in Frage kommt. (Key: aktuelle Kasse)
                        var Mapping = LoerCache.GetLcMappings(LohncodePerson.UVG);
                        if (Mapping?.Zeile == null)
                        {
                            return 0.0;
                        }

                        cachedKey = $"{_histLc.Id}{vers}{Mapping.Zeile}_{spalte}";
                        if (LoerCache.TryGetValue(cachedKey, out double uvg))
                        {
                            return uvg;
                        }

                        // UVG reads the NBU table by the group letter of VersCode instead of a
                        // DynAHV row. The row number is passed along but not used there.
                        amount = DynNBUValue(Mapping.FkVersicherung, Mapping.Zeile, spalte, Mapping.VersCode);
                        LoerCache.SetCache(cachedKey, amount);

                        break;
                    }
                case "BVG":
                    {
                        // das Mapping holen, um zu sehen, welche Versicherung nun in Frage kommt. (Key: aktuelle Kasse)
                        var Mapping = LoerCache.GetLcMappings(LohncodePerson.BVG);
                        if (Mapping?.Zeile == null)
                        {
                            return 0.0;
                        }

                        cachedKey = $"{_histLc.Id}{vers}{Mapping.Zeile}_{spalte}";
                        if (LoerCache.TryGetValue(cachedKey, out double bvg))
                        {
                            return bvg;
                        }

                        amount = DynAHVValue(Mapping.FkVersicherung, (int) Mapping.Zeile, spalte);
                        LoerCache.SetCache(cachedKey, amount);

                        break;
                    }
                case "BVG2":
                    {
                        // das Mapping holen, um zu sehen, welche Versicherung nun in Frage kommt. (Key: aktuelle Kasse)
                        var Mapping = LoerCache.GetLcMappings(LohncodePerson.BVG2);
                        if (Mapping?.Zeile == null)
                        {
                            return 0.0;
                        }

                        cachedKey = $"{_histLc.Id}{vers}{Mapping.Zeile}_{spalte}";
                        if (LoerCache.TryGetValue(cachedKey, out double bvg2))
                        {
                            return bvg2;
                        }

                        amount = DynAHVValue(Mapping.FkVersicherung, (int) Mapping.Zeile, spalte);
                        LoerCache.SetCache(cachedKey, amount);

                        break;
                    }
            }

            // An unknown code arrives here with an empty key and amount 0, so 0 is stored under
            // the empty key.
            LoerCache.SetCache(cachedKey, amount);
            return amount;
        }


        /// <summary>
        /// Anhand des übergebenen Kürzels wird die entsprechende Versicherung zurückgegeben
        /// Es werden auch spezielle Versicherungen wie BVG, etc. unterstützt
        /// </summary>
        /// <param name="vers"></param>
        /// <returns></returns>
        private sal_versicherungen GetVersFromString(string vers)
        {
            // The insurance is cached for each history record and code, including a null result,
            // so a failed lookup is not repeated.
            var keyCache = $"{_histLc.Id}{vers}";
            if (LoerCache.TryGetValue(keyCache, out sal_versicherungen cached))
            {
                return cached;
            }
            
            sal_versicherungen sv = null;
            // mapping laden und je nach Einstellung im Mapping die Versicherung holen
            switch (vers)
            {
                case "AHV":
                    sv = LoerCache.GetLcMappings(LohncodePerson.AHV)?.FkVersicherung;
                    break;
                case "UVG":
                    sv = LoerCache.GetLcMappings(LohncodePerson.UVG)?.FkVersicherung;
                    break;
                case "KTG":
                    sv = LoerCache.GetLcMappings(LohncodePerson.KTG)?.FkVersicherung;
                    break;
                case "KTG2":
                    sv = LoerCache.GetLcMappings(LohncodePerson.KTG2)?.FkVersicherung;
                    break;
                case "UVGZ":
                    sv = LoerCache.GetLcMappings(LohncodePerson.UVGZ)?.FkVersicherung;
                    break;
                case "UVGZ2":
                    sv = LoerCache.GetLcMappings(LohncodePerson.UVGZ2)?.FkVersicherung;
                    break;
                case "PK":
                    sv = LoerCache.GetLcMappings(LohncodePerson.PK)?.FkVersicherung;
                    break;
                case "BVG":
                    sv = LoerCache.GetLcMappings(LohncodePerson.BVG)?.FkVersicherung;
                    break;
                case "BVG2":
                    sv = LoerCache.GetLcMappings(LohncodePerson.BVG2)?.FkVersicherung;
                    break;
                    
            }

            // nur ein Provisorium in Bekehmung mit den MP-Codes
            if (sv == null && vers.StartsWith("FAK"))
            {
                sv = _versicherungDao.GetFakVersicherungByKanton(Helper.Right(vers, 2));
            }
            
            if (sv == null && vers.StartsWith("QST"))
            {
                sv = _versicherungDao.GetQstVersicherungByKanton(Helper.Right(vers, 2));
            }

            // A missing AHV insurance is a hard error. For other codes, null is returned and
            // cached.
            if (sv == null && vers.StartsWith("AHV"))
            {
                throw new BerechnungErrorException(BerechnungErrors.VersichrungNichtGefunden, vers ?? "");
            }

            LoerCache.SetCache(keyCache, sv);
            return sv;
        }

		/// <summary>
		/// Gibt einen Wert aus der DynVersicherung zurück
		/// </summary>
		/// <param name="vers">Bezeichnung der Versicherung (Kürzel)</param>
		/// <param name="zeile">Zeile</param>
		/// <param name="spalte">Spalte</param>
		/// <returns>Wert</returns>
		private double DynAHVValue(string vers, int zeile, int spalte)
        {
            var sv = GetVersFromString(vers);
            if (sv == null)
            {
                throw new BerechnungErrorException(BerechnungErrors.VersichrungNichtGefunden, vers ?? "");
            }
            return DynAHVValue(sv, zeile, spalte);
        }

        /// <summary>
        /// Gibt einen Wert aus der DynNBU zurück
        /// </summary>
        /// <param name="vers">Versicherung</param>
        /// <param name="zeile">Zeile</param>
        /// <param name="spalte">Spalte</param>
        /// <param name="versCode"></param>
        /// <returns>Wert</returns>
        private double DynNBUValue(sal_versicherungen vers, int? zeile, int spalte, string versCode)
        {
            if (vers == null)
            {
                Logger.Debug("NBU: no insurance found");
                return 0;
            }

            // Only the first letter of the code selects the SUVA group. For "A1", the group is
            // "A".
            var codeGroup = versCode.IsNotNullOrEmpty() ? versCode.Substring(0, 1) : null;
            if (codeGroup.IsNullOrEmpty())
            {
                Logger.Debug($"Unexpected NBU Code: {versCode}, format should be like 'A1'");
                return 0;
            }

            var versHist = LoerCache.GetVersHist(vers.key_versicherung);
            
            var dyn = versHist?.sal_dynsuva.FirstOrDefault(x => x.FkGruppe == codeGroup);
            if (dyn != null)
            {
                return DynSUVA(dyn, spalte);
            }
            return 0;
        }

		/// <summary>
		/// Gibt einen Wert aus der DynVersicherung zurück
		/// </summary>
		/// <param name="vers">Versicherung</param>
		/// <param name="zeile">Zeile</param>
		/// <param name="spalte">Spalte</param>
		/// <returns>Wert</returns>
		private double DynAHVValue(sal_versicherungen vers, int zeile, int spalte)
        {
            if (vers == null)
            {
                return 0;
            }
            // An AHV-type insurance is read from the central AHV data for the settlement date, not
            // from its own dynamic table.
            if ((int) LohncodePerson.AHV == vers.VersTyp)
            {
                return GetAhvData(zeile, spalte);
            }
            
            var versHist = LoerCache.GetVersHist(vers.key_versicherung);
            

            //Modifikation zur Unterstützung von Kassen mit verschiedenen Sätzen je nach Lohnbereich
            var dyn = versHist?.sal_dynahv.FirstOrDefault(x => x.Zeile_DynHv == zeile);
            if (dyn == null)
                return 0;

            switch (spalte)
            {
                case 0:
                    return dyn.Lohn_ab;
                case 1:
                    return dyn.Lohn_bis;
                case 2:
                    return dyn.AN_m;
                case 3:
                    return dyn.AN_w;
                case 4:
                    return dyn.AG_m;
                case 5:
                    return dyn.AG_w;
                default:
                    return 0;
            }
        }

        /// <summary>
        /// Get actual AHV data from our cache or db
        /// </summary>
        /// <param name="zeile"></param>
        /// <param name="spalte"></param>
        /// <returns></returns>
        private double GetAhvData(int zeile, int spalte)
        {
            DynAhvModel dyn = null;

            // Keyed by the settlement date, not the employee, so all employees in one run share
            // the AHV rows. A missing row is not cached and will be looked up again.
            var cachedDataKey = $"AhvData_{Lohnlauf.Abrechnungsdatum:dd.MM.yyyy}_{zeile}_{spalte}";
            if (LoerCache.TryGetValue(cachedDataKey, out DynAhvModel cachedDyn))
            {
                // get from cache
                dyn = cachedDyn;
            }
            else
            {
                // search and cache
                dyn = _ahvDataProvider.GetModel(Lohnlauf.Abrechnungsdatum)?.DynAhvModel.FirstOrDefault(x => x.Zeile == zeile);
                if (dyn != null)
                {
                    LoerCache.SetCache(cachedDataKey, dyn);
                }
            }

            if (dyn == null)
            {
                return 0;
            }

            switch (spalte)
            {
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
                default:
                    return 0;
            }
        }


		/// <summary>
		/// Gibt einen Wert aus sal_dynsuva zurück
		/// </summary>
		/// <param name="dyn">DynSuva</param>
		/// <param name="spalte">Spalte</param>
		/// <returns>Wert</returns>
		private double DynSUVA(sal_dynsuva dyn, int spalte)
        {
            if (dyn == null) return 0;
            
            // The columns are: occupational accident employer male and female, then
            // non-occupational accident employee and employer, male and female. Any other column
            // returns 0.
            switch (spalte)
            {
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
                default:
                    return 0;
            }
        }
        
		/// <summary>
		/// Gibt eine boolsche Abfrage zurück ob die Verrechnung ins aktuelle Jahr, oder erst ins Erste des folgenden Jahres gehen soll.
		/// Dies ist bei einem Austritt ev. der Versicherten im ersten Monat des folgenden Lohnjahres.
		/// </summary>
		/// <returns>Ja oder nein</returns>
		private bool IsNachzahlungNachAustritt()
		{
            // Only the flag is read here. The exit date is not checked, unlike in
            // NachzahlungNachAustritt.
            return Convert.ToBoolean(LoerCache.StellenData(StellenKey).austrittaufheben);
		}

        /// <summary>
        /// Verrechnung zur Überprüfung ob eine Nachzahlung im Folgejahr stattfinden muss
        /// </summary>
        /// <returns></returns>
        private bool IsNachzahlungNachAustrittInFolgeJahr()
        {
            // True only if the exit year lies after the year of the run date.
            return NachzahlungNachAustritt(t => t.Year > Lohnlauf.DateTime.Year);
        }

        /// <summary>
        /// Prüft ob die Nachzahlung ins aktuelle Jahr geht oder ins folgende Jahr.	 
        /// </summary>
        /// <param name="yearFunc"></param>
        /// <returns></returns>
        /// <exception cref="BerechnungErrorException"></exception>
        private bool NachzahlungNachAustritt(Func<DateTime, bool> yearFunc)
        {
            var xmitarbeiterstelle = LoerCache.StellenData(StellenKey);
            var aust = Convert.ToBoolean(xmitarbeiterstelle.austrittaufheben);

            if (!aust)
            {
                return false;
            }

            if (aust)
            {
                // When the flag is set, an exit date is required, because the year test needs it.
                if (xmitarbeiterstelle.Stelle_Austritt == null)
                {
                    throw new BerechnungErrorException(BerechnungErrors.AustrittsdatumFehlt);
                }
            }

            return yearFunc(xmitarbeiterstelle.Stelle_Austritt.Value);
        }

        /// <summary>
        ///GAV-Zwischenbezug ALV
        ///neue Fassung ab 2001, ohne Belege
        /// </summary>
        /// <returns>Betrag</returns>
        public double AlvAbzug2()
        {
            var cachedKey = $"AlvAbzug2_{PersKey}_{StellenKey}";
            if (LoerCache.TryGetValue(cachedKey, out double am))
            {
                return am;
            }

            if (!Erwachsen())
            {
                LoerCache.SetCache(cachedKey, 0);
                return 0;
            }

            if (IsPensioned())
            {
                LoerCache.SetCache(cachedKey, 0);
                return 0;
            }

            var amount = 0.0;
            if (!CheckBruttoLohn())
            {
                LoerCache.SetCache(cachedKey, 0);
                return 0;
            }

            var historyAlvAbzug2 =
                _jahrDao.GetValuesByMonth(PersKey, 91100, null, null, Lohnlauf.Abrechnungsdatum, _isNachzahlungInFolgeJahr,
                    LoerCache.LohnlaufTyp).Sum(x => x.Value);

            // The first call adds the current run's wage for this code as well. Both values are
            // added to the year-to-date history before the limits are applied.
            historyAlvAbzug2 += Betrag(91100, true, true) + Betrag(91100, false, false);

            // bis zu MaxLohn werden die normalen AHV-Abzüge berechnet. Der Rest wird in GAV-Zwischenbezug ALV gelegt
            var stellenCode = GetSvDaysEmployee();
            var maxLohnAhv = MaxLohnAhv(stellenCode, true);
            var maxLohnAlv = MaxLohnAlv(stellenCode, false);


            // ev vorher vename ALV-Beitrag muss abgezogen werden;
            var vename = GetSumAmount(93811, new Range<int>(1, 12)) + Betrag(93811, true, true);
           
            // Example: with an AHV limit of 148200, an ALV limit of 200000, a year-to-date AHV
            // wage of 210000 and nothing deducted before, the wage is capped at 200000 and the
            // amount is 200000 - 148200 = 51800.
            if (historyAlvAbzug2 > maxLohnAhv)
            {
                // höher als die Beitragslimite (höchster obligatorischer Verdienst)
                historyAlvAbzug2 = Math.Min(historyAlvAbzug2, maxLohnAlv);
                amount = historyAlvAbzug2 - maxLohnAhv - vename;
            }
            else
            {
                // weniger als Beitragslimite 
                amount -= vename;
            }

            var loa = MemLoa(93811);
            if (loa != null)
            {
                // The result is written into both amount and units of this run's 93811 line, if
                // that line exists.
                loa.deinheit = loa.dbetrag = amount;
            }

            LoerCache.SetCache(cachedKey, amount);

            return amount;
        }

        /// <summary>
        /// Summmenberechnung der übergebenen Lohnart über einen bestimmten Monatsbereich
        /// </summary>
        /// <param name="lohnart">Lohnart</param>
        /// <param name="monthRange">Monatsrange</param>
        /// <returns>Summe</returns>
        private double GetSumAmount(int lohnart, IRange<int> monthRange)
        {
            return JahresGesLohn(lohnart, monthRange.Start, monthRange.End, true, _isNachzahlungInFolgeJahr ? 1 : 0, true, false, -1, false,
                _mBAustrittaufheben);
        }

        /// <summary>
        /// ALVAbzug //GAV alt
        /// </summary>
        /// <returns>Betrag</returns>
        public double AlvAbzug()
        {

            var cachedKey = $"AlvAbzug_{PersKey}_{StellenKey}";
            if (LoerCache.TryGetValue(cachedKey, out double ret))
            {
                return ret;
            }

            if (!Erwachsen())
            {
                LoerCache.SetCache(cachedKey, 0);
                return 0;
            }

            if (IsPensioned())
            {
                LoerCache.SetCache(cachedKey, 0);
                return 0;
            }

            if (!CheckBruttoLohn())
            {
                LoerCache.SetCache(cachedKey, 0);
                return 0;
            }

            var historyAlvAbzug = _jahrDao.GetValuesByMonth(PersKey, 91100, null, null, Lohnlauf.Abrechnungsdatum, _isNachzahlungInFolgeJahr,
                LoerCache.LohnlaufTyp).Sum(x => x.Value);


            var stellenCode = GetSvDaysEmployee();

            // der obligatorische Höchstverdienst nach GAV/AHV
            var maxLohnAhv = MaxLohnAhv(stellenCode, true);
            // This starting value is overwritten below before it is used. It only matters if that
            // assignment changes.
            var amount = maxLohnAhv;
            
            // mit  dem momentanen Monat werden die historischen AHV-Löhne + aktuellen berechnet
            double betrag = Betrag(91100, true, true);
            double betrag2 = Betrag(91100, false, false);
            // This must come before the comparison below. Otherwise the current month's wage would
            // not count toward the cap.
            historyAlvAbzug += betrag + betrag2;

            // liegt der Lohn unter dem Höchstverdienst, dann wird der Lohn genommen
            if (historyAlvAbzug < maxLohnAhv)
            {
                maxLohnAhv = historyAlvAbzug;
            }


            // es kann aber auch ein ev. vorgängiger GAV-Zwischenbezug vorhanden sein - diesen abziehen
            var summe = GetSumAmount(93800, new Range<int>(1, 12));
            var voram = Betrag(93800, true, true);
            var summe2 = summe + voram;
            
            // The year's wage, capped at the AHV limit, minus 93800 already booked this year.
            // Example: a limit of 148200, a wage of 100000 and 90000 booked so far give 100000 -
            // 90000 = 10000 for this run.
            amount = maxLohnAhv - (summe2);
            
            var loa = MemLoa(93800);
            if (loa != null)
            {
                loa.dbetrag = amount;
                loa.deinheit = amount;
            }

            LoerCache.SetCache(cachedKey, amount);
            return amount;
        }

        /// <summary>
        /// UVGAbzug
        /// </summary>
        /// <returns></returns>
        public double SuvaAbzug()
        {
            var cachedKey = $"UVGAbzug_{PersKey}_{StellenKey}";
            if (LoerCache.TryGetValue(cachedKey, out double ret))
            {
                return ret;
            }
            var amount = 0.0;
            if (!CheckBruttoLohn())
            {
                LoerCache.SetCache(cachedKey, 0);
                return 0;
            }

            // There is no null check here. The calculation needs a UVG mapping for the current
            // wage code and fails without one.
            var lcMapping = LoerCache.GetLcMappings(LohncodePerson.UVG);

            var list = new List<string>();

            // 2019-12-02: Es soll wieder beides ausgewertet werden. Bei einem Rückzug 2018 auf LOA 91500 und in
            // 2019 auf 91501 konnte der Rückbezug nämlich nicht endgültig ausgewertet werden
            // 2019-12-12: Wir wollen uns aber auch den VersCode raussuchen, Muster: A1
            int versCode = 0;
            // Only the last character of VersCode is parsed as the number. A code that does not
            // end in a digit leaves the list empty.
            if (lcMapping.VersCode.IsNotNullOrEmpty() && int.TryParse(Helper.Right(lcMapping.VersCode, 1), out versCode))
            {
                // Codes ending in 1 or 2 search both numbers of the same group, so history booked
                // under either one is found. Any other code is searched as it stands.
                if (versCode == 1 || versCode == 2)
                {
                    var versicherungsGruppe = lcMapping.VersCode.Substring(0, 1);
                    list.Add($"{versicherungsGruppe}1");
                    list.Add($"{versicherungsGruppe}2");
                }
                else
                {
                    list.Add(lcMapping.VersCode);
                }
            }

            // diese gibt es nur im UVG
            var dicHist91500 = _jahrDao.GetValuesByMonth(PersKey, 91500, list, LohncodePerson.UVG, Lohnlauf.Abrechnungsdatum,
                _isNachzahlungInFolgeJahr, LoerCache.LohnlaufTyp);
            // die Verrechnungsart immer suchen
            var dicHist93900 = _jahrDao.GetValuesByMonth(PersKey, 93900, list, LohncodePerson.UVG, Lohnlauf.Abrechnungsdatum, _isNachzahlungInFolgeJahr,
                LoerCache.LohnlaufTyp);

            var sum91500 = dicHist91500.Sum(x => x.Value);
            var sum93900 = dicHist93900.Sum(x => x.Value);

            // den aktuellen Lohn holen, auf dem wir rechnen müssen.

            var betrag = Betrag(91500, true, true);
            var betrag2 = Betrag(91500, false, false);
            sum91500 += betrag + betrag2;

            // nun bezogen auf die aktuelle Person
            var stellenCode = GetSvDaysEmployee();
            var maxLohn = MaxLohnUvg(stellenCode);
            if (sum91500 < maxLohn)
            {
                maxLohn = sum91500;
            }

            double betrag3 = Betrag(93900, true, true);
            // The year's UVG wage, capped at the UVG maximum, minus 93900 already booked this year
            // and in this run. Example: a cap of 148200, a wage of 160000 and 140000 booked give
            // 8200.
            amount = maxLohn - (sum93900 + betrag3);


            var loa = MemLoa(93900);
            if (loa != null)
            {
                loa.deinheit = loa.dbetrag = amount;
            }

            LoerCache.SetCache(cachedKey, amount);

            return amount;
        }

        /// <summary>
        /// UVGZAbzug
        /// </summary>
        /// <returns>Betrag</returns>
        public double UvgzAbzug(string pg, int betrifftLoa)
        {
            var isUvgZ2 = pg == "2";
            var target = isUvgZ2 ? LohncodePerson.UVGZ2 : LohncodePerson.UVGZ;

            // The cache key includes the target and the affected wage type, so UVGZ and UVGZ2, and
            // different wage types, keep separate results.
            var cachedKey = $"UVGZAbzug_{PersKey}_{StellenKey}_{target}_{betrifftLoa}";
            if (LoerCache.TryGetValue(cachedKey, out double cachedAmount))
            {
                return cachedAmount;
            }

            // Wage types 91550 and 93906 must be present in this run. The calculation stops if
            // either one is missing.
            if (MemLoa(91550) == null)
            {
                throw new BerechnungErrorException(BerechnungErrors.LohnartNichtDefiniertOderKomponenteNichtGezahlt, string.Format(Properties.Resources.Loer_UvgzAbzug_UVGZ___0_, 91550));
            }

            if (MemLoa(93906) == null)
            {
                throw new BerechnungErrorException(BerechnungErrors.LohnartNichtDefiniertOderKomponenteNichtGezahlt, string.Format(Properties.Resources.Loer_UvgzAbzug_UVGZ___0_, 93906));
            }

            var lcMapping = LoerCache.GetLcMappings(isUvgZ2 ? LohncodePerson.UVGZ2 : LohncodePerson.UVGZ);
            var versHist = LoerCache.GetVersHist(lcMapping);
            if (versHist == null)
            {
                return 0.0;
            }

            var sal_dynahv = versHist.sal_dynahv?.FirstOrDefault(obj => obj.Zeile_DynHv == lcMapping.Zeile);

            if (sal_dynahv == null)
            {
                var versName = isUvgZ2 ? "UVGZ2" : "UVGZ";
                throw new BerechnungErrorException(BerechnungErrors.VersichrungDynAhvNichtGefunden, $"{versName}-{lcMapping?.VersCode}");
            }

            // diese Berechnung erfolgt, wenn der Lohn kleiner gleich der Mindestlohnhöhe ist
            if (sal_dynahv.Lohn_ab != 0)
            {
                return UvgzAbzug2(isUvgZ2);
            }

            // nur prüfen ob zu rechnen ist, da ev. auch Code-Mischform (in Form von mehreren Aufrufen zu dieser Vers)

            if (!CheckBruttoLohn())
            {
                LoerCache.SetCache(cachedKey, 0);
                return 0;
            }

            // Den Code-Wechsler suchen, um herauszufinden ab wann Bzg berechnet werden müssen
            var cc = _lohncodeMaHistMappingDao.HasCodeChanged(_histLc.fk_mitarbeiter.key_mitarbeiter, Lohnlauf.Abrechnungsdatum, target);
            // Das aktuelle Lohncode-Mapping holen, um zu sehen welche Versicherung in Frage kommt.
            // Dabei die VersCodes heraussuchen die hierfür Gültig sind (da mehrere Belegform pro Versicherung aktiv sein können)
            var uvgHist = _jahrDao.GetValuesByMonth(PersKey, 91550, lcMapping.VersCode.AsList(), target, Lohnlauf.Abrechnungsdatum,
                _isNachzahlungInFolgeJahr, LoerCache.LohnlaufTyp);
            // Historische Versicherunglöhne suchen
            var uvgzHist = _jahrDao.GetValuesByMonth(PersKey, new List<int> {93906, betrifftLoa}, lcMapping.VersCode.AsList(), target,
                Lohnlauf.Abrechnungsdatum, _isNachzahlungInFolgeJahr, LoerCache.LohnlaufTyp);

            var amount = uvgHist.Sum(x => x.Value);
            var sumUvgZ = uvgzHist.Sum(x => x.Value);

            // Anzahl VSAV-Arbeitstage der Person
            var svDays = GetSvDaysEmployee();

            var maxLohn = MaxLohn(target, cc.Item2, svDays);

            // mit  dem momentanen Monat werden die historischen UVG-Löhne + aktuellen berechnet
            double betrag = Betrag(91550, true, true);
            double betrag2 = Betrag(91550, false, false);
            amount += betrag + betrag2;
            if (amount < maxLohn)
            {
                maxLohn = amount;
            }

            // 2019-07-17: Nicht vergessen: Vorherige UVGZ abzuziehen
            var uvgzDiff = Betrag(betrifftLoa, true, true);

            // The capped year-to-date wage minus everything already deducted, including this run's
            // earlier amount. Example: a cap of 148200, a wage of 150000 and 148000 booked give
            // 200.
            amount = maxLohn - (sumUvgZ + uvgzDiff);


            var loa = MemLoa(betrifftLoa);
            if (loa != null)
            {
                loa.dbetrag = amount;
                loa.deinheit = amount;
            }
            else
            {
                throw new BerechnungErrorException(BerechnungErrors.LohnartNichtDefiniertOderKomponenteNichtGezahlt,
                    $"UVGZ:{betrifftLoa}");
            }

            LoerCache.SetCache(cachedKey, amount);

            return amount;
        }

        /// <summary>
        /// UVGZAbzug2
        /// neue Logik, bei dieser ist der höchste Lohn mit inbegriffen
        /// </summary>
        /// <returns></returns>
        public double UvgzAbzug2(bool IsUVGZ2 = true)
        {
            var target = IsUVGZ2 ? LohncodePerson.UVGZ2 : LohncodePerson.UVGZ;
            var cachedKey = $"UVGZAbzug2_{PersKey}_{StellenKey}_{target}";
                if (LoerCache.TryGetValue(cachedKey, out double ret))
            {
                return ret;
            }

            var amount = 0.0;

            // nur prüfen ob zu rechnen ist, da ev. auch Code-Mischform (in Form von mehreren Aufrufen zu dieser Vers)
            if (!CheckBruttoLohn())
            {
                LoerCache.SetCache(cachedKey, 0);
                return 0;
            }

            // Den Code-Wechsler suchen, um herauszufinden ab wann Bzg berechnet werden müssen
            var cc = _lohncodeMaHistMappingDao.HasCodeChanged(_histLc.fk_mitarbeiter.key_mitarbeiter, Lohnlauf.Abrechnungsdatum, target);
            // Das aktuelle Lohncode-Mapping holen, um zu sehen welche Versicherung in Frage kommt.
            // Dabei die VersCodes heraussuchen die hierfür Gültig sind (da mehrere Belegform pro Versicherung aktiv sein können)
            var lcMapping = LoerCache.GetLcMappings(target);
            
            // Key unserer Stelle, um Historischer UVG-/UVGZ-Lohn zu suchen
            var uvgHist = _jahrDao.GetValuesByMonth(PersKey, 91550, lcMapping.VersCode.AsList(), target, Lohnlauf.Abrechnungsdatum,
                _isNachzahlungInFolgeJahr, LoerCache.LohnlaufTyp);

            // Historische Versicherunglöhne suchen GAV/Zwischenbezug
            var uvgzHist = _jahrDao.GetValuesByMonth(PersKey, 93910, lcMapping.VersCode.AsList(), target, Lohnlauf.Abrechnungsdatum,
                _isNachzahlungInFolgeJahr, LoerCache.LohnlaufTyp);

            amount = uvgHist.Sum(x => x.Value);
            var sumUvgZ = uvgzHist.Sum(x => x.Value);

            // Anzahl VSAV-Arbeitstage der Person
            var svDays = GetSvDaysEmployee();

            var untereGrenze = UntereGrenze(target, cc.Item2, svDays);
            var obereGrenze = MaxLohn(target, cc.Item2, svDays);

            // die LOA "direkt bezahlt"
            double betrag = Betrag(91550, true, true);
            double betrag2 = Betrag(91550, false, false);
            amount += betrag + betrag2;

            // 2019-07-17: Nicht vergessen: Vorherige UVGZ abzuziehen
            var uvgzDiff = Betrag(93910, true, true);

            // Only the part between the lower and the upper limit is insured. Example: a lower
            // limit of 148200, an upper limit of 300000 and a wage of 350000 give 300000 - 148200
            // = 151800, minus earlier 93910.
            if (amount > untereGrenze)
            {
                // der Betrag liegt über der UG (untere Grenze), höchstens bis zur OG (obere Grenze), abzüglich der UG
                amount = Math.Min(amount, obereGrenze);
                amount = amount - untereGrenze - (sumUvgZ + uvgzDiff);
            }
            else
            {
                // der Betrag liegt nicht über der UG (untere Grenze)
                amount = 0.0 - (sumUvgZ + uvgzDiff);
            }

            var loa = MemLoa(93910);
            if (loa != null)
            {
                loa.deinheit = loa.dbetrag = amount;
            }
            else
            {
                throw new BerechnungErrorException(BerechnungErrors.LohnartNichtDefiniertOderKomponenteNichtGezahlt,
                    string.Format(Properties.Resources.Loer_UvgzAbzug2_UVGZ2__0_, 93910));
            }

            LoerCache.SetCache(cachedKey, amount);

            return amount;
        }
    }
}
