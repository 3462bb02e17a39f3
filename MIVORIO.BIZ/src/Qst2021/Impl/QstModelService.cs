/*
 * Builds and post-processes the QST model for one employee in the current payroll run. Get reads a
 * config switch and returns null when the calculation is switched off. Otherwise it passes sorted
 * salary rows to QstModelBuilder, either loaded from the database or supplied by the caller, and
 * keeps the builder's errors in Errors. ProcessModel then sets pensum and tarif on each entry,
 * computes the open corrections of the billing month, and adds Ausgleiche when the model reports
 * code changes inside the year model. Each Get stores the employee, the billing date and a fresh
 * error list in instance fields, and the private methods read those fields instead of taking them
 * as parameters.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Commons;
using DevExpress.Xpo;
using NLog;
using QstTarifService.API.Model;
using QstTarifService.API.Service;
using QstTarifService.BIZ.Model;
using MIVORIO.BIZ.Dao;
using MIVORIO.BIZ.Model;
using MIVORIO.BIZ.Qst2021.API;
using MIVORIO.BIZ.Qst2021.Jahr;
using MIVORIO.BIZ.Properties;
using StructureMap;

namespace MIVORIO.BIZ.Qst2021.Impl
{
    /// <summary>
    /// Marked as a singleton, so the fields set by Get and AllowQstOverride are shared by every
    /// caller of this instance until the next call overwrites them.
    /// </summary>
    [Singleton]
    public class QstModelService : API.IQstModelService
    {
        private static readonly ILogger Logger = LogManager.GetCurrentClassLogger();
        /// <summary>
        /// Config key read by both Get overloads. Its value goes through Convert.ToBoolean, and a
        /// true result stops the calculation before any model is built.
        /// </summary>
        public static readonly string QstBerechungInactiveKey = "qst.berechung.inactive.key";

        /// <summary>
        /// Cleared at the start of each Get. It then collects builder errors, missing tarifs,
        /// missing entries for corrections and failed Eintritt corrections for the caller to read
        /// afterwards.
        /// </summary>
        public List<IErrorLog> Errors { get; } = new List<IErrorLog>();
        private readonly QstNebenbeschDao _qstNebenbeschDao;
        private readonly QstNebenbeschItemDao _qstNebenbeschItemDao;
        private readonly ConfigDao _configDao;
        private readonly MitarbQstCodeHistDao _mitarbQstCodeHistDao;
        private readonly MIVORIO.BIZ.Jahr _jahrDao;
        private readonly Lohnlauf _lohnlaufDao;
        private readonly FirmaZusatzFelder _firmaZusatzFelder;
        private readonly MitarbeiterStelleHistoryDao _mitarbeiterStelleHistoryDao;
        private readonly Lohnart _lohnartDao;
        private readonly Commons.Service.CantonService _cantonService;
        private readonly IQstTarifService _qstTarifService;

        /// <summary>
        /// Employee of the current Get call. It supplies the employee key for every DAO lookup made
        /// during processing.
        /// </summary>
        private PersStruct _mitarbeiter;
        /// <summary>
        /// Key of the company field that holds hours per month, the denominator when the employer
        /// pensum is derived from salary units.
        /// </summary>
        private const int FirmaZusatzFeldStdProMonat = 7;

        /// <summary>
        /// Years before this get the month model in GetModelType, and UpdatePensum only considers
        /// side jobs when the billing year is this year or later.
        /// </summary>
        public static readonly int ACTIVATION_YEAR = 2021;
        /// <summary>
        /// Billing date of the current payroll run, refreshed by each Get. It selects the month
        /// whose corrections are calculated and is the last month for which Ausgleiche are created.
        /// </summary>
        private DateTime _llDatum;
        private bool _qstBerechungInactive;
        /// <summary>
        /// Cantons using the year model. GetModelType compares against this list as is, while
        /// IsJahresModell upper-cases and trims its input first.
        /// </summary>
        private readonly List<string> _jahresModellKantonen = new List<string> { "GE", "FR", "TI", "VD", "VS" };
        /// <summary>
        /// Together with Lohnart10100_2 this covers 10100 to 10199 without 10130.
        /// </summary>
        private readonly Range<int> Lohnart10100_1 = new Range<int> { Start = 10100, End = 10129 };
        private readonly Range<int> Lohnart10100_2 = new Range<int> { Start = 10131, End = 10199 };

        /// <summary>
        /// Handed to QstModelBuilder on each later Get. It keeps its value across calls until
        /// AllowQstOverride changes it.
        /// </summary>
        private bool _allowSalPosOverride = false;

        public QstModelService(QstNebenbeschDao qstNebenbeschDao,
                               QstNebenbeschItemDao qstNebenbeschItemDao,
                               ConfigDao configDao,
                               MitarbQstCodeHistDao mitarbQstCodeHistDao,
                               MitarbeiterStelle mitarbeiterStelle,
                               MIVORIO.BIZ.Jahr jahrDao,
                               Lohnlauf lohnlaufDao,
                               FirmaZusatzFelder firmaZusatzFelder,
                               MitarbeiterStelleHistoryDao mitarbeiterStelleHistoryDao,
                               IQstTarifService qstTarifService,
                               Lohnart lohnartDao,
                               Commons.Service.CantonService cantonService)
        {
            _qstNebenbeschItemDao = qstNebenbeschItemDao;
            _qstNebenbeschDao = qstNebenbeschDao;
            _configDao = configDao;
            _mitarbQstCodeHistDao = mitarbQstCodeHistDao;
            _jahrDao = jahrDao;
            _lohnlaufDao = lohnlaufDao;
            _firmaZusatzFelder = firmaZusatzFelder;
            _mitarbeiterStelleHistoryDao = mitarbeiterStelleHistoryDao;
            _qstTarifService = qstTarifService;

            _lohnartDao = lohnartDao;
            _cantonService = cantonService;
        }


        public void AllowQstOverride(bool allow)
        {
            _allowSalPosOverride = allow;
        }

        /// <summary>
        /// The input is upper-cased and passed through SecureTrim before the lookup, so "vd"
        /// matches "VD".
        /// </summary>
        public bool IsJahresModell(string kanton)
        {
            return _jahresModellKantonen.Contains(kanton.ToUpperInvariant().SecureTrim());
        }

        public IQstModel Get(PersStruct mitarbeiter)
        {
            Errors.Clear();
            // Read before the switch check, so the billing date is current even when the method
            // returns null.
            _llDatum = Lohnlauf.GetAbrechnungsDatum();
            _qstBerechungInactive = Convert.ToBoolean(_configDao.GetValue(QstBerechungInactiveKey));
            if (_qstBerechungInactive)
            {
                Logger.Info("** QST-Calculation Deactivated **");
                return null;
            }

            Logger.Debug($"Creating QST-Model for {mitarbeiter}");
            _mitarbeiter = mitarbeiter;
            // The builder gets the employee key and the salary rows of the current run, keyed as
            // produced by CreateSortedData.
            var ret = new QstModelBuilder(mitarbeiter.Key_mitarbeiter, CreateSortedData())
                .UseJahresModellKantone(_jahresModellKantonen)
                .AllowSalaryPositionsOverride(_allowSalPosOverride)
                .Build(out var errors);
            if (errors.IsNotNullOrEmpty())
            {
                Errors.AddRange(errors);
            }

            // Changes the returned model in place and saves calculated corrections through their
            // Source records.
            ProcessModel(ret);
            return ret;
        }

        /// <summary>
        /// Loads the current run's salary rows for the employee, groups them by Lohnart, and adds
        /// one key per row. The value for each key is the Lohnart definition from the Lohnart data,
        /// not the row itself. Every FK_Lohnart must exist in that data, or the dictionary indexer
        /// throws.
        /// </summary>
        private SortedList<double, LoaStruct> CreateSortedData()
        {
            var allSalJahr = _jahrDao.GetByLLKey(Session.DefaultSession, Lohnlauf.AktuellerKey, _mitarbeiter.Key_mitarbeiter);
            var salJahrDictionary = _lohnartDao.GetDataStruct().ToDictionary(x => x.Key_Lohnart);
            var salJahrGroup = allSalJahr.GroupBy(x => x.FK_Lohnart).ToDictionary(g => g.Key, g => g.ToList());
            var currentData = new SortedList<double, LoaStruct>();
            foreach (KeyValuePair<int, List<sal_jahr>> kvp in salJahrGroup)
            {
                if (kvp.Value.IsNullOrEmpty())
                {
                    continue;
                }

                if (kvp.Value.Count == 1)
                {
                    currentData.Add(kvp.Key, salJahrDictionary[kvp.Key]);
                }
                else
                {
                    var counter = 0.0d;
                    foreach (sal_jahr item in kvp.Value)
                    {
                        // Rows sharing a Lohnart get fractional keys so SortedList.Add sees
                        // distinct keys. For example, three rows of 10100 give 10100.0, 10100.1
                        // and 10100.2.
                        currentData.Add(kvp.Key + counter, salJahrDictionary[kvp.Key]);
                        counter += 0.1;
                    }
                }
            }

            return currentData;
        }

        /// <summary>
        /// Same flow as the other overload, except that the builder gets the caller's month data
        /// instead of rows loaded for the current run.
        /// </summary>
        public IQstModel Get(PersStruct mitarbeiter, SortedList<double, LoaStruct> currentMonthData)
        {
            Errors.Clear();
            _llDatum = Lohnlauf.GetAbrechnungsDatum();
            _qstBerechungInactive = Convert.ToBoolean(_configDao.GetValue(QstBerechungInactiveKey));
            if (_qstBerechungInactive)
            {
                Logger.Info("** QST-Calculation Deactivated **");
                return null;
            }

            Logger.Debug($"Creating QST-Model for {mitarbeiter}");
            _mitarbeiter = mitarbeiter;
            var ret = new QstModelBuilder(mitarbeiter.Key_mitarbeiter, currentMonthData)
                .UseJahresModellKantone(_jahresModellKantonen)
                .AllowSalaryPositionsOverride(_allowSalPosOverride)
                .Build(out var errors);
            if (errors.IsNotNullOrEmpty())
            {
                Errors.AddRange(errors);
            }

            ProcessModel(ret);
            return ret;
        }

        /// <summary>
        /// Pensum and tarif are set on every entry before the billing month's corrections are
        /// computed. Ausgleiche run last, and only when the model flags code changes within the
        /// year model.
        /// </summary>
        private void ProcessModel(IQstModel model)
        {
            Logger.Debug($"Updating qst-tarifen for mitarbeiter {_mitarbeiter}");
            UpdateTarifen(model);
            UpdateCurrentCorrectionValues(model);


            if (model.HasCodeChangesWithinJahresModell)
            {
                Logger.Debug($"Adding Ausgleiche for mitarbeiter {_mitarbeiter} ");
                AddAusgleiche(model);
            }
        }

        /// <summary>
        /// Does nothing when the model has no entry for the billing month. Otherwise it handles
        /// only corrections whose Calculated flag is still false.
        /// </summary>
        private void UpdateCurrentCorrectionValues(IQstModel model)
        {
            var current = model.FindNode(_llDatum)?.Value;
            if (current == null)
            {
                return;
            }

            Logger.Debug($"Updating Corrections values for month {_llDatum: yyyy.MM}");
            var notCalculatedCorrections = current.Corrections.Where(x => !x.Calculated);
            foreach (var correction in notCalculatedCorrections)
            {
                UpdateCorrection(model, correction);
            }
        }


        /// <summary>
        /// ABZUG and EINTRITT use their own handlers, which never set Calculated, so they are
        /// recomputed on every run. Every other type needs the affected month's entry, created if
        /// missing, plus old values from its stored calculations and new values from the tarif
        /// service using the correction's NewCode. Only those types are marked Calculated and
        /// saved.
        /// </summary>
        private void UpdateCorrection(IQstModel model, IQstCorrection correction)
        {
            Logger.Debug($"Updating Corrections values for correction {correction}");
            switch (correction.Typ)
            {
                case QSTKorrekturTyp.ABZUG:
                    HandleAbzugKorrektur(model, correction);
                    return;
                case QSTKorrekturTyp.EINTRITT:
                    HandleEintrittsKorrektur(model, correction);
                    return;
                default:
                    var (hasBetrifftData, betrifftEntry) = TryGetBetrifftEntry(model, correction);
                    if (!hasBetrifftData)
                    {
                        Logger.Error($"Unable to get QST data for date {correction.BetrifftDatum:MM.yyyy}");
                        return;
                    }

                    // Sum of NewAbzug of the corrections already calculated for the same affected
                    // month. It is subtracted so earlier corrections are not counted twice.
                    var qstAbgleich = GetAbgleich(model, betrifftEntry);

                    var (oldTasSalary, oldAnsatz, oldDeduction) = OldTasValues(betrifftEntry);

                    // Returns true when no tarif was found. The correction then stays uncalculated
                    // and is tried again on the next run.
                    if (TryGetNewTasValues(model, correction, betrifftEntry, out var tasSalary, out var newAnsatz, out var newDeduction))
                    {
                        return;
                    }

                    switch (correction.Typ)
                    {
                        case QSTKorrekturTyp.LUEG:
                        {
                            correction.NewAbzug = newDeduction;
                            correction.NewAnsatz = newAnsatz?.Ansatz;
                            correction.OldAnsatz = oldAnsatz?.Ansatz;
                            correction.OldLohn = tasSalary;
                            correction.OldAbzug = oldDeduction;
                            // Example: new deduction -120, old -100 and earlier corrections -10
                            // give -120 - (-100) - (-10) = -10.
                            correction.Betrag = newDeduction - oldDeduction - qstAbgleich;
                            break;
                        }

                        case QSTKorrekturTyp.CODE:
                        {
                            correction.NewAbzug = newDeduction;
                            correction.NewAnsatz = newAnsatz?.Ansatz;
                            correction.NewCode = correction.NewCode;
                            correction.OldAbzug = oldDeduction;
                            correction.OldAnsatz = oldAnsatz?.Ansatz;
                            // Unlike LUEG, which stores the current QST salary, CODE stores the
                            // sum of Lohnart 92000 from the stored calculation rows as the old
                            // salary.
                            correction.OldLohn = oldTasSalary;
                            correction.OldCode = correction.OldCode;
                            correction.Betrag = newDeduction - oldDeduction - qstAbgleich;
                            break;
                        }

                        case QSTKorrekturTyp.LOHN:
                        {
                            // The new deduction uses the correction's own NewAnsatz as a
                            // percentage of the entry's QST salary. For example, 5000 / 100 = 50,
                            // and 50 * 8 = 400 before ChangeSign. The tarif found by
                            // TryGetNewTasValues is not used in this branch, but the lookup must
                            // still succeed.
                            var sd = betrifftEntry.GetQSTLohn() / 100;
                            correction.NewAbzug = Extensions.ChangeSign(sd * correction.NewAnsatz.GetValueOrDefault());
                            correction.OldAbzug = oldDeduction;

                            correction.Betrag = correction.NewAbzug.Value - oldDeduction - qstAbgleich;

                            correction.NewCode = correction.OldCode = betrifftEntry.QstCode;
                            correction.OldAnsatz = betrifftEntry.Ansatz?.Ansatz;
                            correction.OldLohn = betrifftEntry.GetQSTLohn();
                            break;
                        }

                        case QSTKorrekturTyp.ZAHLUNG:
                        {
                            // A payment correction keeps the stored deduction and salary as old
                            // values, derives the new ones from them through ChangeSign, and
                            // clears code and rate. Betrag is not assigned in this branch.
                            correction.OldAbzug = oldDeduction;
                            correction.NewAbzug = Extensions.ChangeSign(oldDeduction);
                            correction.OldCode = betrifftEntry.QstCode;
                            correction.NewCode = string.Empty;
                            correction.OldAnsatz = betrifftEntry.Ansatz?.Ansatz;
                            correction.NewAnsatz = 0.0;
                            correction.OldLohn = betrifftEntry.GetQSTLohn();
                            correction.NewLohn = Extensions.ChangeSign(betrifftEntry.GetQSTLohn());
                            break;
                        }

                        default:
                        {
                            // ABZUG and EINTRITT returned earlier, so only types without a branch
                            // here end up in this case.
                            throw new ArgumentOutOfRangeException();
                        }
                    }

                    model.CleanTemporaryColumns();
                    // Calculated is set before Save so the flag is stored with the record and the
                    // correction is skipped by later runs.
                    correction.Calculated = true;
                    correction.Source.Save();
                    break;
            }
        }

        /// <summary>
        /// Looks up the tarif for the affected month's year and canton with the correction's
        /// NewCode and computes the new rate and deduction. On a failed lookup it records an error,
        /// sets the rate to null and the deduction to 0, and returns true.
        /// </summary>
        private bool TryGetNewTasValues(IQstModel model, IQstCorrection correction, IQstModelEntry betrifftEntry, out double tasSalary, out IQstAnsatz newAnsatz, out double newDeduction)
        {
            Logger.Debug($"Getting data for corrected model {betrifftEntry.Date:MM.yyyy}");
            var tasReferenceSalary = betrifftEntry.GetQstSBLohn();
            if (betrifftEntry.ModelType == ModelType.Jahresmodell)
            {
                // In the year model the reference salary is divided by 12, so 60000 becomes 5000
                // for the lookup.
                tasReferenceSalary /= 12d;
            }

            Logger.Debug($"tasReferenceSalary: {tasReferenceSalary}");

            tasSalary = betrifftEntry.GetQSTLohn();
            Logger.Debug($"tasSalary: {tasSalary}");
            if (!_qstTarifService.TryGetQstTarif(betrifftEntry.Date.Year, correction.NewCode, betrifftEntry.Canton, tasReferenceSalary, out IQstTarif qstTarif))
            {
                var logError = string.Format(Resources.QstModelService_UpdateCorrection_Keine_Tarif_gefunden_mit__0___Kanton___1__und_Einkommen__2_, correction.NewCode, betrifftEntry.Canton, tasReferenceSalary);
                Errors.Add(new ErrorLog
                {
                    Error = logError,
                    Source = $"QST-Model =>Person: {model.Person}, Korrektur =>{correction.Id}"
                });
                Logger.Error(logError);
                {
                    newAnsatz = null;
                    newDeduction = 0.0;
                    return true;
                }
            }

            newAnsatz = QstUtils.GetAnsatz(betrifftEntry.QstCodeHist, model.Person, betrifftEntry.EmploymentId, qstTarif, betrifftEntry.SalaryCycleId);
            Logger.Debug($"newAnsatz: {newAnsatz}");
            // The deduction is computed from the entry's QST salary, while the reference salary
            // only selects the tarif bracket.
            newDeduction = Extensions.ChangeSign(QstUtils.CalculateQstValue(newAnsatz, tasSalary));
            Logger.Debug($"newDeduction: {newDeduction}");
            return false;
        }

        /// <summary>
        /// Reads the values already booked for the affected month from its calculation rows. The
        /// old salary is the sum of Lohnart 92000, the rate comes from QstUtils.GetAnsatz, and the
        /// deduction is the sum over Lohnarten of type ABZUG_SPOTTAX.
        /// </summary>
        private (double TasSalary, IQstAnsatz NewAnsatz, double Deduction) OldTasValues(IQstModelEntry betrifftEntry)
        {
            Logger.Debug($"Getting data for the month to be corrected {betrifftEntry.Date:MM.yyyy}");
            var qstSBIds = _lohnartDao.GetLohnartenByTypJahresAuswertung(TypJahresAuswertung.QST_SB);
            var oldTasRefSalary = betrifftEntry.Berechnungen.Where(x => qstSBIds.Contains(x.FK_Lohnart)).Sum(x => x.Betrag);
            if (betrifftEntry.ModelType == ModelType.Jahresmodell)
            {
                oldTasRefSalary /= 12d;
            }

            Logger.Debug($"oldTasRefSalary: {oldTasRefSalary}");
            var oldTasSalary = betrifftEntry.Berechnungen.Where(x => x.FK_Lohnart == 92000).Sum(x => x.Betrag);
            Logger.Debug($"oldTasSalary: {oldTasSalary}");

            var oldAnsatz = QstUtils.GetAnsatz(betrifftEntry.Berechnungen);
            Logger.Debug($"oldAnsatz: {oldAnsatz}");
            var ids = _lohnartDao.GetLohnartenByTypJahresAuswertung(TypJahresAuswertung.ABZUG_SPOTTAX);
            var oldDeduction = QstUtils.GetDeduction(betrifftEntry.Berechnungen, ids);
            Logger.Debug($"oldDeduction: {oldDeduction}");

            return (oldTasSalary, oldAnsatz, oldDeduction);
        }

        /// <summary>
        /// Searches corrections in every month of the model, not only the affected one, for
        /// calculated corrections targeting the entry's month. A null NewAbzug adds nothing, and no
        /// match gives 0.
        /// </summary>
        private static double GetAbgleich(IQstModel model, IQstModelEntry betrifftEntry)
        {
            return model.MonthlyData
                .SelectMany(x => x.Corrections)
                .Where(x => x.BetrifftDatum.SameMonthAndYear(betrifftEntry.Date))
                .ToList()
                .Where(x => x.Calculated)
                .ToList()
                .Sum(x => x.NewAbzug) ?? 0;
        }

        /// <summary>
        /// Finds the most recently reported other correction for the same affected month whose
        /// report month is not after this correction's. For example, handling a May report for
        /// January finds a March report for January but not a June one.
        /// </summary>
        private (bool HasCorrection, IQstCorrection Correction) HasPreviousCorrection(IQstModel model, IQstModelEntry entry, IQstCorrection correction)
        {
            var latestCorrection = model.MonthlyData
                .SelectMany(x => x.Corrections)
                .Where(x => x.BetrifftDatum.SameMonthAndYear(entry.Date) &&
                            x.MeldeDatum.FirstDayOfMonth() <= correction.MeldeDatum.FirstDayOfMonth() &&
                            x.Id != correction.Id)
                .OrderByDescending(x => x.MeldeDatum)
                .FirstOrDefault();

            if (latestCorrection == null)
            {
                return (false, null);
            }

            return (true, latestCorrection);
        }

        /// <summary>
        /// Betrag is the correction's NewAbzug minus the deduction known so far. That deduction
        /// comes from the latest earlier correction if there is one, otherwise from the entry's
        /// booked QST amount. For example, an earlier NewAbzug of -300 and a new one of -350 give
        /// -50. Without an entry, the old deduction is 0 and Betrag equals NewAbzug.
        /// </summary>
        private void HandleAbzugKorrektur(IQstModel model, IQstCorrection correction)
        {
            Logger.Debug($"Handling Abzug für  Datum {correction.BetrifftDatum}");

            var (hasBetrifftData, betrifftEntry) = TryGetBetrifftEntry(model, correction);

            if (hasBetrifftData)
            {
                var (hasCorrection, previousCorrection) = HasPreviousCorrection(model, betrifftEntry, correction);
                var oldDeduction = 0.0d;
                string oldCode;
                if (hasCorrection)
                {
                    oldDeduction = previousCorrection.NewAbzug ?? 0.0;
                    oldCode = previousCorrection.NewCode;
                }
                else
                {
                    // With no earlier correction, both the old deduction and the old code come
                    // from the affected entry itself.
                    oldDeduction = Extensions.ChangeSign(betrifftEntry.GetQSTBetrag());
                    oldCode = betrifftEntry.QstCode;
                }

                correction.OldAbzug = oldDeduction;
                correction.Betrag = correction.NewAbzug.GetValueOrDefault() - oldDeduction;
                correction.NewCode = betrifftEntry.QstCode;
                correction.OldCode = oldCode;
                // An entry without a rate leaves both rates empty.
                correction.OldAnsatz = correction.NewAnsatz = betrifftEntry.Ansatz?.Ansatz;
                correction.OldLohn = betrifftEntry.GetQSTLohn();
            }
            else
            {
                correction.OldAbzug = 0;
                correction.Betrag = correction.NewAbzug.GetValueOrDefault();
            }

            correction.Source.Save();
            model.CleanTemporaryColumns();
        }

        /// <summary>
        /// Handles a backdated entry into QST. Every month from the correction's date up to the
        /// model's first monthly entry is filled with a transient entry built from that month's
        /// employment and salary rows. Betrag is then derived from the QST amount these months
        /// produce.
        /// </summary>
        private void HandleEintrittsKorrektur(IQstModel model, IQstCorrection correction)
        {
            Logger.Debug($"Handling QST entry for person {_mitarbeiter} and Date {correction.BetrifftDatum:MM.yyyy}");
            // The first monthly entry is treated as the start of QST in the model. Without it, or
            // without a code history at its date, an error is recorded and nothing is saved.
            var entry = model.MonthlyData.FirstOrDefault();
            if (entry == null)
            {
                Logger.Debug($"Kein QST -Eintritt  gefunden für das Jahr {model.Year}");
                Errors.Add(new ErrorLog
                {
                    Error = string.Format(Resources.QstModelService_HandleEintrittsKorrektur_Eintrittskorrektur_kann_nicht_berechnet_werden__da_keine_QST_Eintritt_für_das_Jahr__0__gefunden_worden_ist, model.Year),
                    Source = "QST-Model"
                });
                return;
            }
            var firstEntry = _mitarbQstCodeHistDao.ByPersonAndDate(_mitarbeiter.Key_mitarbeiter, entry.Date);
            if (firstEntry == null)
            {
                Logger.Error($"Kein QstCodeHistory found for Mitarbeiter {_mitarbeiter} and Date {entry:MM.yyyy}");

                Errors.Add(new ErrorLog
                {
                    Error = string.Format(Resources.QstModelService_HandleEintrittsKorrektur_Eintrittskorrektur_kann_nicht_berechnet_werden__da_keine_QST_Eintritt_für_das_Jahr__0__gefunden_worden_ist, model.Year),
                    Source = "QST-Model"
                });
                return;
            }


            // Example: BetrifftDatum 1 February and first entry 1 May add entries for February,
            // March and April. The comparison uses full dates, so the day of BetrifftDatum matters
            // for the last month.
            for (var loopDate = correction.BetrifftDatum; loopDate < entry.Date; loopDate = loopDate.AddMonths(1))
            {
                Logger.Debug($"Start creating Entry for person {_mitarbeiter} and Date {loopDate:MM.yyyy}");
                var mitarbeiterstelleHistory = _mitarbeiterStelleHistoryDao.GetByEmployeeAndDate(_mitarbeiter.Key_mitarbeiter, loopDate);
                var berechnungen = GetBerechnungen(loopDate, mitarbeiterstelleHistory.FK_MaStelle);
                var qstdays = Utils.GetSVTage(mitarbeiterstelleHistory.Stelle_Eintritt, mitarbeiterstelleHistory.Stelle_Austritt, loopDate.Month, loopDate.Year);
                // Each missing month is created with the first entry as template and the transient
                // flag set.
                IQstModelEntry missingEntry = ModelEntryFactory.Create(model, entry, berechnungen,
                                                                       qstdays, loopDate, true);

                model.Add(missingEntry);
            }

            // Sums every entry flagged Transient in MonthlyData, including any added earlier in
            // the same run, not only those from this loop.
            var qstPaidOutAmount = model.MonthlyData.Where(x => x.Transient).Sum(x => x.GetQSTBetrag());

            Logger.Debug($" calculated correction for person {_mitarbeiter} and new entry date date {correction.BetrifftDatum:MM.yyyy}: {qstPaidOutAmount}");
            correction.Betrag = Extensions.ChangeSign(qstPaidOutAmount);
            correction.Source.Save();
            // Save runs before CleanTemporaryColumns, as in HandleAbzugKorrektur.
            model.CleanTemporaryColumns();
        }

        /// <summary>
        /// Returns the model's entry for the correction's month, or builds one from the database
        /// and adds it to the model. When neither works, it records an error and returns false with
        /// a null entry.
        /// </summary>
        private (bool hasData, IQstModelEntry Entry) TryGetBetrifftEntry(IQstModel model, IQstCorrection correction)
        {
            Logger.Debug($"Try to find QST entry for person {_mitarbeiter} and Date {correction.BetrifftDatum:MM.yyyy}");
            var betrifftEntry = model.FindNode(correction.BetrifftDatum)?.Value;
            if (betrifftEntry != null)
            {
                {
                    Logger.Debug($"QST entry found");
                    return (true, betrifftEntry);
                }
            }

            Logger.Debug($"QST entry NOT found, try to create one");
            betrifftEntry = CreateEntryForDate(correction);
            if (betrifftEntry != null)
            {
                Logger.Debug($"QST entry successfully create, adding to model");
                model.Add(betrifftEntry);
                return (true, betrifftEntry);
            }

            Logger.Debug($"Unable to create QST entry, returning");

            Errors.Add(new ErrorLog
            {
                Error = string.Format(Resources.QstModelService_UpdateCorrection_Korrektur_kann_nicht_berechnet_werden__keine_QST_Relevante_Daten_gefunden_für__0_MM_yyyy_, correction.BetrifftDatum),
                Source = "QST-Model"
            });
            return (false, null);
        }

        /// <summary>
        /// Returns null when the employee has no QST code history at the correction's date.
        /// Otherwise it assembles a monthly entry from that history and the month's salary rows,
        /// corrections, SV days and effective work days.
        /// </summary>
        private IQstModelEntry CreateEntryForDate(IQstCorrection correction)
        {
            Logger.Debug($"Start creating Entry for person {_mitarbeiter} and Date {correction.BetrifftDatum:MM.yyyy}");
            var qstCodeHist = _mitarbQstCodeHistDao.ByPersonAndDate(_mitarbeiter.Key_mitarbeiter, correction.BetrifftDatum);
            if (qstCodeHist == null)
            {
                Logger.Error($"Kein QstCodeHistory found for Mitarbeiter {_mitarbeiter} and Date {correction.BetrifftDatum:MM.yyyy}");

                return null;
            }

            // The loaded history record takes the correction's NewCode, so the created entry
            // reflects the corrected code.
            qstCodeHist.QstCode = correction.NewCode;

            // Uses the employment valid on the correction's date.
            var mitarbeiterstelleHistory = _mitarbeiterStelleHistoryDao.GetByEmployeeAndDate(_mitarbeiter.Key_mitarbeiter, correction.BetrifftDatum);
            var berechnungen = GetBerechnungen(correction.BetrifftDatum, mitarbeiterstelleHistory.FK_MaStelle);
            var korrektuen = GetCorrections(correction.BetrifftDatum);
            // CHTage from the history, falling back to QstModelBuilder.QST_TAGE_CH_DEFAULT when it
            // is null.
            var hours = qstCodeHist.CHTage ?? QstModelBuilder.QST_TAGE_CH_DEFAULT;
            var qstdays = Utils.GetSVTage(mitarbeiterstelleHistory.Stelle_Eintritt, mitarbeiterstelleHistory.Stelle_Austritt, correction.BetrifftDatum.Month, correction.BetrifftDatum.Year);
            var arbeitstageEffektiv = GetArbeitsTageEffektiv(berechnungen);

            // The model type is chosen from the correction's year and the history's canton, and
            // the entry date is normalised to the first of the month.
            return DbModelEntryFactory.Create(DataType.MonthlyData, GetModelType(correction.BetrifftDatum.Year, qstCodeHist), correction.BetrifftDatum.FirstDayOfMonth(),
                                              qstdays, hours, arbeitstageEffektiv, qstCodeHist, berechnungen, korrektuen, true);
        }


        /// <summary>
        /// Returns the Einheit of the first row with Lohnart 100770 only when it is positive. For
        /// example, 21.5 is returned, while 0, a null Einheit, no such row or an empty list give
        /// null.
        /// </summary>
        private double? GetArbeitsTageEffektiv(List<sal_jahr> berechnungen)
        {
            if (berechnungen.IsNullOrEmpty())
            {
                return null;
            }

            var betrag = berechnungen.FirstOrDefault(x => 100770 == x.FK_Lohnart)?.Einheit;
            if (betrag > 0)
            {
                return betrag;
            }

            return null;
        }


        /// <summary>
        /// Collects the employee's rows for one employment across all DEFAULT payroll runs in the
        /// date's year and month.
        /// </summary>
        private List<sal_jahr> GetBerechnungen(DateTime date, int employmentId)
        {
            var llAbrechnung = _lohnlaufDao.GetAlleLLImJahrUndMonat(date, Lohnlauf.LohnlaufTyp.DEFAULT);
            return _jahrDao.Data(employmentId, _mitarbeiter.Key_mitarbeiter, llAbrechnung);
        }

        private List<sal_mitarbQstKorr> GetCorrections(DateTime date)
        {
            return MitarbQSTKorrektur.AlleKorrekturenImJahrUndMonth(_mitarbeiter.Key_mitarbeiter, date);
        }

        /// <summary>
        /// Example: 10130 gives false, while 10100 and 10135 give true.
        /// </summary>
        private bool IsInLohnart10100Range(sal_jahr x)
        {
            return x.FK_Lohnart.InRange(Lohnart10100_1) || x.FK_Lohnart.InRange(Lohnart10100_2);
        }

        /// <summary>
        /// Example: 2021 with "GE" gives YEAR, 2020 with "GE" gives MONTH, and 2022 with "ZH" gives
        /// MONTH. The canton short name is compared exactly as the service returns it.
        /// </summary>
        private QSTModelType GetModelType(int jahr, sal_mitarbQstCodeHist history)
        {
            var kanton = _cantonService.GetCantonShortName(history.fk_kanton);
            if (jahr < ACTIVATION_YEAR || !_jahresModellKantonen.Contains(kanton))
            {
                return QSTModelType.MONTH;
            }

            return QSTModelType.YEAR;
        }

        /// <summary>
        /// Skips entries without calculation rows or with a non-positive FK_qst. A null QstCodeHist
        /// makes that comparison false, so such an entry is still processed. Pensum is updated
        /// before the tarif.
        /// </summary>
        private void UpdateTarifen(IQstModel model)
        {
            foreach (var item in model.Data)
            {
                if (item.Berechnungen.IsNullOrEmpty() ||
                    item.QstCodeHist?.FK_qst <= 0)
                {
                    continue;
                }

                UpdatePensum(model, item);
                UpdateQstTarif(model, item);
            }
        }

        /// <summary>
        /// When the stored calculation rows carry a non-zero rate, a tarif is built from that rate.
        /// Otherwise the tarif service is asked, and on failure an error is recorded and QstTarif
        /// stays unchanged.
        /// </summary>
        private void UpdateQstTarif(IQstModel model, IQstModelEntry item)
        {
            var qstRelevantSalary = item.GetQstSBLohn();
            // bei Jahresmodell müssen wir den Lohn anpassen.
            if (item.ModelType == ModelType.Jahresmodell)
            {
                qstRelevantSalary /= 12d;
            }

            var year = item.Date.Year;
            if (item.LeaveDate != null)
            {
                // The tarif year drops back to the leave year when the employee left in an earlier
                // year. For example, entry 01.2022 with LeaveDate 31.12.2021 uses 2021.
                if (item.LeaveDate.Value.Year < item.Date.Year)
                {
                    year = item.LeaveDate.Value.Year;
                }
            }

            Logger.Debug($"QST-SB-Lohn in Monat {item.Date: yyyy.MM} => {qstRelevantSalary}");
            var ansatz = QstUtils.GetAnsatz(item.Berechnungen);
            if (ansatz == null || ansatz.Ansatz == 0.0)
            {
                if (_qstTarifService.TryGetQstTarif(year, item.QstCode, item.Canton, qstRelevantSalary, out IQstTarif tarif))
                {
                    item.QstTarif = tarif;
                    Logger.Debug(
                                 $"QST-Tarif für  Code {item.QstCode}, Kanton {item.Canton} and Lohn {qstRelevantSalary} => %:{tarif.Steuerpr}, sFr:{tarif.Steuerfr}, Year:{year}");
                    return;
                }

                var logError = $"Kein QST-Tarif für Code {item.QstCode}, Kanton {item.Canton} and Lohn {qstRelevantSalary}, Year:{year}";
                Errors.Add(new ErrorLog
                {
                    Error = logError,
                    Source = "QST-Model->QST Tarif"
                });
                Logger.Error(logError);
                return;
            }

            // A percentage rate fills Steuerpr and a fixed amount fills Steuerfr. The year is
            // model.Year, not the leave-adjusted year used for the service lookup.
            QstTarif qstTarif;
            switch (ansatz.Type)
            {
                case QstAnsatzType.PROZENT:
                {
                    qstTarif = new QstTarif
                    {
                        Year = model.Year, Qstcode = item.QstCode, Steuerpr = ansatz.Ansatz, Kanton = item.Canton
                    };
                    break;
                }

                case QstAnsatzType.VALUE:
                {
                    qstTarif = new QstTarif
                    {
                        Year = model.Year, Qstcode = item.QstCode, Steuerfr = ansatz.Ansatz, Kanton = item.Canton
                    };
                    break;
                }

                default:
                {
                    throw new ArgumentOutOfRangeException();
                }
            }

            item.QstTarif = qstTarif;
        }

        /// <summary>
        /// Side-job records are loaded for the billing year and matched to the entry by month and
        /// year. Before the activation year the other-employment flag is cleared. From then on, a
        /// month without a record is left unchanged.
        /// </summary>
        private void UpdatePensum(IQstModel model, IQstModelEntry item)
        {
            var dbResult = _qstNebenbeschDao.GetByYear(_mitarbeiter.Key_mitarbeiter, _llDatum.Year);

            var qstRelevantSalary = item.GetQSTLohn();
            if (_llDatum.Year >= ACTIVATION_YEAR)
            {
                // With no match the default pair has a null Value, which skips the update.
                var nebenbech = dbResult.FirstOrDefault(x => x.Key.Month == item.Date.Month && x.Key.Year == item.Date.Year).Value;
                if (nebenbech != null)
                {
                    item.AndereBeschäftigung = true;
                    // The call runs first and overwrites item.Beschäftigungsgrad, so the
                    // subtraction uses the newly derived employer grade. For example, a total of
                    // 100 with an employer grade of 60 gives 40.
                    item.BeschäftigungsgradAndere = GetBeschGradTotalFromNebenerwerb(nebenbech, qstRelevantSalary, model, item) -
                                                    item.Beschäftigungsgrad;
                    Logger.Debug($"Calculated Besch.Grad  in Monat {item.Date: yyyy.MM}=> {item.Beschäftigungsgrad}%");
                    return;
                }
            }
            else
            {
                item.AndereBeschäftigung = false;
            }
        }

        private double GetBeschäftigungsgradArbeitsgeber(IQstModel model, IQstModelEntry item)
        {
            /*
             * Den AG-Pensum-Wert anhand der Einheiten der Lohnarten 10100-10199 (ohne 10130) immer neu bestimmen, weil der berechnete Wert
             * oft von wenigen Stunden ungenau ist und zu ganz falschen Monatlichen QST-Beträgen führt..
             */
            Logger.Debug($"Getting/Calculating Pensum for {model.Person} at {item.Date:MM.yyyy}");
            // Only entries with the MonthlyData status are recalculated. Other entries keep their
            // stored grade.
            if (item.Lohnstatus == Lohnstatus.MonthlyData)
            {
                var svEinheit = item.Berechnungen.IsNullOrEmpty()
                                    ? 0.0
                                    : item.Berechnungen.Where(IsInLohnart10100Range)
                                          .Sum(x => x.Einheit);
                var denoMinator = _firmaZusatzFelder.ByKey(FirmaZusatzFeldStdProMonat)?.wert;
                if (!denoMinator.HasValue || denoMinator.Value <= 0)
                {
                    var bestGrad = item.Beschäftigungsgrad;
                    Logger.Warn($"Firma ZusatzFeld(7)-> nr of hours per Month: {denoMinator}, using only pensum {bestGrad}");
                    return bestGrad; // no success using the normal method
                }

                // Example: 86 units over 10100–10199 and 172 hours per month give 86 / 172 * 100 =
                // 50.
                return svEinheit / denoMinator.Value * 100.0;
            }

            return item.Beschäftigungsgrad;
        }

        /// <summary>
        /// Stores the freshly derived employer grade on the entry, then asks the factory for the
        /// total grade. The input depends on the record type: a total percentage, a total QST
        /// salary, or detail items. When the factory returns null the total is 100, and an unknown
        /// type throws.
        /// </summary>
        private double GetBeschGradTotalFromNebenerwerb(QstNebenbeschäftigung nebenbeschäftigung,
                                                        double qstSatzbestLohn, IQstModel model, IQstModelEntry item)
        {
            var pensum = GetBeschäftigungsgradArbeitsgeber(model, item);
            item.Beschäftigungsgrad = pensum;
            switch (nebenbeschäftigung.Typ)
            {
                case NebenbeschType.PROZENT:
                {
                    var input = new NebenbeschäftigungenFactoryInput
                    {
                        BeschäftigungsGradTotal = nebenbeschäftigung.Pensum,
                        QSTLohnArbeitgeber = qstSatzbestLohn,
                        BeschäftigungsGradArbeitgeber = pensum
                    };

                    var nebenBeschaeftigung = QstNebenBeschäftigungenFactory.Calculate(input);

                    return nebenBeschaeftigung?.Pensum ?? 100;
                }

                case NebenbeschType.BRUTTOLOHN:
                {
                    var input = new NebenbeschäftigungenFactoryInput
                    {
                        QSTLohnTotal = nebenbeschäftigung.QstLohn,
                        QSTLohnArbeitgeber = qstSatzbestLohn,
                        BeschäftigungsGradArbeitgeber = pensum
                    };

                    var nebenBeschaeftigung = QstNebenBeschäftigungenFactory.Calculate(input);

                    return nebenBeschaeftigung?.Pensum ?? 100;
                }

                case NebenbeschType.DETAILS:
                {
                    var nebenBeschaeftigungenDetail = _qstNebenbeschItemDao.Get(nebenbeschäftigung.Id);
                    var input = new NebenbeschäftigungenFactoryInput
                    {
                        QSTLohnArbeitgeber = qstSatzbestLohn,
                        BeschäftigungsGradArbeitgeber = pensum,
                        NebenBeschäftigungenDetails = nebenBeschaeftigungenDetail
                    };

                    var nebenBeschaeftigung = QstNebenBeschäftigungenFactory.Calculate(input);

                    return nebenBeschaeftigung?.Pensum ?? 100;
                }
                default:
                {
                    throw new ArgumentOutOfRangeException();
                }
            }
        }

        /// <summary>
        /// Walks neighbouring pairs of year-model entries. The current code and canton carry over
        /// from the last non-empty values seen, while the next code is reset for each pair.
        /// </summary>
        private void AddAusgleiche(IQstModel model)
        {
            // Collect missing months in the current qst year and add them to the last entry from one qst-year to the next..
            if (model.Data.IsNullOrEmpty())
            {
                return;
            }

            var current = model.First();

            var currentQstCode = string.Empty;
            var currentCanton = string.Empty;
            for (; current?.Next != null; current = current.Next)
            {
                Logger.Debug($"-->current ({current.Value.Date:MM.yyyy}):{current.Value.QstCode}/{current.Value.Canton} ");
                Logger.Debug($"-->next ({current.Next.Value.Date:MM.yyyy}):{current.Next.Value.QstCode}/{current.Next.Value.Canton} ");
                if (!(current.Value is IQstModelEntryYear currentEntry))
                {
                    continue;
                }

                if (!(current.Next.Value is IQstModelEntryYear nextItem))
                {
                    continue;
                }

                var nextQstCode = string.Empty;

                if (currentEntry.QstCode.IsNotNullOrEmpty())
                {
                    currentQstCode = currentEntry.QstCode;
                }

                if (currentEntry.Canton.IsNotNullOrEmpty())
                {
                    currentCanton = currentEntry.Canton;
                }


                if (nextItem.QstCode.IsNotNullOrEmpty())
                {
                    nextQstCode = nextItem.QstCode;
                }

                // The latest CODE or LUEG correction for a month, by MeldeDatum, replaces the
                // booked code when its NewCode differs. For the current month it also replaces the
                // canton.
                if (model.Corrections.TryGetValue(currentEntry.Date.FirstDayOfMonth(), out var currentEntryCorrection) &&
                    currentEntryCorrection.IsNotNullOrEmpty())
                {
                    var lastCorrection = currentEntryCorrection.OrderByDescending(x => x.MeldeDatum).First();
                    if (lastCorrection.Typ == QSTKorrekturTyp.CODE || lastCorrection.Typ == QSTKorrekturTyp.LUEG)
                    {
                        if (lastCorrection.NewCode != currentEntry.QstCode)
                        {
                            currentQstCode = lastCorrection.NewCode;
                            currentCanton = lastCorrection.Canton;
                        }
                    }
                }

                if (model.Corrections.TryGetValue(nextItem.Date.FirstDayOfMonth(), out var nextItemCorrection) &&
                    nextItemCorrection.IsNotNullOrEmpty())
                {
                    var lastCorrection = nextItemCorrection.OrderByDescending(x => x.MeldeDatum).First();
                    if (lastCorrection.Typ == QSTKorrekturTyp.CODE || lastCorrection.Typ == QSTKorrekturTyp.LUEG)
                    {
                        if (lastCorrection.NewCode != nextItem.QstCode)
                        {
                            nextQstCode = lastCorrection.NewCode;
                        }
                    }
                }

                // Nothing is created unless both codes are known and different.
                if (!currentQstCode.IsNotNullOrEmpty() ||
                    !nextQstCode.IsNotNullOrEmpty() ||
                    currentQstCode == nextQstCode)
                {
                    continue;
                }

                // Ausgleiche use the earlier code and canton and are attached to the months
                // starting at the next entry.
                var ausgleiche = CreateAusgleiche(model, currentQstCode, currentCanton, nextItem);
                DistributeAusgleiche(model, ausgleiche);
            }
        }

        /// <summary>
        /// Each Ausgleich goes to the entry of its month. It is dropped when that month has no node
        /// or the node is not a year-model entry.
        /// </summary>
        private void DistributeAusgleiche(IQstModel model, List<IQstAusgleich> ausgleiche)
        {
            foreach (IQstAusgleich item in ausgleiche)
            {
                var org = model.FindNode(item.Date);
                if (org?.Value is IQstModelEntryYear orgEntry)
                {
                    orgEntry.AddAusgleich(item);
                }
            }
        }

        /// <summary>
        /// Produces one Ausgleich per month from the next entry's month through the billing month,
        /// within the next entry's year. For example, next entry 02 with billing month 04 covers
        /// February to April. If the next entry's month is after the billing month, the list is
        /// empty.
        /// </summary>
        private List<IQstAusgleich> CreateAusgleiche(IQstModel model, string currentQstCode, string currentCanton, IQstModelEntryYear nextItem)
        {
            var list = new List<IQstAusgleich>();


            for (var month = nextItem.Date.Month; month <= _llDatum.Month; month++)
            {
                var date = new DateTime(nextItem.Date.Year, month, 1);
                var calcEntry = model.FindNode(date)?.Value;
                if (calcEntry == null)
                {
                    continue;
                }

                // Each month's reference salary is divided by 12, and the tarif is looked up with
                // the earlier code and canton. A missing tarif is only logged, and that month is
                // skipped without an entry in Errors.
                var qstRelevantSalary = calcEntry.GetQstSBLohn() / 12.0;
                if (!_qstTarifService.TryGetQstTarif(nextItem.Date.Year, currentQstCode, currentCanton, qstRelevantSalary, out IQstTarif qstTarif))
                {
                    Logger.Error($"No QST Tarif found for date {nextItem.Date:MM.yyyy} / Code {currentQstCode}: and Person {model.Person} ");
                    continue;
                }

                // The rate uses the next entry's code history, employment and salary cycle for
                // every month in the range, not each month's own.
                var tasAnsatz = QstUtils.GetAnsatz(nextItem.QstCodeHist, model.Person, nextItem.EmploymentId, qstTarif, nextItem.SalaryCycleId);
                list.Add(new QstAusgleich(model, date, currentQstCode, tasAnsatz));

                Logger.Debug($"Ausgleich for Date {date:MM.yyyy} / Code {currentQstCode}: and Person {model.Person} added");
            }


            return list;
        }
    }
}
