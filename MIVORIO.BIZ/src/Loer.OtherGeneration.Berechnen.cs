/*
 * Calculates payroll for employee positions and records failures as run errors instead of throwing
 * them. The public entry points clear stored errors, call Berechnen for each position with a
 * validation delegate, and save a position only when Berechnen returns true. Berechnen resets the
 * per-position fields on this instance, reads entry and exit dates by SQL, and loads options and
 * wage types. It then runs BerechnePersStelle once, or repeatedly in net mode until the effective
 * net amount is within tolerance of the target. Because every call overwrites shared instance
 * fields and LoerCache, positions are calculated one after another.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Diagnostics;
using System.Globalization;
using System.Linq;
using System.Resources;
using System.Xml.Serialization;
using Commons;
using Commons.Exceptions;
using DevExpress.Xpo;
using DevExpress.Xpo.DB;
using NLog;
using Payroll.Model;
using PayrollAdminBIZ.Lohnlauervalidator;
using MIVORIO.BIZ.Dao;
using MIVORIO.BIZ.Model;
using QstService.Dialog;
using Newtonsoft.Json;
using MIVORIO.BIZ.Qst2021.API;
using MIVORIO.BIZ.Qst2021;
using Payroll.Base;
using System.Net.Http.Headers;
using StructureMap;

namespace MIVORIO.BIZ
{
    public partial class Loer
    {
        private Dictionary<JahrBerechnungsKey, sal_jahr> GetMappings(List<sal_jahr> berechnungen)
        {
            // Keys combine person, position, wage type and year; ToDictionary throws an
            // ArgumentException if two entries produce keys that compare equal.
            return berechnungen.ToDictionary(berechnung => new JahrBerechnungsKey
            {
                PersNr = berechnung.PersNr,
                StellenNr = berechnung.StellenNr,
                LohnartId = (int)berechnung.LohnartId,
                Jahr = berechnung.Jahr
            });
        }

        // Entry Point in die LOHNLAUFBERECHNUNG
        public void Berechne(int stellenKey, int persKey)
        {
            // Stored errors for the position are removed first, so the error table afterwards
            // holds only this calculation's outcome.
            _lohnLaufErrorDao.Delete(stellenKey);
            // Berechnen returns false only from its catch blocks. When the gross wage is zero or
            // less it logs an error but still returns true, so Speichern runs in that case too.
            if (Berechnen(Lohnlauf.LohnlaufTyp.DEFAULT, stellenKey, persKey, ValidateData))
            {
                Speichern(stellenKey, persKey);
            }
        }

      
        public void Stop()
        {
            // BerechneLohnLaufUI checks the flag only after a person is fully calculated and
            // saved, so the running person is never interrupted.
            _stop = true;
        }

        /// <summary>
        /// Runs the static Validator.Validate and stores each returned error against the position,
        /// person and run key. The list is complete before any record is written.
        /// </summary>
        private Action<int, int, int> ValidateJahresAbschlussData
        {
            get
            {
                return (stellenKey, persKey, lohnlaufKey) =>
                {
                    var errors = Validator.Validate(stellenKey, persKey, lohnlaufKey);

                    var validationErrors = new List<sal_lohnlauferrors>();

                    errors.ForEach(ec =>
                    {
                        validationErrors.Add(new sal_lohnlauferrors()
                        {
                            ErrorType = ec.LohnlaufValidationError.Key,
                            Message = ec.LohnlaufValidationError.Name,
                            Details = ec.Details,
                            PersKey = persKey,
                            StellKey = stellenKey,
                            FkLohnlaufKey = lohnlaufKey
                        });
                    });

                    validationErrors.ForEach(vs => _lohnLaufErrorDao.Add(vs));
                };
            }
        }

        public List<LohnLaufErrorDao.LohnlaufError> BerechneJahresLohnlauf(sal_firmaLohnlaeufe ll, List<StellPersKey> mitarbeiterStellen)
        {
            var i = 0;
            // All stored errors for this run key are cleared first, so DataAll at the end returns
            // only errors written during this pass.
            _lohnLaufErrorDao.DeleteAll(ll.key_Lohnlauf);

            var errors = new List<LohnLaufErrorDao.LohnlaufError>();

            foreach (var mitarbeiterStelle in mitarbeiterStellen)
            {
                // The counter is pre-incremented, so reports go from (N, 1) to (N, N).
                // BerechneLohnLaufUI reports zero-based instead.
                ProgressChangedAll?.Invoke(mitarbeiterStellen.Count, ++i);

                var mitarbeiter = Mitarbeiter.Data(mitarbeiterStelle.PersKey);

                ProgressPersonChanged?.Invoke(mitarbeiter);

                // Passing the run key makes validation errors land under this run, so the final
                // DataAll picks them up.
                var calcAndSaveCanceled = Berechnen(Lohnlauf.LohnlaufTyp.JAHRESABSCHLUSS, mitarbeiterStelle.StellKey, mitarbeiterStelle.PersKey, ValidateJahresAbschlussData, ll.key_Lohnlauf);

                // Despite its name, the variable holds the success result of the calculation; only
                // successful positions are saved, and failed ones are added to the list with no
                // error details set.
                if (calcAndSaveCanceled)
                {
                    Speichern(mitarbeiterStelle.StellKey, mitarbeiterStelle.PersKey);
                }
                else
                {
                    // The entry carries only references to the run, person and position, with no
                    // error type or message.
                    errors.Add(new LohnLaufErrorDao.LohnlaufError
                    {
                        FkLohnlauf = _lohnlaufDao.ByPk(ll.key_Lohnlauf),
                        FkPers = Mitarbeiter.DataClass(mitarbeiterStelle.PersKey),
                        FkPersStelle = MitarbeiterStelle.DataClass(mitarbeiterStelle.StellKey)
                    });
                }
            }

            // The errors stored during the run, including validation errors, are appended after
            // the entries for the failed positions.
            var gespeicherteErrors = _lohnLaufErrorDao.DataAll(ll.key_Lohnlauf).ToList();
            // Each stored record is wrapped through the LohnlaufError constructor. A failed
            // position can therefore appear once as a bare entry and again through the errors its
            // catch block wrote.
            errors.AddRange(gespeicherteErrors.ConvertAll(x => new LohnLaufErrorDao.LohnlaufError(x)));

            return errors;
        }

        public bool IstNachzahlungNachAustrittAlsKorrektur()
        {
            // True only when a current or last-known withholding tax code exists with a non-zero
            // FK_qst, the position has austrittaufheben set, the code has NachzahlungAlsKorr set,
            // and the canton is not a year model. If any one condition fails, the result is false.
            var qstCode = _mitarbQstCodeHistDao.GetCurrentOrLastKnown(PersKey);
            // Returning early here keeps the canton and model lookups from running without a code.
            if (qstCode == null || qstCode.FK_qst == 0)
                return false;

            var stellenStruct = LoerCache.StelleStruct(StellenKey);
            var isJahresModell = _qstModelService.IsJahresModell(_cantonService.GetCantonShortName(qstCode.fk_kanton));

            var austrittAufheben = Convert.ToBoolean(stellenStruct.austrittaufheben);
            // A null NachzahlungAlsKorr counts as false.
            var nachzahlungAlsKorr = qstCode?.NachzahlungAlsKorr ?? false;

            return austrittAufheben && nachzahlungAlsKorr && !isJahresModell;
        }

        public bool BerechneLohnLaufUI(List<PersBrowserStruct> mitarbeiterList, int lohnlaufKey = -1)
        {
            int i = 0;
            // Resets a Stop left over from an earlier run, which would otherwise end this loop
            // after the first person.
            _stop = false;

            // Clears errors stored under key -1. That is the key validation uses when no run key
            // is passed.
            _lohnLaufErrorDao.DeleteAll(-1);

            bool calcAndSaveCanceled = true;
            foreach (PersBrowserStruct pers in mitarbeiterList)
            {
                // Reported before the increment, so the first call is (N, 0) and the last is (N,
                // N-1).
                ProgressChangedAll?.Invoke(mitarbeiterList.Count, i);
                ProgressPersBrowserStartCalc?.Invoke(pers);

                // Each person is calculated on their current position only, as returned by the
                // DAO.
                var aktStelle = _mitarbeiterStelleDao.GetAktuelleStelle(pers.key_mitarbeiter);
                var calcLohnlaufKey = LoerCache.LohnlaufKey;

                var wasSaved = Berechnen(Lohnlauf.LohnlaufTyp.DEFAULT, aktStelle.Key_MaStelle, pers.key_mitarbeiter, ValidateData, lohnlaufKey);
                if (wasSaved)
                    Speichern(aktStelle.Key_MaStelle, pers.key_mitarbeiter);
                // The result is ANDed across people: successes, a failure, then a success gives
                // false. People after a failure are still calculated and saved.
                calcAndSaveCanceled = calcAndSaveCanceled && wasSaved;

                ProgressPersBrowserEndCalc?.Invoke(pers);
                i++;
                // The check comes after the end event and the increment, so a stopped run has
                // fully saved every person it reported.
                if (_stop == true)
                    break;
            }
            return calcAndSaveCanceled;
        }

        private Action<int, int, int> ValidateData => (stellenKey, persKey, key_firmaLl) =>
        {
            // Unlike ValidateJahresAbschlussData, this creates a Validator instance. Select is
            // lazy, so the records are built while the foreach below enumerates them.
            var errors = new Validator().Validate(stellenKey, persKey, key_firmaLl);

            var validationErrors = errors.Select(ec => new sal_lohnlauferrors
            {
                ErrorType = ec.LohnlaufValidationError.Key,
                Message = ec.LohnlaufValidationError.Name,
                Details = ec.Details,
                PersKey = persKey,
                StellKey = stellenKey,
                FkLohnlaufKey = key_firmaLl
            });

            foreach (var validationError in validationErrors)
                _lohnLaufErrorDao.Add(validationError);
        };

        /// <summary>
        /// Berechnung der Loehne einer Stelle
        /// </summary>
        /// <param name="stellenKey">StellenKey</param>
        /// <param name="persKey">PersKey</param>
        /// <param name="validateData">Validator</param>
        /// <returns></returns>
        private bool Berechnen(Lohnlauf.LohnlaufTyp lohnlaufTyp, int stellenKey, int persKey, Action<int, int, int> validateData, int lohnlaufKey = -1)
        {
            // Every per-position field is reset because the instance is reused across positions.
            // DateTime.MinValue marks dates the query below has not filled.
            StellenKey = stellenKey;
            PersKey = persKey;
            _zulagenProvider = null;
            _fakProvider = null;
            _mDtTechEintritt = DateTime.MinValue;
            _mDtFirmaEintritt = DateTime.MinValue;
            _mDtTechAustritt = DateTime.MinValue;
            _mDtFirmaAustritt = DateTime.MinValue;
            _mDtEintritt = DateTime.MinValue;
            _mDtAustritt = DateTime.MinValue;
            _mDtGeburtsDatum = DateTime.MinValue;
            _mDtConstTechEintritt = DateTime.MinValue;
            // A key above zero selects that run, while -1 or 0 falls back to the current run. The
            // model is loaded before the try so the catch blocks can use lohnLauf.Id; a failure
            // here reaches the caller.
            var lohnLauf = _lohnlaufDao.GetModel(lohnlaufKey>0 ? lohnlaufKey: Lohnlauf.AktuellerKey);
            try
            {
                // The cache is emptied and given the run type before validation or any calculation
                // reads from it.
                LoerCache.DeleteAllCache();
                LoerCache.SalaerCacheAktiv = true;
                LoerCache.LohnlaufTyp = lohnlaufTyp;

                //  Liste von QstBerechnungen pro Berechung werden gelöscht
                _qstDataCache.Clear();

                _mBThisIsAMansWorld = Mann();
                // Die Daten zur Stelle und Person auf Vollständigkeit prüfen
                validateData(stellenKey, persKey, lohnlaufKey);
                // Eintrittsdaten

                string strSql = "SELECT sal_xxmitarbeiterstelle.Stelle_Eintritt, sal_xxmitarbeiterstelle.Stelle_Austritt, sal_mitarbeiter.GebDatum, sal_mitarbeiter.key_mitarbeiter,";
                strSql += "sal_xxmitarbeiterstelle.nettoberechnung, sal_xxmitarbeiterstelle.nettoschluessel, sal_xxmitarbeiterstelle.nettobetrag, ";
                strSql += "sal_mitarbeitereinaustritt.Eintritt, sal_mitarbeitereinaustritt.Austritt,sal_mitarbeiter.techeintritt,sal_mitarbeiter.beschaustritt ";
                strSql += "FROM sal_mitarbeitereinaustritt INNER JOIN ";
                strSql += "sal_xxmitarbeiterstelle ON sal_mitarbeitereinaustritt.Key_Eintritt = sal_xxmitarbeiterstelle.FK_EinAustritt LEFT OUTER JOIN ";
                strSql += "sal_mitarbeiter ON sal_xxmitarbeiterstelle.fk_mitarbeiter = sal_mitarbeiter.key_mitarbeiter ";
                strSql += "WHERE sal_xxmitarbeiterstelle.Key_MaStelle=";
                strSql += stellenKey.ToString();

                // The integer key is appended as text. The columns are read by position below: 7
                // is Eintritt, 9 is techeintritt and 10 is beschaustritt.
                SelectedData allRows = XpoDefault.Session.ExecuteQuery(strSql);
                if (allRows?.ResultSet != null && allRows.ResultSet[0].Rows.Any())
                {
                    // With several rows, the last non-null value of each column wins. Null values
                    // leave the MinValue set above.
                    for (int i = 0; i < allRows.ResultSet[0].Rows.Count(); i++)
                    {
                        var tmpO = (allRows.ResultSet[0].Rows[i].Values)[7];
                        if (tmpO != null)
                            _mDtFirmaEintritt = _mDtTechEintritt = Convert.ToDateTime(tmpO);

                        tmpO = (allRows.ResultSet[0].Rows[i].Values)[9];
                        if (tmpO != null)
                            _mDtConstTechEintritt = Convert.ToDateTime(tmpO);

                        tmpO = (allRows.ResultSet[0].Rows[i].Values)[10];
                        // Technical and company exit both come from beschaustritt.
                        if (tmpO != null)
                            _mDtTechAustritt = _mDtFirmaAustritt = Convert.ToDateTime(tmpO);
                    }
                }

                _optionen = ReadOptionenKonstanten();

                // Ermitteln, ob die Stelle "netto" berechnet werden soll
                int nettoDurchlaufe = _optionen.nettodurchlaeufe ?? 0;//6612
                // Ermitteln, mit welcher Genauigkeit die Stelle netto berechnet werden soll
                _dNettoGenauigkeit = _optionen.nettoabweichung ?? 0.001;
                // Ermitteln ob die QST aufgrechnet werden soll
                _mBQstAufrechnen = LohnCode(5010, true) >= 5;
                // These amounts start at zero for each position. _dNettoAufrBetrag collects the
                // corrections of the net loop, so any leftover value would shift the first pass.
                _dNettoEffBetrag = 0;
                _dNettoAufrBetrag = 0;
                _dNettoLohnSave = 0;

                List<int> leistDrittLoArten = null;
                int ausgleichsLohnart = 0;
                // For example, "1000;1010,x" becomes [1000, 1010]; parts that are not integers are
                // dropped by TryParse.
                char[] sep = { ',', ':', '.', ';' };

                // The third-party list exists only when the option is active and wage code 7001 is
                // not 1. Otherwise it stays null and the first pass receives null.
                if (_optionen.NettoLohnausgleichAktiv && LohnCode(7001, false) != 1)
                {
                    leistDrittLoArten = new List<int>();
                    var lohnarten = _optionen.LeistDrittLohnarten.Split(sep, StringSplitOptions.RemoveEmptyEntries);
                    foreach (string lohnArt in lohnarten)
                    {
                        if(int.TryParse(lohnArt, out var i))
                            leistDrittLoArten.Add(i);
                    }
                    ausgleichsLohnart = _optionen.LeistDrittAusgleichsLoa;
                }

                // This is the initial wage type set; net passes reload it before each calculation.
                _memLoa = GetLohnarten(lohnLauf);

                // Stelle 'normal' rechnen
                if (_bPersNetto == false)
                {
                    // The normal pass is the only one that receives the third-party list. A false
                    // result means the position failed and nothing more is calculated.
                    if (!BerechnePersStelle(lohnlaufTyp, leistDrittLoArten))
                        return false;

                    // Ein sonstiger Ausgleich wurde evtl. bereits eingebaut
                    if (_bHatLeistDritter)
                    {
                        // Re-Initialize um sonstigen Posten nicht noch einmal zu beruecksichtigen!
                        _bHatLeistDritter = false;
                        // After a third-party balance, the run switches to net mode. The net
                        // amount saved in the first pass becomes the target, and the balancing
                        // wage type from the options becomes the net wage type.
                        _mSkNettoLoa = ausgleichsLohnart;
                        _dNettoZielbetrag = _dNettoLohnSave;
                        _bPersNetto = true;

                        // Check Konstante
                        sal_lohnarten tmpLoa = Lohnart.Data(_mSkNettoLoa);
                        // The balancing wage type must exist, be active and be non-zero.
                        if (tmpLoa == null || Convert.ToInt32(tmpLoa.loastatus) == 0 || _mSkNettoLoa == 0)
                            throw new BerechnungErrorException(BerechnungErrors.KorrigierenLohnartUngueltig, String.Format("{0}", _mSkNettoLoa));

                        // It must also not be a deduction, or the wage type is rejected.
                        if (Convert.ToBoolean(tmpLoa.b_abzug) == true)
                            throw new BerechnungErrorException(BerechnungErrors.KorrigierenLohnartHatZuFalschemVorzeichen, String.Format("{0}", _mSkNettoLoa));

                    }
                }

                if (_bPersNetto == true)
                {
                    // A zero tolerance is replaced by 0.001. A configured pass count below 10
                    // becomes 100, so 0 or 6 gives 100 while 15 stays 15.
                    if (_dNettoGenauigkeit == 0)
                        _dNettoGenauigkeit = 0.001;

                    if (nettoDurchlaufe < 10)
                        nettoDurchlaufe = 100;

                    // Zielbetrag ist bekannt! So lange rechnen bis der Zielbetrag innerhalb der Toleranz ist
                    // Die Konstante 6612 legt die MaxDurchlaeufe fuer nettoberechnung fest. Default = 100
                    for (int i = 0; i < nettoDurchlaufe; i++)
                    {
                        // Wage types and caches are reset every pass so the previous pass's
                        // results do not carry into this one.
                        _memLoa = GetLohnarten(lohnLauf);
                        _qstDataCache.Clear();
                        LoerCache.DeleteCalcCache();

                        if (!BerechnePersStelle(lohnlaufTyp))
                            return false;

                        // Differenz zum Zielbetrag aufsummieren
                        double dMiss = _dNettoZielbetrag - _dNettoEffBetrag;

                        // Wenn die Abweichung in der normalen Toleranz
                        if (Math.Abs(_dNettoEffBetrag - _dNettoZielbetrag) <= _dNettoGenauigkeit)
                        {
                            // Within tolerance and without withholding tax added up, one more full
                            // calculation runs on fresh wage types before the loop ends. Otherwise
                            // the loop ends straight away.
                            if (_bPersNetto && !_mBQstAufrechnen)
                            {
                                // "Verstopfungen" löschen da wir seit neustem mehrfach durchgehen müssen
                                _memLoa = GetLohnarten(lohnLauf);
                                _qstDataCache.Clear();

                                if (!BerechnePersStelle(lohnlaufTyp))
                                    return false;
                                else
                                    break;
                            }
                            else
                            {
                                break;
                            }
                        }

                        // The shortfall is added to the running correction, and the loop moves to
                        // its next pass. For example, target 5000 and effective 4950 adds 50. If
                        // the tolerance is never reached, the loop stops after its last pass and
                        // Berechnen still returns true.
                        _dNettoAufrBetrag += dMiss;
                    }
                }

                // Bruttolohn<=0 ? Ist es ein reguläres BruttoLohn?
                if (!IsSpecialLL(lohnLauf) && _memLoa.TryGetValue(_bruttoLohn, out LoaStruct blrecord) && (blrecord.dbetrag <= 0f))
                {
                    // Falls es ein Lohnlauf ist, schreiben wir einen Error in sal_lohnlauferrors
                    _lohnLaufErrorDao.AddLohnlaufError(BerechnungErrors.KeinBruttoLohnArVorhanden,null,PersKey,StellenKey,lohnLauf.Id);
                    // This runs only for non-template runs whose gross wage type exists in _memLoa
                    // with an amount of zero or less.
                    return true;
                }
            }
            catch (BerechnungErrorException ex)
            {
                // LoaKey holds the wage type being processed when the error arose and is written
                // into the message. The exception is recorded and not rethrown.
                _lohnLaufErrorDao.AddLohnlaufError(ex.BerechnungError, String.Format(Properties.Resources.Loer_Berechnen2_Lohnart__0___1_, LoaKey, ex.Details), PersKey, StellenKey, lohnLauf.Id);
                return false;
            }
            catch (Exception ex)
            {
                // Any other exception is stored as Unbekannt with its message, so one failing
                // position does not stop the callers' loops.
                _lohnLaufErrorDao.AddLohnlaufError(BerechnungErrors.Unbekannt, String.Format(Properties.Resources.Loer_Berechnen2_Lohnart__0___1_, LoaKey, ex.Message), PersKey, StellenKey, lohnLauf.Id);
                return false;
            }

            return true;
        }

        private bool IsSpecialLL(LohnLaufStruct ll)
        {
            // A run counts as special when it has a template. GetLohnarten then loads only the
            // wage types mapped to that template.
            return ll.fk_template != null;
        }

        private bool Jahresloehner()
        {
            StelleStruct tmpStelleStruct;

            tmpStelleStruct = LoerCache.StelleStruct(StellenKey);
            // A null Lohnstatus defaults to 0 and only matches JAHR if that enum value is 0.
            if (tmpStelleStruct.FK_Lohnstatus.GetValueOrDefault() == (int) Lohnstatus.JAHR)
            {
                return (true);
            }
            else
            {
                return (false);
            }
        }

        /// <summary>
        /// Daten von der Vorerfassung übertragen
        /// </summary>
        private void InsertFromVorerfassung()
        {
            // Copies pre-entered values for the current position into matching in-memory wage
            // types.
            Logger.Debug(" =>InsertFromVorerfassung");
            var vors = _vorerfassungDao.DataFromStelle(StellenKey);
            foreach (var vorerfassung in vors)
            {
                // The date check applies only when both bounds are set, and both bounds are
                // inclusive. With either bound missing, the entry applies regardless of the date.
                if (vorerfassung.gueltig_von != null
                    && vorerfassung.gueltig_bis != null)
                {
                    // Liegt das Abrechnungsdatum ausserhalb des Gültigkeitsbereichs, wird die Vorerfassung ignoriert
                    if (Lohnlauf.Abrechnungsdatum < Convert.ToDateTime(vorerfassung.gueltig_von)
                        || Lohnlauf.Abrechnungsdatum > Convert.ToDateTime(vorerfassung.gueltig_bis))
                    {
                        Logger.Debug($" =>Vorerfassung {vorerfassung.key_vorerfassung} nicht im Datumsbereich, ignorieren");
                        continue;
                    }
                }

                bool bIsEinheitNULL = false;
                bool bIsAnsatzNULL = false;
                double dTempEinh = 0, dTempAns = 0;

                // Missing values are tracked apart from zero, so a null unit or rate is not
                // written and is flagged on the record.
                if (vorerfassung.einheit == null)
                    bIsEinheitNULL = true;
                else
                    dTempEinh = (double)vorerfassung.einheit;

                if (vorerfassung.ansatz == null)
                    bIsAnsatzNULL = true;
                else
                    dTempAns = (double)vorerfassung.ansatz;

                LoaStruct loa = _lohnartDao.DataStru(vorerfassung.fk_lohnart);
                int vorperfkey = vorerfassung.key_vorerfassung;
                string strBezeichnung = vorerfassung.Bezeichnung.SecureTrim();

                // Pre-entries whose wage type is not in the loaded set, for example one left out
                // by a template, are skipped.
                LoaStruct record = MemLoa(loa.Key_Lohnart);

                if (record == null)
                {
                    Logger.Debug($" =>Keine Lohnart {loa.Key_Lohnart} gefunden,ignorieren");
                    continue;
                }

                double key = loa.Key_Lohnart;
                Logger.Info($"====> key:{key}");
                // A second pre-entry for the same wage type gets a fractional key. If 1000 and
                // 1000.1 are taken, the entry becomes 1000.2. Rounding to four decimals keeps the
                // steps exact despite floating-point addition.
                if (record.vorerfkey != -1) // Lohn wurde bereits vorerfasst, da neuer Eintrag
                {
                    do
                    {
                        key = Math.Round(key + 0.1, 4);
                        Logger.Info($"====> new key:{key}");
                    } while (_memLoa.ContainsKey(key));

                    Logger.Info($"====> final key:{key}");
                    _memLoa.Add(key, _lohnartDao.DataStru(vorerfassung.fk_lohnart));
                    record = MemLoa(key);
                }

                // A record is filled only while its vorerfkey is still -1, so a record already
                // filled by an earlier pre-entry is not overwritten.
                if (record.vorerfkey == -1) // Wurde noch nicht vorerfasst
                {
                    if (bIsAnsatzNULL == false)
                        record.ansatz = Convert.ToString(dTempAns, CultureInfo.InvariantCulture);

                    if (bIsEinheitNULL == false)
                        record.einheit = Convert.ToString(dTempEinh, CultureInfo.InvariantCulture);

                    // A zero in the pre-entry for a field that is not editable keeps the master
                    // value of the wage type.
                    if (vorerfassung.ansatz == 0 && Convert.ToBoolean(record.b_ansatzenable) == false)
                        record.ansatz = loa.ansatz;

                    if (vorerfassung.einheit == 0 && Convert.ToBoolean(record.b_einheitenable) == false)
                        record.einheit = loa.einheit;
                    // Storing the pre-entry key is what IstVorerfasst checks later.
                    record.vorerfkey = vorperfkey;
                    if (!String.IsNullOrWhiteSpace(strBezeichnung))
                    {
                        record.Bezeichnung0 = strBezeichnung;
                        record.Bezeichnung1 = strBezeichnung;
                        record.Bezeichnung2 = strBezeichnung;
                        record.Bezeichnung3 = strBezeichnung;
                    }

                    record.IsValid = false;
                    record.bIsEinheitNULL = bIsEinheitNULL;
                    record.bIsAnsatzNULL = bIsAnsatzNULL;
                }
            }
        }

        private bool IstVorerfasst(int loa)
        {
            var lohnart = MemLoa(loa);
            // Wenn der key = -1 ist liegt KEINE Vorerfassung vor
            var vorerfasst = lohnart != null && !(lohnart.vorerfkey == -1);

            if (vorerfasst)
            {
                Logger.Debug($"Lohnart {loa} ist vorerfasst");
                return vorerfasst;
            }

            Logger.Debug($"Lohnart {loa} ist nicht vorerfasst");
            return vorerfasst;
        }

        private SortedList<double, LoaStruct> GetLohnarten(LohnLaufStruct lohnlauf)
        {
            Logger.Debug($"Getting Lohnarten..");
            // The switch uses the loaded run's own type, not the lohnlaufTyp passed to Berechnen.
            // Template runs load only the mapped wage types inside a session that is disposed
            // afterwards, year-end runs pass _isSalaerBezogenOrFAK, and any other type yields
            // null.
            switch (lohnlauf.lohnlauftyp)
            {
                case Lohnlauf.LohnlaufTyp.DEFAULT:
                    if (lohnlauf.fk_template != null)
                    {
                        Logger.Debug($"Spez LL found mit id : {lohnlauf.fk_template.Value}");
                        using (var s = new Session())
                        {
                            var lohnartenIdsResult = _lohnlaufLohnartMappingDao.GetLohnartenMappings(s, lohnlauf.fk_template.Value);
                            return _lohnartDao.BerechDataSpezLL(lohnartenIdsResult);
                        }
                    }
                    else
                    {

                        Logger.Debug($"Default LL found");
                        return _lohnartDao.BerechData();
                    }
                case Lohnlauf.LohnlaufTyp.JAHRESABSCHLUSS:
                    Logger.Debug("JAHRESABSCHLUSS LL found");
                   return  _lohnartDao.BerechData(_isSalaerBezogenOrFAK);
                default:
                    return null;
            }
        }
    }
}
