/*
 * Calculates one payroll run for the current person and position (PersKey, StellenKey).
 * BerechnePersStelle first adjusts the run's billing date, then walks the entries of _memLoa in
 * the order their Values yield them. For each entry it evaluates the unit and rate formulas, then
 * rounds the amount, flips its sign for deductions, and adds it into basis entries and the running
 * gross and net totals. Entries later in the walk see totals built by earlier ones. Betrag,
 * Einheit and Ansatz read values back by combining in-memory entries with stored sal_jahr rows,
 * and they cache results in LoerCache. Lohnlauf.Abrechnungsdatum is changed only for the duration
 * of the calculation and restored in a finally block.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Data;
using Commons;
using Commons.Exceptions;
using Commons.Service;
using DevExpress.Data.Filtering;
using DevExpress.Xpo;
using NLog;
using MIVORIO.BIZ.Dao;
using MIVORIO.BIZ.Model;
using MIVORIO.BIZ.Parser;
using MIVORIO.BIZ.Qst2021;
using MIVORIO.BIZ.Qst2021.API;
using MIVORIO.BIZ.Service;
using StructureMap;

namespace MIVORIO.BIZ
{
    public partial class Loer
    {
        #region private Methods

        /// <summary>
        /// Returns true whenever it finishes; failures surface as BerechnungErrorException. Keys in
        /// leistDritt that are preregistered (IstVorerfasst) are skipped, and _bHatLeistDritter is
        /// set for them.
        /// </summary>
        private bool BerechnePersStelle(Lohnlauf.LohnlaufTyp lohnlaufTyp, List<int> leistDritt = null)
        {
            Logger.Debug($" => Berechnen: pers {PersKey}, Stelle {StellenKey}");

            // Saved so the finally block can restore the billing date, which the steps below may
            // overwrite.
            var dtLohnlauf = Lohnlauf.Abrechnungsdatum;
            // True when the employee's Fk_qst converts to a positive integer; it decides whether a
            // QST model is built once the gross entry has been passed.
            bool qst = Convert.ToInt32(LoerCache.MitarbeiterStruct(PersKey).Fk_qst) > 0;

            try
            {
                // If the exit is to be lifted and the technical exit falls in the run's billing
                // month and year, the calculation uses the technical exit date as its billing
                // date.
                if (_mBAustrittaufheben && _mDtTechAustritt != DateTime.MinValue && _mDtTechAustritt.SameMonthAndYear(Lohnlauf.GetAbrechnungsDatum()))
                {
                    Lohnlauf.Abrechnungsdatum = _mDtTechAustritt;
                }

                // Clamp the technical dates to the billing year: an entry in an earlier year
                // becomes 1 January, and a missing exit (MinValue) or one in a later year becomes
                // 31 December of that year.
                if (_mDtTechEintritt.Year < Lohnlauf.Abrechnungsdatum.Year)
                {
                    _mDtTechEintritt = new DateTime(Lohnlauf.Abrechnungsdatum.Year, 1,1);
                }
                if (_mDtTechAustritt == DateTime.MinValue || _mDtTechAustritt.Year > Lohnlauf.Abrechnungsdatum.Year)
                {
                    _mDtTechAustritt = new DateTime(Lohnlauf.Abrechnungsdatum.Year, 12, 31);
                }

                // Yearly earners are billed at 31 December of the original run's year. If the
                // technical exit lies in an earlier year and an exit date exists, that exit date
                // is used instead.
                if (Jahresloehner())
                {
                    Logger.Debug(" => Jahreslöhner");
                    Lohnlauf.Abrechnungsdatum = new DateTime(dtLohnlauf.Year,12,31);
                    if (_mDtTechAustritt == DateTime.MinValue || (_mDtTechAustritt.Year < Lohnlauf.Abrechnungsdatum.Year))
                    {
                        if (_mDtAustritt != DateTime.MinValue)
                        {
                            Lohnlauf.Abrechnungsdatum = _mDtAustritt;
                        }
                    }
                }

                Logger.Debug($" => Abrechnungsdatum: {Lohnlauf.Abrechnungsdatum:dd-MM-yyyy}");
                Logger.Debug($" => TechEintritt: {_mDtTechEintritt:dd-MM-yyyy}");
                Logger.Debug($" => TechAustritt: {_mDtTechAustritt:dd-MM-yyyy}");

                // The history is looked up at the possibly adjusted billing date. When none is
                // found, a null id is passed to the mapping loader.
                _histLc = LohncodeHistory.GetActualData(PersKey, Lohnlauf.Abrechnungsdatum);

                LoerCache.SetLcMappingCache(_lohncodeMaHistMappingDao.Load(XpoDefault.Session, _histLc?.Id));

                var ansatz = 0d;
                // dBrutto and dNetto collect amounts of entries processed so far; the gross, net
                // and payout entries take these totals instead of their own amounts.
                // dDirektStEinheit is folded into entry 92000 and cleared once used.
                double dBrutto = 0, dNetto = 0, dEinheit = 0, dDirektStEinheit = 0;

                // Runs before the loop, so anything it adds to or changes in _memLoa is seen by
                // the checks below.
                InsertFromVorerfassung();

                var iProgress = 0;

                var hasBruttoLohnBeenCalculated = false;

                foreach (var memLoa in _memLoa.Values)
                {
                    Logger.Debug($"Lohnart {memLoa.Key_Lohnart}: wird berechnet");

                    if (ProgressChanged != null)
                    {
                        // Reports every tenth entry and the last one; with 25 entries the callback
                        // fires at 10, 20 and 25.
                        if (++iProgress % 10 == 0 || iProgress >= _memLoa.Count) ProgressChanged(_memLoa.Count, iProgress);
                    }

                    // Built once per person, at the first entry after the gross entry. The model
                    // is stored in _qstDataCache before its errors are checked, so later
                    // iterations and calls skip this block even after a failure.
                    if (hasBruttoLohnBeenCalculated&& qst && !_qstDataCache.TryGetValue(PersKey, out _))
                    {
                        Logger.Debug("QST Model will be created");

                        var qstModel = _qstModelService.Get(LoerCache.MitarbeiterStruct(PersKey), _memLoa);
                        _qstDataCache.Add(PersKey, qstModel);

                        if (_qstModelService.Errors.IsNotNullOrEmpty())
                        {
                            throw new BerechnungErrorException(BerechnungErrors.QSTError, string.Join(Environment.NewLine, _qstModelService.Errors.Select(x => x.Message)));
                        }
                    }

                    // LoaKey is shared state that IstVorerfasst and the formula parser (which
                    // receives this) work against, so it must hold the current key before they
                    // run.
                    LoaKey = memLoa.Key_Lohnart;

                    var processLoa = Gueltig(StellenKey, PersKey, memLoa);

                    Logger.Debug($"Lohnart {memLoa.Key_Lohnart} ist gültig: {processLoa}");

                    // An entry that did not come from preregistration (vorerfkey -1) is skipped
                    // when a preregistered value exists for the same key.
                    if (processLoa && memLoa.vorerfkey == -1)
                    {
                        processLoa = !IstVorerfasst(LoaKey);
                    }

                    if (leistDritt != null && leistDritt.Count > 0 && leistDritt.Contains(LoaKey))
                    {
                        if (IstVorerfasst(LoaKey))
                        {
                            processLoa = false;
                            _bHatLeistDritter = true;
                        }
                    }

                    // Applies only to non-preregistered entries flagged OncePerMonth;
                    // AlreadyCalculated queries stored results for this person and billing date.
                    if (memLoa.OncePerMonth && memLoa.vorerfkey == -1 && AlreadyCalculated(memLoa, Lohnlauf.Abrechnungsdatum))
                    {
                        Logger.Debug($"Lohnart OncePerMonth activated ,not in Vorerfassung and already calculated in {Lohnlauf.Abrechnungsdatum:MM.yyyy}-> don't calculate again");
                        processLoa = false;
                    }

                    if (!processLoa)
                    {
                        // Skipped entries are zeroed so that values left over from an earlier pass
                        // do not reach the totals or the Betrag, Einheit and Ansatz readers.
                        memLoa.dansatz = memLoa.dbetrag = memLoa.deinheit = 0;

                        Logger.Debug("Lohnart ist NOK und wird nicht berechnet");
                    }

                    if (processLoa)
                    {
                        // The net target entry gets unit 1 and rate _dNettoAufrBetrag and is
                        // marked valid, so the formula branch below is bypassed for it.
                        if (LoaKey == _mSkNettoLoa)
                        {
                            memLoa.deinheit = 1;
                            memLoa.dansatz = _dNettoAufrBetrag;
                            memLoa.IsValid = true;
                        }

                        var einheit = 0d;
                        // The rate formula is evaluated only if the unit formula succeeded, and
                        // any error throws FormulaError with the key. IsValid then makes later
                        // passes reuse the stored deinheit and dansatz instead of re-parsing.
                        if (!memLoa.IsValid)
                        {
                            var formel = memLoa.einheit;
                            Logger.Debug("Lohnart einheit formula:" + formel);
                            einheit = Convert.ToDouble(_parser.TryGetValue(formel, this, out var error), CultureInfo.InvariantCulture);
                            if (error == null)
                            {
                                formel = memLoa.ansatz;
                                Logger.Debug("Lohnart ansatz formula:" + formel);
                                ansatz = Convert.ToDouble(_parser.TryGetValue(formel, this, out error), CultureInfo.InvariantCulture);

                                memLoa.dLoblaEinheit = einheit;
                                memLoa.dLoblaAnsatz = ansatz;
                            }

                            if (error != null)
                            {
                                throw new BerechnungErrorException(BerechnungErrors.FormulaError, $"{LoaKey}");
                            }

                            memLoa.IsValid = true;
                        }
                        else
                        {
                            einheit = memLoa.deinheit;
                            ansatz = memLoa.dansatz;
                        }

                        Logger.Debug($"Lohnart {memLoa.Key_Lohnart} ansatz:{ansatz}");
                        Logger.Debug($"Lohnart {memLoa.Key_Lohnart} einheit:{einheit}");

                        // For example, 8.5 × 30 gives 255. Values within 0.00001 of zero become
                        // exactly 0, so floating-point residue does not pass the betrag != 0
                        // checks below.
                        var betrag = einheit * ansatz;

                        if (Math.Abs(betrag) < 0.00001) betrag = 0;
                        if (Math.Abs(einheit) < 0.00001) einheit = 0;
                        if (Math.Abs(ansatz) < 0.00001) ansatz = 0;

                        if (betrag != 0)
                        {
                            // Rounding happens only when a rounding mode or an up/down delta is
                            // set; a null result from Round becomes 0.
                            if (Convert.ToBoolean(memLoa.aufabrundungsdelta)|| Convert.ToBoolean(memLoa.rundung))
                            {
                                betrag = RoundingService.Round(betrag, Convert.ToInt32(memLoa.rundung), Convert.ToDouble(memLoa.aufabrundungsdelta, CultureInfo.InvariantCulture)).GetValueOrDefault();
                            }
                        }

                        // A deduction of 120 becomes −120. The net target entry itself may not be
                        // flagged as a deduction.
                        if (Convert.ToBoolean(memLoa.b_abzug))
                        {
                            betrag = 0 - betrag;
                            if (_mSkNettoLoa == memLoa.Key_Lohnart)
                            {
                                throw new BerechnungErrorException(BerechnungErrors.NetoIsAbzug, $"{memLoa.Key_Lohnart}");
                            }
                        }

                        // Stored after rounding and sign change, so dbetrag is the signed amount
                        // that Betrag later sums.
                        memLoa.deinheit = einheit;
                        memLoa.dansatz = ansatz;
                        memLoa.dbetrag = betrag;

                        LoaStruct lBetamem = null;
                        // Adults add only to 91000 here. For others, non-deduction amounts also go
                        // into 93000 and 93100, and then every amount goes into 91000.
                        if (betrag != 0)
                        {
                            if (Convert.ToBoolean(memLoa.b_pflichtahv) && Erwachsen())
                            {
                                UpdateMemLoa(91000, betrag);
                            }
                            else
                            {
                                if (!Convert.ToBoolean(memLoa.b_abzug) && Convert.ToBoolean(memLoa.b_pflichtahv))
                                {
                                    UpdateMemLoa(93000, betrag);
                                    UpdateMemLoa(93100, betrag);
                                }

                                if (Convert.ToBoolean(memLoa.b_pflichtahv))
                                {
                                    UpdateMemLoa(91000, betrag);
                                }
                            }
                        }

                        // Each liability flag adds the signed amount to its own basis entry.
                        // UpdateMemLoa does nothing when that key is not in _memLoa.
                        if (betrag != 0 && Convert.ToBoolean(memLoa.b_pflichtalv))
                        {
                            UpdateMemLoa(91100, betrag);
                        }

                        if (betrag != 0 && Convert.ToBoolean(memLoa.b_pflichtpk))
                        {
                            UpdateMemLoa(91200, betrag);
                        }

                        if (betrag != 0 && Convert.ToBoolean(memLoa.b_pflichtkk))
                        {
                            UpdateMemLoa(91300, betrag);
                        }

                        if (betrag != 0 && memLoa.IsBvgPflichtig)
                        {
                            UpdateMemLoa(91400, betrag);
                        }

                        if (betrag != 0 && Convert.ToBoolean(memLoa.b_pflichtsuva))
                        {
                            UpdateMemLoa(91500, betrag);
                        }

                        if (betrag != 0 && Convert.ToBoolean(memLoa.b_pflichtuvgz))
                        {
                            UpdateMemLoa(91550, betrag);
                        }

                        if (betrag != 0 && Convert.ToBoolean(memLoa.b_pflichtktg))
                        {
                            UpdateMemLoa(91600, betrag);
                        }

                        if (betrag != 0 && Convert.ToBoolean(memLoa.b_pflichtsteuer))
                        {
                            UpdateMemLoa(91950, betrag);
                        }

                        // Tax-liable amounts, plus any pending dDirektStEinheit, raise both unit
                        // and amount of 92000. If 92000 is absent, nothing is added and the
                        // pending value stays.
                        if (dDirektStEinheit != 0 || betrag != 0)
                        {
                            if (Convert.ToBoolean(memLoa.b_pflichtsteuer))
                            {
                                lBetamem = MemLoa(92000);
                                if (lBetamem != null)
                                {
                                    var dtmp = lBetamem.deinheit;
                                    dtmp += dDirektStEinheit;
                                    dtmp += betrag;
                                    lBetamem.deinheit = dtmp;
                                    lBetamem.dbetrag = dtmp;
                                    dDirektStEinheit = 0;
                                }
                            }
                        }

                        // For adults with b_pflichtahv, the amount goes to 93700 when
                        // LohnCode(5001, true) returns 0, and to 93000 otherwise.
                        if (betrag != 0 && Convert.ToBoolean(memLoa.b_pflichtahv))
                        {
                            if (LohnCode(5001, true) == 0)
                            {
                                if (Erwachsen())
                                {
                                    UpdateMemLoa(93700, betrag);
                                }
                            }
                            else
                            {
                                if (Erwachsen())
                                {
                                    UpdateMemLoa(93000, betrag);
                                    lBetamem = MemLoa(93000);
                                }
                            }
                        }

                        // When entry 93100 itself is processed, its unit and amount are replaced
                        // by 91100 − 93800 − 93811, each read as 0 if absent. For example, 5000 −
                        // 1200 − 300 gives 3500. This replaces the value its own formula produced.
                        if (memLoa.Key_Lohnart == 93100)
                        {
                            double dP5 = 0;
                            double dP6 = 0;
                            double dP7 = 0;

                            lBetamem = MemLoa(93800);
                            if (lBetamem != null)
                            {
                                dP5 = lBetamem.dbetrag;
                            }

                            lBetamem = MemLoa(93811);
                            if (lBetamem != null)
                            {
                                dP6 = lBetamem.dbetrag;
                            }

                            lBetamem = MemLoa(91100);
                            if (lBetamem != null)
                            {
                                dP7 = lBetamem.dbetrag;
                            }

                            lBetamem = MemLoa(93100);
                            if (lBetamem != null)
                            {
                                lBetamem.deinheit = dP7 - dP5 - dP6;
                                lBetamem.dbetrag = lBetamem.deinheit;
                            }
                        }

                        // Receives every nonzero amount after the sign change.
                        if (betrag != 0)
                        {
                            BildeBasen(memLoa.Key_Lohnart, betrag);
                        }

                        // The payout entry, when it differs from the net entry, takes the rounded
                        // gross total with rate 1. The net entry takes the rounded net total.
                        // Other entries not flagged b_nichtrechnen add to dNetto.
                        if (memLoa.Key_Lohnart == GetAuszahlungsLohnart()
                            && GetAuszahlungsLohnart() != GetNettoLohn())
                        {
                            memLoa.deinheit = memLoa.dbetrag = RoundingService.Round(dBrutto, memLoa.rundung, memLoa.aufabrundungsdelta).GetValueOrDefault();
                            memLoa.dLoblaEinheit = memLoa.deinheit;
                            memLoa.dansatz = 1.0;
                            memLoa.dLoblaAnsatz = 1.0;
                        }
                        else if (memLoa.Key_Lohnart == GetNettoLohn())
                        {
                            memLoa.dLoblaEinheit = memLoa.deinheit = memLoa.dbetrag = _dNettoEffBetrag = RoundingService.Round(dNetto, memLoa.rundung, memLoa.aufabrundungsdelta).GetValueOrDefault();
                            memLoa.dansatz = 1.0;
                            memLoa.dLoblaAnsatz = 1.0;

                            // _dNettoLohnSave keeps the unrounded net. _mNettoLohn is captured
                            // only outside the first pass and only while it is still 0.
                            _dNettoLohnSave = dNetto;
                            if (!_mFirstTime && _mNettoLohn == 0)
                            {
                                _mNettoLohn = dNetto;
                            }

                            // Without a personal net setting and with no target yet,
                            // _dNettoZielbetrag becomes dNetto minus the rounded net. For example,
                            // 4321.37 − 4321.35 gives 0.02.
                            if (!_bPersNetto && Convert.ToBoolean(_mSkNettoLoa) && _dNettoZielbetrag == 0 && !_mFirstTime)
                            {
                                _dLoaBetrag = 0;

                                _dLoaBetrag = -_dNettoEffBetrag;
                                _dNettoZielbetrag = _dLoaBetrag + dNetto;
                            }
                        }
                        else if (!Convert.ToBoolean(memLoa.b_nichtrechnen))
                        {
                            dNetto += betrag;
                        }

                        // The gross entry takes dBrutto with rate 1; retirees then get
                        // BerechneRentner and non-adults BerechneJugendlicher. Other entries not
                        // flagged b_nichtrechnen add to dBrutto.
                        if (memLoa.Key_Lohnart == GetBruttoLohn())
                        {
                            memLoa.dbetrag = memLoa.deinheit = memLoa.dLoblaEinheit = dBrutto;
                            memLoa.dansatz = 1.0;
                            memLoa.dLoblaAnsatz = 1.0;

                            if (Rentner(true))
                            {
                                BerechneRentner();
                            }
                            else if (!Erwachsen())
                            {
                                BerechneJugendlicher();
                            }
                        }
                        else if (!Convert.ToBoolean(memLoa.b_nichtrechnen))
                        {
                            dBrutto += betrag;
                        }
                    }

                    // Set even when the gross entry was skipped, so QST model building starts with
                    // the next entry either way.
                    if (memLoa.Key_Lohnart == GetBruttoLohn())
                    {
                        hasBruttoLohnBeenCalculated = true;
                    }
                }

                // Still inside try, so the employment months are counted against the adjusted
                // billing date.
                var sAMS = LoerCache.StellenData(StellenKey);
                if (sAMS != null)
                {
                    sAMS.Beschaeftigungsmonate = GetMonthsBetween(sAMS.Stelle_Eintritt, sAMS.Stelle_Austritt, Lohnlauf.Abrechnungsdatum);

                    sAMS.Save();
                }
            }
            finally
            {
                // Restores the run's billing date even when an exception leaves the loop.
                Lohnlauf.Abrechnungsdatum = dtLohnlauf;
            }

            return true;
        }

        /// <summary>
        /// Queries through a new Session that the using declaration disposes, not through
        /// XpoDefault.Session.
        /// </summary>
        private bool AlreadyCalculated(LoaStruct lohnart, DateTime abrechnungsdatum)
        {
            using var loasession = new Session();
            return _jahrDao.HasLohnartBeenAlreadyCalculated(loasession, PersKey, abrechnungsdatum, lohnart.Key_Lohnart);
        }

        /// <summary>
        /// Adds to the unit and copies the unit into the amount, replacing any amount set
        /// separately; for example, 3000 + 500 sets both to 3500. Missing keys are ignored.
        /// </summary>
        private void UpdateMemLoa(int key, double betrag)
        {
            if (_memLoa.TryGetValue(key, out var loaStruct))
            {
                loaStruct.deinheit += betrag;
                loaStruct.dbetrag = loaStruct.deinheit;
            }
        }

        /// <summary>
        /// When 93000's units exceed 91000's, both 93000 and 93100 are set to 91000's units,
        /// floored at 0; for example, 91000 = 800 and 93000 = 1000 set both to 800. An entry whose
        /// units read 0 is left untouched.
        /// </summary>
        private void BerechneJugendlicher()
        {
            var dEin = Einheit(91000);
            var dSoll = Einheit(93000);
            var dIst = Einheit(93100);
            if (dSoll > dEin)
            {
                dSoll = dIst = Math.Max(dEin, 0);
                LoaStruct lBetamem;
                if (Einheit(93000) != 0)
                {
                    lBetamem = MemLoa(93000);
                    if (lBetamem != null)
                    {
                        lBetamem.deinheit = lBetamem.dbetrag = dSoll;
                    }
                }

                if (Einheit(93100) != 0)
                {
                    lBetamem = MemLoa(93100);
                    if (lBetamem != null)
                    {
                        lBetamem.deinheit = lBetamem.dbetrag = dIst;
                    }
                }
            }
        }

        /// <summary>
        /// Scans the person's position records with the newest entry first. It takes the first
        /// entry on or before the end of the billing month and skips records whose exit precedes
        /// their entry. The result falls back to, or is raised to, 1 January of the billing year.
        /// </summary>
        private DateTime BerechneEintritt()
        {
            var year = Lohnlauf.Abrechnungsdatum.Year;
            var dtEin = new DateTime(year, 1, 1);

            var cds = new XPCollection<sal_xxmitarbeiterstelle>(XpoDefault.Session)
            {
                Criteria = CriteriaOperator.Parse($"fk_mitarbeiter.key_mitarbeiter == {PersKey} "),
                Sorting =
                {
                    new SortProperty("FK_EinAustritt.eintritt", DevExpress.Xpo.DB.SortingDirection.Descending)
                }
            };

            foreach (var sam in cds)
            {
                if (sam.FK_EinAustritt.eintritt.HasValue)
                {
                    var dt1 = sam.FK_EinAustritt.eintritt.Value;
                    var dt2 = new DateTime(Lohnlauf.Abrechnungsdatum.Year,
                        Lohnlauf.Abrechnungsdatum.Month,
                        DateTime.DaysInMonth(Lohnlauf.Abrechnungsdatum.Year, Lohnlauf.Abrechnungsdatum.Month));
                    if (dt1 > dt2) continue;

                    if (sam.FK_EinAustritt.austritt.HasValue)
                    {
                        dt2 = sam.FK_EinAustritt.austritt.Value;
                        if (dt2 < dt1) continue;

                        dtEin = dt1;
                        break;
                    }

                    dtEin = dt1;
                    break;
                }
            }

            if (dtEin.Year < Lohnlauf.Abrechnungsdatum.Year) dtEin = new DateTime(Lohnlauf.Abrechnungsdatum.Year, 1, 1);

            return dtEin;
        }

        /// <summary>
        /// Lookup by fractional key, used by the sub-entry walks in Betrag, Einheit and Ansatz.
        /// Returns null when _memLoa is null or has no such key.
        /// </summary>
        private LoaStruct MemLoa(double s)
        {
            if (_memLoa != null && _memLoa.TryGetValue(s, out var loaStruct)) return loaStruct;
            return null;
        }

        /// <summary>
        /// Same lookup for whole keys; null when _memLoa is null or the key is absent.
        /// </summary>
        private LoaStruct MemLoa(int s)
        {
            if (_memLoa != null && _memLoa.TryGetValue(s, out var loaStruct)) return loaStruct;
            return null;
        }

        /// <summary>
        /// Sums dbetrag over the key and its consecutive sub-keys key+0.1, key+0.2 and so on,
        /// rounded to 4 decimals to stop floating drift, up to the first missing one. With 5000,
        /// 5000.1 and 5000.2 present, three amounts are summed. If bPers is set, stored sal_jahr
        /// amounts with Fixiert 48 for this person, key and run type are added. The cache key does
        /// not include StellenKey.
        /// </summary>
        public double Betrag(int s, bool bPers = true, bool bOhneAktuell = false)
        {
            var lohnart = s;
            var key = $"BetragLoa_{lohnart}_{bPers}_{bOhneAktuell}_{PersKey}";

            if (LoerCache.TryGetValue<double>(key, out var dV))
            {
                return dV;
            }

            var dtmp = 0d;

            if (!bOhneAktuell)
            {
                var memLoaStruct = MemLoa(lohnart);

                if (memLoaStruct != null)
                {
                    var dkey = Convert.ToDouble(lohnart, CultureInfo.InvariantCulture);

                    do
                    {
                        dtmp += memLoaStruct.dbetrag;

                        dkey += 0.1;
                        dkey = Math.Round(dkey, 4);

                        if (!_memLoa.ContainsKey(dkey)) break;

                        memLoaStruct = MemLoa(dkey);
                    }
                    while (memLoaStruct != null);
                }
            }

            if (bPers)
            {
                var lohnlaufTyp = LoerCache.LohnlaufTyp;

                var temp = new XPQuery<sal_jahr>(XpoDefault.Session).Where(m => m.FK_Pers.key_mitarbeiter == PersKey &&
                                                            m.Fixiert == 48 &&
                                                            m.FK_Lohnart == lohnart &&
                                                            m.FK_LohnLauf.lohnlauftyp == (int)lohnlaufTyp)
                                                            .Sum(m => m.Betrag);

                dtmp += temp;
            }

            LoerCache.SetCache(key, dtmp, 180);

            return dtmp;
        }

        /// <summary>
        /// Same walk and history sum as Betrag, but over units (deinheit, Einheit), cached under
        /// its own key prefix.
        /// </summary>
        public double Einheit(int s, bool bPers = true, bool bOhneAktuell = false)
        {
            var lohnart = s;
            var key = $"EinheitLoa_{lohnart}_{bPers}_{bOhneAktuell}_{PersKey}";

            if (LoerCache.TryGetValue<double>(key, out var dV))
            {
                return dV;
            }

            var dtmp = 0d;

            if (!bOhneAktuell)
            {
                var memLoaStruct = MemLoa(lohnart);
                if (memLoaStruct != null)
                {
                    var dkey = Convert.ToDouble(lohnart, CultureInfo.InvariantCulture);

                    do
                    {
                        dtmp += memLoaStruct.deinheit;

                        dkey += 0.1;
                        dkey = Math.Round(dkey, 4);

                        if (!_memLoa.ContainsKey(dkey)) break;

                        memLoaStruct = MemLoa(dkey);
                    } while (memLoaStruct != null);
                }
            }

            if (bPers)
            {
                var lohnlaufTyp = LoerCache.LohnlaufTyp;

                var temp = new XPQuery<sal_jahr>(XpoDefault.Session).Where(m => m.FK_Pers.key_mitarbeiter == PersKey &&
                                                            m.Fixiert == 48 &&
                                                            m.FK_Lohnart == lohnart &&
                                                            m.FK_LohnLauf.lohnlauftyp == (int)lohnlaufTyp)
                                                            .Sum(m => m.Einheit);

                dtmp += temp;
            }

            LoerCache.SetCache(key, dtmp, 180);

            return dtmp;
        }

        /// <summary>
        /// Same as Betrag but over rates. When bPers is false it returns the in-memory sum without
        /// caching it.
        /// </summary>
        public double Ansatz(int s, bool bPers = true, bool bOhneAktuell = false)
        {
            var lohnart = s;
            var key = $"AnsatzLoa_{lohnart}_{bPers}_{bOhneAktuell}_{PersKey}";

            if (LoerCache.TryGetValue<double>(key, out var dV))
            {
                return dV;
            }

            var dtmp = 0d;

            if (!bOhneAktuell)
            {
                var memLoaStruct = MemLoa(lohnart);

                if (memLoaStruct != null)
                {
                        var dkey = Convert.ToDouble(lohnart, CultureInfo.InvariantCulture);

                    do
                    {
                        dtmp += memLoaStruct.dansatz;

                        dkey += 0.1;
                        dkey = Math.Round(dkey, 4);

                        if (!_memLoa.ContainsKey(dkey)) break;

                        memLoaStruct = MemLoa(dkey);
                    } while (memLoaStruct != null);
                }
            }

            if (!bPers) return dtmp;

            {
                var lohnlaufTyp = LoerCache.LohnlaufTyp;

                var temp = new XPQuery<sal_jahr>(XpoDefault.Session).Where(m => m.FK_Pers.key_mitarbeiter == PersKey &&
                                                            m.Fixiert == 48 &&
                                                            m.FK_Lohnart == lohnart &&
                                                            m.FK_LohnLauf.lohnlauftyp == (int)lohnlaufTyp)
                                                            .Sum(m => m.Ansatz);
                dtmp += temp;
            }

            LoerCache.SetCache(key, dtmp, 180);
            return dtmp;
        }

        /// <summary>
        /// Counts months of the billing year, up to the billing month, that have a nonzero gross or
        /// net row with Fixiert 49, filtered by person when bPers is set and by position otherwise.
        /// Rows in January, January and March with billing month April give 2; index 0 of iArray
        /// stays unused.
        /// </summary>
        public int AnzBerechneteMonate(bool bPers = false)
        {
            var iReturn = 0;
            var lohnlaufTyp = LoerCache.LohnlaufTyp;

            var key = $"AnzBerechneteMonate_{bPers}_{PersKey}_{StellenKey}";

            if (LoerCache.TryGetValue<int>(key, out var retVal))
            {
                return retVal;
            }

            var query = new XPQuery<sal_jahr>(XpoDefault.Session).Where(m => (bPers ? m.FK_Pers.key_mitarbeiter == PersKey : m.FK_PersStelle.Key_MaStelle == StellenKey) &&
                                                           m.Fixiert == 49 &&
                                                           (m.FK_Lohnart == GetBruttoLohn() || m.FK_Lohnart == GetNettoLohn()) &&
                                                           m.FK_LohnLauf.lohnlauftyp == (int)lohnlaufTyp &&
                                                           m.Betrag != 0 && m.datum.Year == Lohnlauf.Abrechnungsdatum.Year).OrderByDescending(m => m.datum);

            var iArray = new int[13];
            foreach (var j in query)
            {
                if (j.datum.Month <= Lohnlauf.Abrechnungsdatum.Month) iArray[j.datum.Month]++;
            }

            for (var k = 1; k <= 12; k++) iReturn += Convert.ToBoolean(iArray[k]) ? 1 : 0;

            LoerCache.SetCache(key, iReturn, 180);
            return iReturn;
        }

        /// <summary>
        /// Reads person-level entry and exit (bPers) or the position's own, clamps them to the
        /// billing year, and counts months from entry to the lesser of exit and billing month. For
        /// example, entry in March, no exit and billing in June gives 4. A record whose entry lies
        /// in the billing year returns at once without caching. Dates not set on a record carry
        /// over from the previous one.
        /// </summary>
        public int AnzahlBeschaeftigungsmonate(bool bPers = false)
        {
            var key = $"AnzahlBeschaeftigungsmonate_{bPers}_{PersKey}_{StellenKey}";

            if (LoerCache.TryGetValue<int>(key, out var retVal))
            {
                return retVal;
            }

            var iReturn = 0;
            var dtEindata = new DateTime(1900, 1, 1);
            var dtAusdata = DateTime.MaxValue;

            var query2 = new XPQuery<sal_xxmitarbeiterstelle>(XpoDefault.Session).Where(t => t.Key_MaStelle == StellenKey).Distinct();

            var iArray = new int[13];

            foreach (var j in query2)
            {
                if (bPers)
                {
                    if (j.FK_EinAustritt.eintritt.HasValue) dtEindata = j.FK_EinAustritt.eintritt.Value;
                    if (j.FK_EinAustritt.austritt.HasValue) dtAusdata = j.FK_EinAustritt.austritt.Value;
                }
                else
                {
                    if (j.Stelle_Eintritt.HasValue) dtEindata = j.Stelle_Eintritt.Value;
                    if (j.Stelle_Austritt.HasValue)  dtAusdata = j.Stelle_Austritt.Value;
                }

                if (dtEindata.Year < Lohnlauf.Abrechnungsdatum.Year) dtEindata = new DateTime(Lohnlauf.Abrechnungsdatum.Year, 1, 1);
                if (dtAusdata.Year > Lohnlauf.Abrechnungsdatum.Year) dtAusdata = new DateTime(Lohnlauf.Abrechnungsdatum.Year, 12, 31);

                if (dtEindata.Year == Lohnlauf.Abrechnungsdatum.Year)
                {
                    var iM = 1;
                    while (iM <= Lohnlauf.Abrechnungsdatum.Month)
                    {
                        if (iM >= dtEindata.Month && iM <= dtAusdata.Month)
                        {
                            iArray[iM]++;
                        }

                        iM++;
                    }

                    for (var k = 1; k <= 12; k++) iReturn += Convert.ToBoolean(iArray[k]) ? 1 : 0;

                    return iReturn;
                }
            }

            LoerCache.SetCache(key, iReturn, 180);
            return iReturn;
        }
        
        /// <summary>
        /// Hourly or daily earners use the employee's AHVFreiGrenzeTyp, and everyone else uses the
        /// yearly type. A missing type throws AhvTyp, and any value other than monthly or yearly
        /// throws ArgumentOutOfRangeException.
        /// </summary>
        private void BerechneRentner()
        {
            AHVFreiGrenzeTyp? grenzTyp = IstStdOderTagLöhner() ? 
                (AHVFreiGrenzeTyp?)LoerCache.MitarbeiterStruct(PersKey).AHVFreiGrenzeTyp :
                AHVFreiGrenzeTyp.Jährlich;

            if (!grenzTyp.HasValue) throw new BerechnungErrorException(BerechnungErrors.AhvTyp, null);

            switch (grenzTyp.Value)
            {
                case AHVFreiGrenzeTyp.Monatlich:
                    CalculateRentnerMonatlichModel();
                    break;
                case AHVFreiGrenzeTyp.Jährlich:
                    CalculateJährlichModel();
                    break;
                default:
                    throw new ArgumentOutOfRangeException();
            }
        }
        #endregion
    }
}
