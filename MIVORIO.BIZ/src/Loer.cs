/*
 * Computes payroll formula values for the current employee (PersKey) or position (StellenKey). It
 * sums amounts, units and rates of a pay type from the in-memory results of the running
 * calculation and, optionally, from stored yearly result rows. It counts billed and employed
 * months in the billing year and resolves pension status. It reads insurance bases and the
 * withholding-tax tariff for the employee's tax code, canton and income, and returns reserve
 * fields and text values by numeric code. Almost every result is stored in LoerCache under a key
 * that includes the parameters and the person or position key, so repeated formula calls in one
 * run skip the queries.
 */
using System;
using System.Globalization;
using System.Linq;
using Commons;
using Commons.API.i18n;
using Commons.Exceptions;
using Commons.Service;
using DevExpress.Xpo;
using Extensions = Commons.Extensions;
using QstTarifService.API.Model;
using QstTarifService.API.Service;
using MIVORIO.BIZ.Dao;
using MIVORIO.BIZ.Model;

namespace MIVORIO.BIZ
{
    using Service;

    public partial class Loer
    {
        /// <summary>
        /// Gibt den Betrag zur angegebenen Lohnart zurück
        /// Der durch die Berechnung ermittelte Betrag kommt mit dazu (bPers == false)
        /// oder nicht (bPers == true)
        /// 
        /// Kann man dazu verwenden, um einen Betrag aus irgend einer vorherigen Berechnung
        /// abzufragen
        /// </summary>
        public double Betrag(int s, bool bPers = true, bool bOhneAktuell = false)
        {
            double result = 0;
            // The key includes every parameter plus PersKey, so each combination of flags is
            // cached separately and a cached value is returned before any query runs.
            string key = $"BetragLoa_{s}_{bPers}_{bOhneAktuell}_{PersKey}";
            if (LoerCache.TryGetValue(key, out double retVal))
                return retVal;

            // When bOhneAktuell is true the in-memory results of the running calculation are
            // skipped entirely and only stored rows (if bPers) contribute.
            if (!bOhneAktuell)
            {
                LoaStruct loa = MemLoa(s);
                if (loa != null)
                {
                    // The pay type and its sub-entries are stored in _memLoa under decimal keys:
                    // for s = 5000 the loop adds 5000, then 5000.1, 5000.2 and so on, stopping at
                    // the first key that is missing.
                    double nextS = Convert.ToDouble(s, CultureInfo.InvariantCulture);
                    do
                    {
                        result += loa.dbetrag;
                        nextS += 0.1;    // Nachher wird noch 1 dazugezählt (siehe do-loop)
                        // Rounding to four places keeps repeated additions of 0.1 exact enough to
                        // match the stored double keys, for example 5000.2 rather than
                        // 5000.200000000001.
                        nextS = Math.Round(nextS, 4);
                        if (!_memLoa.ContainsKey(nextS))
                            break;
                        loa = MemLoa(nextS);
                    } while (loa != null);
                }
            }

            // Adds the Betrag of every stored yearly row of this employee with Fixiert 48, the
            // same pay type and the current run type; Sum over no rows yields 0.
            if (bPers)
            {
                var lohnlaufTyp = LoerCache.LohnlaufTyp;
                var persEntries =
                    from m in new XPQuery<sal_jahr>(DevExpress.Xpo.XpoDefault.Session)
                    where m.FK_Pers.key_mitarbeiter == PersKey
                          && m.Fixiert == 48
                          && m.FK_Lohnart == s
                          && m.FK_LohnLauf.lohnlauftyp == (int)lohnlaufTyp
                    select m.Betrag;


                double persBasis = persEntries.Sum();
                result += persBasis;
            }
            // Only the combined figure is cached, so a later call with the same flags returns it
            // even if _memLoa has changed since.
            LoerCache.SetCache(key, result);
            return result;
        }

        /// <summary>
        /// Gibt die Einheit zur angegebenen Lohnart zurück
        /// Die durch die Berechnung ermittelte Einheit kommt mit dazu (bPers == false)
        /// oder nicht (bPers == true)
        /// 
        /// Kann man dazu verwenden, um eine Einheit aus irgend einer vorherigen Berechnung
        /// abzufragen
        /// </summary>
        public double Einheit(int s, bool bPers = true, bool bOhneAktuell = false)
        {
            // Works exactly like Betrag, but sums deinheit from the in-memory entries and Einheit
            // from the stored rows, under its own cache key prefix.
            double result = 0;
            string key = $"EinheitLoa_{s}_{bPers}_{bOhneAktuell}_{PersKey}";
            if (LoerCache.TryGetValue(key, out double retVal))
                return retVal;

            if (!bOhneAktuell)
            {
                LoaStruct loa = MemLoa(s);
                if (loa != null)
                {
                    double nextS = Convert.ToDouble(s, CultureInfo.InvariantCulture);
                    do
                    {
                        result += loa.deinheit;
                        nextS += 0.1;    // Nachher wird noch 1 dazugezählt (siehe do-loop)
                        nextS = Math.Round(nextS, 4);
                        if (!_memLoa.ContainsKey(nextS))
                            break;
                        loa = MemLoa(nextS);
                    } while (loa != null);
                }
            }

            if (bPers)
            {
                var lohnlaufTyp = LoerCache.LohnlaufTyp;
                var persEntries =
                    from m in new XPQuery<sal_jahr>(DevExpress.Xpo.XpoDefault.Session)
                    where m.FK_Pers.key_mitarbeiter == PersKey
                          && m.Fixiert == 48
                          && m.FK_Lohnart == s
                          && m.FK_LohnLauf.lohnlauftyp == (int)lohnlaufTyp
                    select m.Einheit;


                double persBasis = persEntries.Sum();
                result += persBasis;
            }
            LoerCache.SetCache(key, result);
            return result;
        }

        /// <summary>
        /// Gibt den Ansatz zur angegebenen Lohnart zurück
        /// Der durch die Berechnung ermittelte Ansatz kommt mit dazu (bPers == false)
        /// oder nicht (bPers == true)
        /// 
        /// Kann man dazu verwenden, um einen Ansatz aus irgend einer vorherigen Berechnung
        /// abzufragen
        /// </summary>
        public double Ansatz(int s, bool bPers = true, bool bOhneAktuell = false)
        {
            // Works like Betrag, but sums dansatz in memory and Ansatz from the stored rows.
            double result = 0;
            string key = $"AnsatzLoa_{s}_{bPers}_{bOhneAktuell}_{PersKey}";
            if (LoerCache.TryGetValue(key, out double retVal))
                return retVal;

            if (!bOhneAktuell)
            {
                LoaStruct loa = MemLoa(s);
                if (loa != null)
                {
                    double nextS = Convert.ToDouble(s, CultureInfo.InvariantCulture);
                    do
                    {
                        result += loa.dansatz;
                        nextS += 0.1;    // Nachher wird noch 1 dazugezählt (siehe do-loop)
                        nextS = Math.Round(nextS, 4);
                        if (!_memLoa.ContainsKey(nextS))
                            break;
                        loa = MemLoa(nextS);
                    } while (loa != null);
                }
            }

            // With bPers false the result returns here before SetCache, so only bPers calls are
            // cached and the in-memory part is recomputed each time.
            if (!bPers) return result;

            var lohnlaufTyp = LoerCache.LohnlaufTyp;
            var persEntries =
                from m in new XPQuery<sal_jahr>(DevExpress.Xpo.XpoDefault.Session)
                where m.FK_Pers.key_mitarbeiter == PersKey
                      && m.Fixiert == 48
                      && m.FK_Lohnart == s
                      && m.FK_LohnLauf.lohnlauftyp == (int)lohnlaufTyp
                select m.Ansatz;

            double pBasis = persEntries.Sum();
            result += pBasis;
            LoerCache.SetCache(key, result);
            return result;
        }

        /// <summary>
        /// Gibt die Anzahl an Abrechnungsmonaten im Lohnjahr zurück, d.h. wie viele Monate im Jahr
        /// nach der Abrechnung besoldet sind. Das Abrechnungsdatum spielt hier von der Monatsnummer her gesehen eine Rolle !!!
        /// Person oder Stelle
        /// Basis der Berechnung ist das Ergebnis im Lohnjahr
        /// </summary>
        public int AnzBerechneteMonate(bool bPers = false)
        {
            int result = 0;
            Lohnlauf.LohnlaufTyp lohnlaufTyp = LoerCache.LohnlaufTyp;
            // The key holds both PersKey and StellenKey, because bPers chooses which of them
            // filters the query.
            string key = $"AnzBerechneteMonate_{bPers}_{PersKey}_{StellenKey}";

            if (LoerCache.TryGetValue(key, out int retVal))
                return retVal;

            // Selects rows with Fixiert 49 for the gross or net pay type with a non-zero amount in
            // the billing year, filtered by employee when bPers is true and by position otherwise.
            var sal_jahrEntries =
                from m in new XPQuery<sal_jahr>(DevExpress.Xpo.XpoDefault.Session)
                where (bPers ? m.FK_Pers.key_mitarbeiter == PersKey :
                                m.FK_PersStelle.Key_MaStelle == StellenKey)
                      && m.Fixiert == 49
                      && (m.FK_Lohnart == GetBruttoLohn() || m.FK_Lohnart == GetNettoLohn())
                      && m.FK_LohnLauf.lohnlauftyp == (int)lohnlaufTyp
                      && m.Betrag != 0
                      && m.datum.Year == Lohnlauf.Abrechnungsdatum.Year
                orderby m.datum descending
                select m;

            // Index 0 is unused so months index directly 1 to 12; each cell counts rows in that
            // month.
            int[] monatAnz = new int[13];
            foreach (sal_jahr z in sal_jahrEntries)
            {
                // Rows after the billing month are ignored, so only months up to the current run
                // count.
                if (z.datum.Month <= Lohnlauf.Abrechnungsdatum.Month)
                    monatAnz[z.datum.Month]++;
            }

            // Each month counts once however many rows it holds: rows in month 1 twice and month 3
            // once give 2.
            for (int i = 1; i <= 12; i++)
                result += (Convert.ToBoolean(monatAnz[i]) ? 1 : 0);

            LoerCache.SetCache(key, result);
            return result;
        }

        /// <summary>
        /// Gibt die Anzahl an Beschäftigungsmonaten im Lohnjahr zurück
        /// Person oder Stelle
        /// Basis der Berechnung sind die Eintrittsdaten im Lohnjahr
        /// </summary>
        public int AnzahlBeschaeftigungsmonate(bool bPers = false)
        {
            int result = 0;

            string key = $"AnzahlBeschaeftigungsmonate_{bPers}_{PersKey}_{StellenKey}";
            if (LoerCache.TryGetValue(key, out int retVal))
                return retVal;

            // Defaults used when a record has no entry or exit date: entry lies before any billing
            // year and exit after it, so both get clamped below.
            DateTime dteEintritt = new DateTime(1900, 1, 1);
            DateTime dteAustritt = DateTime.MaxValue;

            // Loads the employee-position records matching StellenKey; bPers only chooses whether
            // the employee's entry/exit or the position's own dates are read.
            IQueryable<sal_xxmitarbeiterstelle> maStelle =
                from t in new XPQuery<sal_xxmitarbeiterstelle>(DevExpress.Xpo.XpoDefault.Session)
                where t.Key_MaStelle == StellenKey
                select t;

            int[] monatAnz = new int[13];
            foreach (sal_xxmitarbeiterstelle z in maStelle.Distinct())
            {
                if (bPers)
                {
                    if (z.FK_EinAustritt.eintritt != null)
                        dteEintritt = (DateTime)z.FK_EinAustritt.eintritt;

                    if (z.FK_EinAustritt.austritt != null)
                        dteAustritt = (DateTime)z.FK_EinAustritt.austritt;
                }
                else
                {
                    if (z.Stelle_Eintritt != null)
                        dteEintritt = (DateTime)z.Stelle_Eintritt;

                    if (z.Stelle_Austritt != null)
                        dteAustritt = (DateTime)z.Stelle_Austritt;
                }

                // Dates outside the billing year are clamped to its first and last day, so only
                // months of that year are counted.
                if (dteEintritt.Year < Lohnlauf.Abrechnungsdatum.Year)
                    dteEintritt = new DateTime(Lohnlauf.Abrechnungsdatum.Year, 1, 1);

                if (dteAustritt.Year > Lohnlauf.Abrechnungsdatum.Year)
                    dteAustritt = new DateTime(Lohnlauf.Abrechnungsdatum.Year, 12, 31);

                // Only an entry in the billing year is counted; for entry in month 4, no exit and
                // billing month 9, months 4 to 9 are marked and the result is 6.
                if (dteEintritt.Year == Lohnlauf.Abrechnungsdatum.Year)
                {
                    // The loop stops at the billing month, so later months of the year are not
                    // counted even when the exit lies after them.
                    for (int i = 1; i <= Lohnlauf.Abrechnungsdatum.Month; i++)
                    {
                        if (i >= dteEintritt.Month && i <= dteAustritt.Month)
                            monatAnz[i]++;
                    }

                    for (int i = 1; i <= 12; i++)
                        result += (Convert.ToBoolean(monatAnz[i]) ? 1 : 0);

                    // Returns with the first record that falls into the billing year; later
                    // records are not examined.
                    return result;
                }
            }
            LoerCache.SetCache(key, result);
            return result;
        }
        
        /// <summary>
        /// Property Rentner
        /// Hat die Person ein Flag zur Rente erreicht gesetzt
        /// </summary>
        public bool Rentner(bool considerFreeAmountRenounced = false)
        {
            string key = $"Rentner_{considerFreeAmountRenounced}_{PersKey}";
            if (LoerCache.TryGetValue(key, out bool result))
                return result;

            // IsPensioned decides the base status; a non-pensioner is cached as false regardless
            // of considerFreeAmountRenounced.
            if (!IsPensioned())
            {
                Logger.Debug("Employee not pensioned");
                LoerCache.SetCache(key, false);
                
                return false;
            }

            Logger.Debug("Employee pensioned, check for AHV Free AMount renounced..");
            // For a pensioner the result is inverted from the position's AhvFreeAmountRenounced
            // flag: renounced gives false, not renounced or unset gives true.
            if (considerFreeAmountRenounced)
            {
                bool freeAmountRenounced = false;
                Logger.Debug("");
                var justUnekey = LoerCache.StelleStruct(StellenKey).AhvFreeAmountRenounced;
                if(justUnekey.HasValue) freeAmountRenounced = justUnekey.Value;
                LoerCache.SetCache(key, !freeAmountRenounced);
                
                return !freeAmountRenounced;
            }

            LoerCache.SetCache(key, true);
            return true;
        }

        /// <summary>
        /// Property MandBasis_Sozialversich
        /// lpAusdruck - SV-Schlüssel
        /// lWert - SVAngabe aus der Tabelle oder -1 für den aktuellsten Wert der Versicherung
        /// ================================================================================
        /// lWert wird für IIK verwendet
        /// </summary>
        public double MandBasisSozialVersich(string lpAusdruck, int lWert)
        {
            // A key string that resolves to no insurance yields 0.
            var versicherung = GetVersFromString(lpAusdruck);

            if (versicherung == null)
            {
                // Wenn die Versicherung nicht gefunden wird, dann 0 zurückgeben und es erscheinen in den Print nur Striche
                return 0;
            }

            // Insurance types 5011 and 5001 take their values from dedicated providers and never
            // reach the history lookup below; a null from GetFakParameter becomes 0.
            if (versicherung.VersTyp == (int)LohncodePerson.FAK)
            {
                return (GetFakProvider().GetFakParameter(lWert)) ?? 0;
            }

            if (versicherung.VersTyp == (int)LohncodePerson.AHV)
            {
                return GetCurrentDynAhvDataValue(lWert);
            }

            // Other types read the cached history record of the insurance; without one the base is
            // 0.
            sal_versicherungenHist data = LoerCache.GetVersHist(versicherung.key_versicherung);

            if (data == null)
            {
                return 0;
            }

            // lWert of -1 returns the first company insurance entry in collection order; otherwise
            // the entry whose code number equals lWert is used.
            foreach (sal_firmaversicherungen z in data.sal_firmaversicherungen)
            {
                if (lWert == -1)
                {
                    // An archived entry that would be returned raises a calculation error naming
                    // its PG and description instead of giving its value.
                    if (z.Archived)
                        throw new BerechnungErrorException(BerechnungErrors.ExBerErrVersicherungArchived, Extensions.SecureTrim(z.PG) + "-" + I18nUtils.GetBezeichnung(z));

                    return z.wert;
                }

                if (z.key.codenummer == lWert)
                {
                    if (z.Archived)
                        throw new BerechnungErrorException(BerechnungErrors.ExBerErrVersicherungArchived, Extensions.SecureTrim(z.PG) + "-" + I18nUtils.GetBezeichnung(z));

                    return z.wert;
                }
            }
            // Reached when the collection is empty or no code number matches lWert.
            return 0;
        }

        /// <summary>
        /// Property Q-Steuer
        /// </summary>
        public double QSteuer(int lKey)
        {
            double result = 0;

            // The pay type lKey supplies the income the tariff is looked up with; without it in
            // memory the tax is 0.
            LoaStruct loa = MemLoa(lKey);

            if (loa == null)
            {
                Logger.Debug($"Keine Lohnart {lKey} gefunden, skipping");
                return result;
            }

            // SingleOrDefault throws if more than one employee row has the same key.
            sal_mitarbeiter mita = new XPQuery<sal_mitarbeiter>(DevExpress.Xpo.XpoDefault.Session).SingleOrDefault(l => l.key_mitarbeiter == PersKey);

            if (mita == null)   // keine Person vorhanden => gibt Fehler ohnehin später
            {
                Logger.Debug($"Keine Mitarbeiter {PersKey} gefunden, skipping");
                return result;
            }

            string ASCode = mita.qstcode.SecureTrim();

            // Codes starting with "[" and empty codes are skipped with 0, so no canton or tariff
            // is required for them.
            if (ASCode.StartsWith("["))
            {
                Logger.Debug($"Mitarbeiter {PersKey}: Code 'Vordefinierte Kategorie', skipping");
                return result;
            }

            if (String.IsNullOrWhiteSpace(ASCode))
            {
                Logger.Debug($"Mitarbeiter {PersKey}: Kein Code definiert, skipping");
                return result;
            }

            // A tax place without canton stops the calculation with an error naming the place.
            if (mita.fk_qstort?.fk_kanton == null)
            {
                throw new BerechnungErrorException(BerechnungErrors.ExBerErrQstKantonMissing, mita.fk_qstort?.ort.SecureTrim());
            }

            // The canton's withholding-tax insurance must exist; its history version valid at the
            // billing date supplies the canton used for the tariff.
            var quellensteueruno = _versicherungDao.GetQstVersicherungByKanton((int)mita.fk_qstort.fk_kanton);

            if (quellensteueruno == null)
                throw new BerechnungErrorException(BerechnungErrors.ExBerErrQstNotInCodes, mita.fk_qstort?.fk_kanton?.ToString());

            // With _mBAustrittaufheben set the date comes from GetAbrechnungsDatum instead of the
            // Abrechnungsdatum property.
            DateTime abrechnung = _mBAustrittaufheben ? Lohnlauf.GetAbrechnungsDatum() : Lohnlauf.Abrechnungsdatum;
            var versicherung = VersicherungsHistory.GetActualData(quellensteueruno.Id, abrechnung);

            // The amount is the income; if it is 0 the unit value is used instead.
            double zielbetrag = loa.dbetrag == 0 ? loa.deinheit : loa.dbetrag;

            Logger.Debug($"Mitarbeiter {PersKey}: Zielbetrag:{zielbetrag}");

            // The tariff service expects the canton short name; an empty result is reported as a
            // code not in the codes.
            string kanton = _cantonService.GetCantonShortName(versicherung.fk_versicherung.fk_kanton);

            if (kanton.IsNullOrEmpty())
            {
                throw new BerechnungErrorException(BerechnungErrors.ExBerErrQstNotInCodes, mita.fk_qstort?.fk_kanton?.ToString());
            }

            // Tariff lookup uses the billing year, the untrimmed qstcode, the canton and the
            // income.
            if (_qstTarifService.TryGetQstTarif(Lohnlauf.GetAbrechnungsDatum().Year, mita.qstcode, kanton, zielbetrag, out IQstTarif tarif))
            {
                Logger.Debug($"Mitarbeiter {PersKey}: Tarif gefunden =>{tarif}");
                if (mita.fk_qst == null)
                    throw new BerechnungErrorException(BerechnungErrors.ExBerErrQstTypeMissing, null);

                // fk_qst selects percent (1) or francs (2); any other value leaves the result at
                // 0.
                switch (mita.fk_qst)
                {
                    case 1:    // Tarif in Prozent
                        Logger.Debug($"Mitarbeiter {PersKey}: Tarif % {tarif?.Steuerpr}");
                        result = tarif?.Steuerpr ?? 0;
                        break;
                    case 2:    // Tarif in Franken
                        Logger.Debug($"Mitarbeiter {PersKey}: Tarif Betrag {tarif?.Steuerfr}");
                        result = tarif?.Steuerfr ?? 0;
                        break;
                }
            }
            else
            {
                // A missing tariff row is an error whose text carries year, code, canton and
                // income.
                throw new BerechnungErrorException(BerechnungErrors.ExBerErrQstNotInDB, string.Format(Properties.Resources.Loer_QSteuer_Jahr__0___Code__1___Kanton__2___Einkommen__3__, Lohnlauf.GetAbrechnungsDatum().Year, mita.qstcode, kanton, zielbetrag));
            }

            return result;
        }

        /// <summary>
        /// GetResNFeld
        /// </summary>
        public double GetResNFeld(int s, bool bPers = true)
        {
            if (bPers)
            {
                // Employee reserve numbers live from 4000 upward, so a short number like 12 is
                // taken as 4012; numbers of 4000 and above stay unchanged.
                if (s < 4000) s += 4000;
                string key = $"GetResNFeld{s}{PersKey}";
                // A null from GetCache marks a miss; hits are stored objects converted back to
                // double.
                object value = LoerCache.GetCache(key);

                if (value != null)
                {
                    return Convert.ToDouble(value, CultureInfo.InvariantCulture);
                }

                // SetCache's return value is used as the result, so the stored value and the
                // returned value are the same object.
                object obj = LoerCache.SetCache(key, ResfelderPers.GetWert(PersKey, s, ReserveFeldTyp.Number));
                return Convert.ToDouble(obj, CultureInfo.InvariantCulture);
            }
            else
            {
                // Position reserve numbers are offset by 6000 instead, for example 12 becomes
                // 6012.
                if (s < 6000) s += 6000;
                string key = $"GetResNFeld{s}{StellenKey}";
                object value = LoerCache.GetCache(key);
                if (value != null)
                {
                    return Convert.ToDouble(value, CultureInfo.InvariantCulture);
                }
                object obj = LoerCache.SetCache(key, Resfelder.GetWert(StellenKey, s, ReserveFeldTyp.Number));
                return Convert.ToDouble(obj, CultureInfo.InvariantCulture);
            }
        }

        /// <summary>
        /// GetResHFeld
        /// </summary>
        public double GetResHFeld(int s, bool bPers = true)
        {
            if (bPers)
            {
                if (s < 4000) s += 4000;
                string key = $"GetResHFeld{s}{PersKey}";
                // Unlike GetResNFeld this uses the typed TryGetValue, and the value is converted
                // to double before it is cached.
                if (LoerCache.TryGetValue(key, out double value))
                {
                    return value;
                }

                var val = Convert.ToDouble(ResfelderPers.GetWert(PersKey, s, ReserveFeldTyp.Hour), CultureInfo.InvariantCulture);
                LoerCache.SetCache(key, val);
                return val;
            }
            else
            {
                if (s < 6000) s += 6000;
                string key = $"GetResHFeld{s}{StellenKey}";
                if (LoerCache.TryGetValue(key, out double value))
                {
                    return value;
                }

                var val = Convert.ToDouble(Resfelder.GetWert(StellenKey, s, ReserveFeldTyp.Hour), CultureInfo.InvariantCulture);
                LoerCache.SetCache(key, val);
                return val;
            }
        }

        /// <summary>
        /// GetResDFeld
        /// </summary>
        public DateTime? GetResDFeld(int s, bool bPers = true)
        {
            if (bPers)
            {
                // Date fields are read directly on every call with the same 4000/6000 offsets; the
                // cast needs GetWert to return a DateTime or null.
                if (s < 4000) s += 4000;
                return (DateTime?)ResfelderPers.GetWert(PersKey, s, ReserveFeldTyp.Date);
            }
            else
            {
                if (s < 6000) s += 6000;
                return (DateTime?)Resfelder.GetWert(StellenKey, s, ReserveFeldTyp.Date);
            }
        }

        /// <summary>
        /// GetResTFeld
        /// </summary>
        public string GetResTFeld(int s, bool bPers = true)
        {
            if (bPers)
            {
                // Text fields are not cached either; TransT routes its 4001–4999 and 6001–6999
                // codes here, which need no offset.
                if (s < 4000) s += 4000;
                return (string)ResfelderPers.GetWert(PersKey, s, ReserveFeldTyp.Text);
            }
            else
            {
                if (s < 6000) s += 6000;
                return (string)Resfelder.GetWert(StellenKey, s, ReserveFeldTyp.Text);
            }
        }

        /// <summary>
        /// Property TransT
        /// </summary>
        public string TransT(int sNummer, bool bPers = true)
        {
            string sT;

            if (bPers)
            {
                // Employee texts come from cached employee data; without it every code yields an
                // empty string.
                var mita = LoerCache.MitarbeiterData(PersKey);

                if (mita == null)
                    return string.Empty;

                // Codes 1007 to 1010 fall within this range but have no case, so they end at the
                // final empty return.
                if (sNummer >= 1001 && sNummer <= 1018)
                    switch (sNummer)
                    {
                        case 1001: return mita.PersNr.SecureTrim();
                        case 1002: return mita.Kuerzel.SecureTrim();
                        case 1003: return mita.FK_Anrede.kuerzel.SecureTrim();
                        case 1004: return mita.Name.SecureTrim();
                        case 1005: return mita.Vorname.SecureTrim();
                        case 1006: return mita.AHVNr;
                        case 1011: return mita.FK_Heimatort.land.SecureTrim();
                        case 1012: return mita.FK_Heimatort.plz.SecureTrim();
                        case 1013: return mita.FK_Heimatort.ort.SecureTrim();
                        case 1014: return mita.FK_Heimatort.kt.SecureTrim();
                        case 1015: return mita.EMail.SecureTrim();
                        case 1016: return mita.Militaereinteilung.SecureTrim();
                        case 1017: return mita.PersNr2.SecureTrim();
                        case 1018: return mita.PersNr3.SecureTrim();
                    }
                else if (sNummer >= 1101 && sNummer <= 1900)    // Adressnr
                {
                    // Codes 1101 to 1900 encode address number and field: 1203 becomes 203, is cut
                    // to 200 and divided to address number 2.
                    int nr = sNummer - 1000;

                    nr -= nr % 100;
                    nr /= 100;
                    var adr = _mitarbeiterAdressen.Data(PersKey, nr);

                    // The last two digits pick the field, so 1203 gives field 3, the postal code
                    // of address 2; fields above 8 return empty.
                    nr = (sNummer - 1000) % 100;
                    if (adr == null)
                        return string.Empty;

                    switch (nr)
                    {
                        case 1:
                            return adr.strasse.SecureTrim() + " " + Extensions.SecureTrim(adr.HouseNr);
                        case 2:
                            return adr.fk_plzort.land.SecureTrim();
                        case 3:
                            return adr.fk_plzort.plz.SecureTrim();
                        case 4:
                            return adr.fk_plzort.ort.SecureTrim();
                        case 5:
                            return adr.fk_plzort.kt.SecureTrim();
                        case 6:
                            return adr.zusatzbezeichnung.SecureTrim();
                        case 7:
                            return adr.telefon1.SecureTrim();
                        case 8:
                            return adr.telefon2.SecureTrim();
                    }
                }
                else if (sNummer >= 2001 && sNummer <= 2010)    // Personalnummer
                {
                    // Only 2002 and 2003 are mapped; the other codes of this range return empty.
                    switch (sNummer)
                    {
                        case 2002: return Extensions.SecureTrim(mita.PersNr2);
                        case 2003: return Extensions.SecureTrim(mita.PersNr3);
                    }
                }
                else if (sNummer >= 3001 && sNummer <= 3004)    // Quellensteuerdaten
                {
                    // Codes 3001 to 3004 read country, postal code, place and canton of the
                    // withholding-tax place, or empty when none is set.
                    if (mita.fk_qstort == null)
                        return string.Empty;

                    switch (sNummer)
                    {
                        case 3001: return mita.fk_qstort.land.SecureTrim();
                        case 3002: return mita.fk_qstort.plz.SecureTrim();
                        case 3003: return mita.fk_qstort.ort.SecureTrim();
                        case 3004: return mita.fk_qstort.kt.SecureTrim();
                    }
                }
                else if (sNummer >= 4001 && sNummer <= 4999)    // Reservefelder Person
                {
                    sT = GetResTFeld(sNummer);
                    return sT;
                }
            }
            else
            {
                // Position texts use cached position data; a missing position returns empty.
                var s = LoerCache.StellenData(StellenKey);

                if (s == null)
                    return string.Empty;

                if (sNummer >= 1001 && sNummer <= 1099)
                {
                    // The current business-register place of the position is looked up for every
                    // code of this range, though only 1021 to 1025 use it.
                    var stelleOrtschaft = BURStelle.GetAktuelleBUROrtschaft(StellenKey);
                    switch (sNummer)
                    {
                        case 1001: return s.FK_Stelle.kuerzel.SecureTrim();
                        // Without an exit reason this case breaks out and the method ends with an
                        // empty string.
                        case 1011: if (s.FK_Austrittsgrund != null) return s.FK_Austrittsgrund.bezeichnung0; break;
                        case 1021: return stelleOrtschaft?.Ort?.land.SecureTrim();
                        case 1022: return stelleOrtschaft?.Ort?.plz.SecureTrim();
                        case 1023: return stelleOrtschaft?.Ort?.ort.SecureTrim();
                        case 1024: return stelleOrtschaft?.Ort?.kt.SecureTrim();
                        case 1025: return stelleOrtschaft?.StrasseUndNr;
                        case 1026: return Extensions.SecureTrim(s.ArbeitsortZusatz);

                        case 1031: return Extensions.SecureTrim(s.Info1);
                        case 1032: return Extensions.SecureTrim(s.Info2);
                        case 1033: return Extensions.SecureTrim(s.Info3);
                        case 1034: return Extensions.SecureTrim(s.Info4);
                        case 1035: return Extensions.SecureTrim(s.Info5);
                        default:
                            return string.Empty;
                    }

                }
                else if (sNummer >= 6001 && sNummer <= 6999)    // Reservefelder Stelle
                {
                    sT = GetResTFeld(sNummer, false);
                    return sT;
                }
                else if (sNummer == 8001)
                {
                    // Code 8001 returns the cost center abbreviation of the position's
                    // distribution row with stammkst 1 for the current payroll run.
                    var ll = Lohnlauf.DataClass(null, null);

                    // Only the first matching row is used; without one the method falls through to
                    // the empty return.
                    foreach (var z in new XPQuery<sal_kstverteilung>(DevExpress.Xpo.XpoDefault.Session).Where(t => t.key.fk_stelle == s && t.stammkst == 1 && t.key.fk_lohnlauf == ll))
                    {
                        return Kostenstelle.Kuerzel(z.key.fk_kst, ll.key_Lohnlauf);
                    }

                }
            }
            // Every code not handled above, for employee or position, ends here as an empty
            // string.
            return string.Empty;
        }

        /// <summary>
        /// Property BrowserT_P
        /// </summary>
        public string BrowserT_P(int sNummer)
        {

            // Returns the abbreviation or description of a lookup value of the employee; a missing
            // employee or an unset reference gives empty.
            var mita = LoerCache.MitarbeiterData(PersKey);

            if (mita == null)
                return string.Empty;

            // Codes outside the listed ones return empty through the default case.
            switch (sNummer)
            {
                case 1001: return mita.FK_Titel == null ? string.Empty : mita.FK_Titel.kuerzel.SecureTrim();
                case 1011: return mita.FK_Nationalitaet == null ? string.Empty : mita.FK_Nationalitaet.kuerzel.SecureTrim();
                // Marital status, confession and permit are stored as numbers and shown through
                // the description of their enum value.
                case 1012: return mita.FK_Zivilstand == null ? string.Empty : ((Zivilstand)mita.FK_Zivilstand.Value).GetDescription();
                case 1013: return mita.FK_Konfession == null ? string.Empty : ((Commons.Konfession)mita.FK_Konfession.Value).GetDescription();
                case 1014: return mita.FK_Sprache == null ? string.Empty : mita.FK_Sprache.kuerzel.SecureTrim();
                case 1015: return mita.fk_muttersprache == null ? string.Empty : mita.fk_muttersprache.kuerzel.SecureTrim();

                case 3001: return mita.FK_Ausweis == null ? string.Empty : ((Certificate)mita.FK_Ausweis.Value).GetDescription();

                case 7001: return mita.fk_verwandtschaftsgrad == null ? string.Empty : mita.fk_verwandtschaftsgrad.kuerzel.SecureTrim();
                case 7101: return mita.FK_Konfession == null ? string.Empty : ((Commons.Konfession)mita.FK_Konfession.Value).GetDescription();
                // Code 7102 gives the nationality's ISO code, while 1011 gives its abbreviation;
                // 7101 returns the same confession text as 1013.
                case 7102: return mita.FK_Nationalitaet == null ? string.Empty : mita.FK_Nationalitaet.isocode.SecureTrim();
                default:
                    return string.Empty;
            }
        }
    }
}
