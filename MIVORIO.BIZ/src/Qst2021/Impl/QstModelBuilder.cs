/*
 * Builds the withholding-tax model for one employee, covering the year of the current payroll
 * billing date. It first creates one entry per month, from January up to the billing month, out of
 * stored payroll results, the QST code history and the stored corrections. It then adds one more
 * entry built from the in-memory salary positions of the running payroll. Each monthly entry is
 * one of four kinds: an empty placeholder when there are no results or no QST assignment; a
 * Nachzahlung entry when the employment ended before that month; otherwise a yearly or a monthly
 * entry, depending on year and canton. After all entries exist, Build applies each month's
 * corrections, which set the QST code or add rate and wage overrides. Callers must supply the
 * canton list through UseJahresModellKantone before Build, because every model-type decision reads
 * it.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Commons;
using Commons.Exceptions;
using Commons.Service;
using DevExpress.Xpo;
using NLog;
using MIVORIO.BIZ.Dao;
using MIVORIO.BIZ.Model;
using MIVORIO.BIZ.Qst2021.API;
using MIVORIO.BIZ.Qst2021.Jahr;
using MIVORIO.BIZ.Qst2021.Monat;
using Utils = Commons.Utils;

namespace MIVORIO.BIZ.Qst2021.Impl
{
    /// <summary>
    /// Use: construct through the internal constructor, optionally chain
    /// AllowSalaryPositionsOverride and UseJahresModellKantone, then call Build.
    /// </summary>
    internal class QstModelBuilder : IQstModelBuilder
    {
        private static readonly ILogger Logger = LogManager.GetCurrentClassLogger();
        /// <summary>
        /// The data-access objects are resolved from the container when the builder is constructed.
        /// </summary>
        private readonly Lohnlauf _lohnlaufDao = ioc.Bootstrapper.GetInstance<Lohnlauf>();
        private readonly Lohnart _lohnartDao = ioc.Bootstrapper.GetInstance<Lohnart>();
        private readonly MIVORIO.BIZ.Jahr _jahrDao = ioc.Bootstrapper.GetInstance<MIVORIO.BIZ.Jahr>();
        protected readonly Mitarbeiter MitarbeiterDao = ioc.Bootstrapper.GetInstance<Mitarbeiter>();
        protected readonly MitarbeiterStelle StelleDao = ioc.Bootstrapper.GetInstance<MitarbeiterStelle>();

        protected readonly MitarbeiterStelleHistoryDao StelleHistoryDao =
            ioc.Bootstrapper.GetInstance<MitarbeiterStelleHistoryDao>();

        /// <summary>
        /// Loaded once in the constructor; every query below is keyed by Person.Key_mitarbeiter.
        /// </summary>
        protected readonly PersStruct Person;
        protected readonly List<sal_lohnarten> Lohnarten;
        private List<string> _jahresModellKantone;
        /// <summary>
        /// Salary positions of the running payroll, kept sorted by their double key; only the
        /// internal constructor sets them.
        /// </summary>
        protected readonly SortedList<double, LoaStruct> CurrentMonthData;
        private readonly CantonService _cantonService = ioc.Bootstrapper.GetInstance<CantonService>();
        /// <summary>
        /// Billing date read at construction; it fixes the model year, the month of the current
        /// entry and the date used to check Vorerfassung validity.
        /// </summary>
        private readonly DateTime _llDatum;
        private bool _allowSalPositionOverride;
        /// <summary>
        /// Cache for the prior-year model, built at most once per builder by
        /// CreateNachzahlungNachAustrittInPrevYear.
        /// </summary>
        private IQstModel _lastYearModel;
        /// <summary>
        /// Starts empty and is replaced by the error list of the prior-year build; Build then
        /// appends it to its own errors.
        /// </summary>
        private List<IErrorLog> _prevYearErrors = new List<IErrorLog>();

        /// <summary>
        /// QstTage given to every yearly entry built in CreateEntry.
        /// </summary>
        public const int QST_TAGE_DEFAULT_YEARLY = 360;
        /// <summary>
        /// QstTage given to every monthly entry built in CreateEntry.
        /// </summary>
        public const int QST_TAGE_DEFAULT_MONTHLY = 30;
        /// <summary>
        /// Fallback for QstTageCH when the QST history has no CHTage; a Vorerfassung value equal to
        /// it is ignored in GetQstTageCH.
        /// </summary>
        public const int QST_TAGE_CH_DEFAULT = 20;

        /// <summary>
        /// Chains to the private constructor first, so the billing date, person and wage types are
        /// loaded before CurrentMonthData is stored.
        /// </summary>
        internal QstModelBuilder(int mitarbeiterKey, SortedList<double, LoaStruct> currentMonthData) : this(
            mitarbeiterKey)
        {
            CurrentMonthData = currentMonthData;
        }

        private QstModelBuilder(int mitarbeiterKey)
        {
            // The billing date is read once here; CreateMonthlyData reads it again for its month
            // bound.
            _llDatum = Lohnlauf.GetAbrechnungsDatum();
            Person = Mitarbeiter.Data(mitarbeiterKey);
            Lohnarten = _lohnartDao.Data(true, false).ToList();
        }

        /// <summary>
        /// When enabled, GetCurrentEntry loads CurrentMonthData into the current entry's Overrides;
        /// the flag is also passed to the prior-year builder. Returns this for chaining.
        /// </summary>
        internal QstModelBuilder AllowSalaryPositionsOverride(bool allow)
        {
            _allowSalPositionOverride = allow;
            return this;
        }

        /// <summary>
        /// Stores the list reference as given; GetModelType calls Contains on it, so it must be set
        /// before Build.
        /// </summary>
        internal QstModelBuilder UseJahresModellKantone(List<string> jahresModellKantone)
        {
            _jahresModellKantone = jahresModellKantone;
            return this;
        }

        public virtual IQstModel Build(out List<IErrorLog> errors)
        {
            Logger.Debug($"Start building Monatsmodell for person {Person}");
            // The model year is the billing year, and CreateMonthlyData is called with that same
            // year.
            var model = new QstModel(Lohnarten, _llDatum.Year) { Person = Person };

            CreateMonthlyData(model, _llDatum.Year, out var buildErrors);
            // Corrections run only after every entry exists, so each entry's corrections are
            // looked up in the model's collection by the first day of its month.
            foreach (var entry in model.Data)
                ApplyCorrections(entry, model.Corrections);

            // The prior-year errors are merged in last, after all entries and corrections are
            // done.
            if (_prevYearErrors != null)
                buildErrors.AddRange(_prevYearErrors);
            errors = buildErrors;
            return model;
        }

        /// <summary>
        /// Groups the employee's payroll results by the month of their payroll run's billing date,
        /// not by the record's own date. Months with no results are absent, so TryGetValue yields
        /// null for them.
        /// </summary>
        protected Dictionary<int, List<sal_jahr>> GetGroupedBerechnungen(int jahr)
        {
            return _jahrDao
                        .Data(Person.Key_mitarbeiter, jahr)
                        .GroupBy(x => x.FK_LohnLauf.abrechnungsdatum.Month)
                        .ToDictionary(g => g.Key, g => g.ToList());
        }

        /// <summary>
        /// Same month grouping as GetGroupedBerechnungen, applied to the stored QST corrections of
        /// the year.
        /// </summary>
        protected Dictionary<int, List<sal_mitarbQstKorr>> GetGroupedCorrections(int jahr)
        {
            return MitarbQSTKorrektur.AlleKorrekturenImJahr(Person.Key_mitarbeiter, jahr)
                        .GroupBy(x => x.fk_lohnlauf.abrechnungsdatum.Month)
                        .ToDictionary(g => g.Key, g => g.ToList());
        }

        private void CreateMonthlyData(IQstModel model, int jahr, out List<IErrorLog> errors)
        {
            Logger.Debug($"Start getting Berechnungen for person {Person} and year {jahr}");
            var errorList = new List<IErrorLog>();
            errors = errorList;

            var groupedBerechnungen    = GetGroupedBerechnungen(jahr);
            var mitarbeiterQstHistory  = GetMitarbeiterQstHistory(jahr);
            var groupedCorrections     = GetGroupedCorrections(jahr);

            // Example: with a billing date in May, months 1 to 5 come from stored data, and May
            // then gets a second entry from CurrentMonthData.
            var maxMonth = Lohnlauf.GetAbrechnungsDatum().Month;
            for (var i = 1; i <= maxMonth; i++)
            {
                Logger.Debug($"Creating Entry for person {Person},year {jahr} and month: {i}");

                // A missing month leaves the list null; CreateEntry then treats that month as
                // empty.
                groupedBerechnungen.TryGetValue(i, out var berechnungenByMonth);
                mitarbeiterQstHistory.TryGetValue(i, out var qstCodeHistoryByMonth);
                groupedCorrections.TryGetValue(i, out var correctionsByMonth);

                var entry = CreateEntry(
                    model,
                    new DateTime(jahr, i, 1),
                    berechnungenByMonth,
                    qstCodeHistoryByMonth,
                    correctionsByMonth);
                // Stored months are added before the current entry, so GetCurrentEntry can find
                // the stored entry of the billing month through FindNode.
                model.Add(entry);
            }

            // for CurrentMonthData
            var currentEntry = CreateCurrentMonthData(
                model,
                CurrentMonthData,
                mitarbeiterQstHistory,
                groupedCorrections);
            // The current entry is added even when CreateCurrentMonthData returned null because
            // there was no current data.
            model.Add(currentEntry);

            errors = errorList;
        }

        /// <summary>
        /// Turns each stored correction of an entry's month into a change on that entry: either a
        /// new QST code or a wage-type override.
        /// </summary>
        private void ApplyCorrections(
            IQstModelEntry entry,
            Dictionary<DateTime, List<IQstCorrection>> modelCorrections)
        {
            Logger.Debug($"Applying corrections on entry {entry}");

            // Entries whose month has no corrections are left unchanged.
            if (!modelCorrections.TryGetValue(entry.Date.FirstDayOfMonth(), out var correctionsList))
                return;

            foreach (var correction in correctionsList)
            {
                // Corrections are applied in list order, so a later code correction overwrites the
                // QstCode set by an earlier one.
                switch (correction.Typ)
                {
                    case QSTKorrekturTyp.QstCode:
                        entry.QstCode = correction.NewCode;
                        break;

                    case QSTKorrekturTyp.QstCodeLohn:
                        entry.QstCode = correction.NewCode;
                        if (correction.NewLohn.HasValue)
                        {
                            // The override key depends on QstTyp. The amount is formatted with the
                            // invariant culture, so 1234.5 becomes "1234.5" whatever the thread
                            // culture is.
                            entry.Overrides.Add(
                                correction.QstTyp == QSTTyp.Quellensteuer ? 100400 : 100300,
                                new LoaStruct
                                {
                                    ansatz     = correction.NewLohn.Value.ToString(System.Globalization.CultureInfo.InvariantCulture),
                                    einheit    = "1",
                                    vorerfkey  = 1,
                                });
                        }
                        break;

                    case QSTKorrekturTyp.QstAnsatzEmpfoblen:
                        if (correction.NewAnsatz.HasValue)
                        {
                            // The new rate is stored as an override under this wage type only when
                            // NewAnsatz has a value; otherwise the correction changes nothing.
                            entry.Overrides.Add(
                                50740,
                                new LoaStruct
                                {
                                    ansatz     = correction.NewAnsatz.Value.ToString(System.Globalization.CultureInfo.InvariantCulture),
                                    einheit    = "1",
                                    vorerfkey  = 1,
                                });
                        }
                        break;

                    case QSTKorrekturTyp.QstAnsatzNegativ:
                        if (correction.NewAnsatz.HasValue)
                        {
                            entry.Overrides.Add(
                                50730,
                                new LoaStruct
                                {
                                    ansatz     = correction.NewAnsatz.Value.ToString(System.Globalization.CultureInfo.InvariantCulture),
                                    einheit    = "1",
                                    vorerfkey  = 1,
                                });
                        }
                        break;

                    // This type changes nothing here; a single QstNichtAbziehen correction is
                    // handled when the entry is created in CreateEntry.
                    case QSTKorrekturTyp.QstNichtAbziehen:
                        // nothing to do
                        break;

                    case QSTKorrekturTyp.QstKeine:
                        // nothing to do
                        break;
                }
            }
        }

        /// <summary>
        /// Converts the running payroll's positions into result records and routes them to a
        /// regular or a Nachzahlung entry, depending on the exit date at the billing date.
        /// </summary>
        private IQstModelEntry CreateCurrentMonthData(
            IQstModel model,
            SortedList<double, LoaStruct> currentMonthData,
            Dictionary<int, sal_mitarbQstCodeHist> mitarbeiterQstCodeHistory,
            Dictionary<int, List<sal_mitarbQstKorr>> groupedCorrections)
        {
            // Without current data no entry is built, and null is returned.
            if (currentMonthData.IsNullOrEmpty())
                return null;

            Logger.Debug($"Updating MonatsmodelEntry for person {Person},year {_llDatum.Year} and month: {_llDatum.Month} with calculated data");

            // The employment history record valid at the billing date decides both the entry type
            // and the employment fields.
            var stelleh = StelleHistoryDao.GetByEmployeeAndDate(Person.Key_mitarbeiter, _llDatum);
            mitarbeiterQstCodeHistory.TryGetValue(_llDatum.Month, out var qstCodeHistoryByMonth);

            var firma       = Firma.StandardFirmaData();
            // Takes the latest run of the billing month by abrechnungsdatum; First throws if that
            // month has no run.
            var ll          = _lohnlaufDao.GetAlleLLImJahrUndMonat(_llDatum).OrderByDescending(x => x.abrechnungsdatum).First();
            var llPeriode   = LohnPeriode.GetLohnperiodeFromLL(ll.key_Lohnlauf);
            var mitarbeiter = MitarbeiterDao.ByPK(Person.Key_mitarbeiter);
            var currentStelle = MitarbeiterStelle.ByPK(stelleh.FK_MaStelle);
            // Each position is converted with the billing month's QST history, so fk_qst on every
            // record comes from that history record.
            var berechnungen  = currentMonthData.Values
                .ToList()
                .ConvertAll(loa => ConvertLohnarten(loa, mitarbeiter, currentStelle, firma, _llDatum, ll, llPeriode, qstCodeHistoryByMonth));

            groupedCorrections.TryGetValue(_llDatum.Month, out var correctionsByMonth);
            // Example: an exit on 15 March with a billing date of 25 May is before 1 May, so a
            // Nachzahlung entry is built. An exit on 10 May gives the regular current entry.
            if (!(stelleh.Stelle_Austritt.HasValue && stelleh.Stelle_Austritt.Value.NoTime() < _llDatum.FirstDayOfMonth()))
                return GetCurrentEntry(
                    model,
                    _llDatum,
                    berechnungen,
                    qstCodeHistoryByMonth,
                    correctionsByMonth,
                    ll.Id,
                    stelleh);
            return CreateNachzahlungEntry(
                model,
                _llDatum,
                berechnungen,
                qstCodeHistoryByMonth,
                correctionsByMonth,
                ll.Id,
                stelleh);
        }
        
        /// <summary>
        /// Builds the current-month entry. It merges the stored entry of the same month when later
        /// runs exist, then applies Vorerfassung days and optional salary-position overrides.
        /// </summary>
        private IQstModelEntry GetCurrentEntry(
            IQstModel model,
            DateTime date,
            List<sal_jahr> berechnungen,
            sal_mitarbQstCodeHist qstCodeHistoryByMonth,
            List<sal_mitarbQstKorr> correctionsByMonth,
            int ll,
            sal_xxmitarbeiterstelle_h stelleh)
        {
            // The stored entry of the billing month created in the month loop; it is null if the
            // model has no node for that date.
            var storno = model.FindNode(_llDatum)?.Value;

            var correctionsList = new List<IQstCorrection>();
            if (correctionsByMonth.IsNotNullOrEmpty())
                correctionsList = correctionsByMonth
                    .ConvertAll(corr => (IQstCorrection)new QstCorrection(corr));

            // Copied so that appending the stored results does not change the caller's list.
            var berList = new List<sal_jahr>(berechnungen);

            // The stored results and corrections are merged only when
            // HasMultipleLLInMonthAndInFollowingMonth holds.
            if (storno != null && HasMultipleLLInMonthAndInFollowingMonth())
            {
                berList.AddRange(storno.Berechnungen);
                correctionsList.AddRange(storno.Corrections);
            }

            var entry = CreateEntry(model, date, berList, qstCodeHistoryByMonth, correctionsList, ll, stelleh);

            // In C#, null >= 0 is false, so only a value that was actually found replaces
            // QstTageCH. This replacement also applies to the value 20, which GetQstTageCH would
            // have ignored.
            var qstTageCHfromVorerfassung = GetQstTageCHFromVorerfassung(entry.Berechnungen);
            if (qstTageCHfromVorerfassung >= 0) entry.QstTageCH = qstTageCHfromVorerfassung.Value;

            // anpassungen per Salary position
            if (_allowSalPositionOverride && CurrentMonthData.IsNotNullOrEmpty())
                entry.Overrides.Load(CurrentMonthData);
            return entry;
        }

        /// <summary>
        /// Entry point for stored months. It yields an empty placeholder, a Nachzahlung entry or a
        /// regular entry.
        /// </summary>
        private IQstModelEntry CreateEntry(
            IQstModel model,
            DateTime date,
            List<sal_jahr> berechnungen,
            sal_mitarbQstCodeHist history,
            List<sal_mitarbQstKorr> corrections)
        {
            // No results, or a history record with FK_qst of 0 or less, gives an empty entry of
            // the right model type. It carries only the date and the canton.
            if (berechnungen.IsNullOrEmpty() || history.FK_qst <= 0)
            {
                var canton = GetCanton(history);
                switch (GetModelType(date.Year, history))
                {
                    case QSTModelType.YEAR:
                        return new EmptyModelYearEntry(model, date, canton);
                    case QSTModelType.MONTH:
                        return new EmptyModelEntry(model, date, canton);
                    default:
                        throw new ArgumentOutOfRangeException();
                }
            }

            // For stored months, the employment record and the latest run key are looked up for
            // the entry's own month.
            var stelleh = StelleHistoryDao.GetByEmployeeAndDate(Person.Key_mitarbeiter, date);
            var ll      = _lohnlaufDao.GetAlleLLImJahrUndMonat(date).OrderByDescending(x => x.abrechnungsdatum).First().key_Lohnlauf;

            IQstModelEntry entry;
            // date is the first of the month, so an exit on 31 January makes February a
            // Nachzahlung, while an exit on 1 February keeps February regular.
            if (stelleh.Stelle_Austritt.HasValue && stelleh.Stelle_Austritt.Value.NoTime() < date.NoTime())
                entry = CreateNachzahlungEntry(model, date, berechnungen, history, corrections, ll, stelleh);
            else
                entry = CreateEntry(model, date, berechnungen, history, corrections, ll, stelleh);

            return entry;
        }

        /// <summary>
        /// Callers call this only after checking Stelle_Austritt.HasValue, so .Value below has a
        /// value.
        /// </summary>
        private IQstModelEntry CreateNachzahlungEntry(
            IQstModel model,
            DateTime date,
            List<sal_jahr> berechnungenByMonth,
            sal_mitarbQstCodeHist qstCodeHistoryByMonth,
            List<sal_mitarbQstKorr> correctionsByMonth,
            int latestLL,
            sal_xxmitarbeiterstelle_h stelle)
        {
            // Example: an exit on 30 November 2020 with a date in March 2021 takes the prior-year
            // path; an exit in 2021 stays in this model.
            if (stelle.Stelle_Austritt.Value.Year >= date.Year)
                return CreateNachzahlungNachAustritt(
                    model,
                    date,
                    berechnungenByMonth,
                    qstCodeHistoryByMonth,
                    correctionsByMonth,
                    latestLL,
                    stelle);
            return CreateNachzahlungNachAustrittInPrevYear(date);
        }

        /// <summary>
        /// Returns the entry for the same date from a separate prior-year model instead of creating
        /// one in this model.
        /// </summary>
        private IQstModelEntry CreateNachzahlungNachAustrittInPrevYear(DateTime date)
        {
            // Built lazily with the same canton list and override flag, and reused for every later
            // month that needs it.
            if (_lastYearModel == null)
            {
                _lastYearModel = new NachzahlungsModelBuilder(Person, CurrentMonthData)
                    .UseJahresModellKantone(_jahresModellKantone)
                    .AllowSalaryPositionsOverride(_allowSalPositionOverride)
                    .Build(out var errors);

                _prevYearErrors = errors;
            }

            return _lastYearModel.FindNode(date).Value;
        }

        /// <summary>
        /// Builds a Nachzahlung entry for an exit in the current year: a yearly or monthly variant,
        /// as a correction or as a plain payment.
        /// </summary>
        protected IQstModelEntry CreateNachzahlungNachAustritt(
            IQstModel model,
            DateTime date,
            List<sal_jahr> berechnungenByMonth,
            sal_mitarbQstCodeHist qstCodeHistoryByMonth,
            List<sal_mitarbQstKorr> correctionsByMonth,
            int latestLL,
            sal_xxmitarbeiterstelle_h stelle)
        {
            var correctionsList = new List<IQstCorrection>();
            if (correctionsByMonth.IsNotNullOrEmpty())
                correctionsList = correctionsByMonth
                    .ConvertAll(corr => (IQstCorrection)new QstCorrection(corr));

            // The history record's NachzahlungAlsKorr flag decides whether the Nachzahlung is
            // treated as a correction, unless the check below overrides it.
            var isCorrection = qstCodeHistoryByMonth.NachzahlungAlsKorr;
            // falls es eine alte Nachzahlung gibt, dann darf es keine Korrektur sein, da
            // sowohl eigene Modelle erstellt werden, als auch auf den nächsten Monat vorgetragen wird
            // also Doppelzählung des Korrekturbetrags auftreten würde
            if (model.Data.Any(x => x.NachzahlungDataType == NachzahlungDataType.Correction))
                isCorrection = false;

            // The correction variants get only the model and the exit date; the plain variants
            // also get the QST history record.
            IQstModelEntry nachzahlung = null;
            switch (GetModelType(date.Year, qstCodeHistoryByMonth))
            {
                case QSTModelType.YEAR:
                    if (isCorrection)
                    {
                        Logger.Debug($"Creating JahresModell as Korrektur  for person {Person},year {date.Year} and month: {date.Month}");
                        nachzahlung = new QstNachzahlungYearlyCorr(model, stelle.Stelle_Austritt.Value);
                    }
                    else
                    {
                        Logger.Debug($"Creating JahresModell for person {Person},year {date.Year} and month: {date.Month}");
                        nachzahlung = new QstNachzahlungYearly(model, stelle.Stelle_Austritt.Value, qstCodeHistoryByMonth);
                    }

                    break;
                case QSTModelType.MONTH:
                    if (isCorrection)
                    {
                        Logger.Debug($"Creating Monatsmodell as Korrektur for person {Person},year {date.Year} and month: {date.Month}");
                        nachzahlung = new QstNachzahlungMonthlyCorr(model, stelle.Stelle_Austritt.Value);
                    }
                    else
                    {
                        Logger.Debug($"Creating Monatsmodell for person {Person},year {date.Year} and month: {date.Month}");
                        nachzahlung = new QstNachzahlungMonthly(model, stelle.Stelle_Austritt.Value, qstCodeHistoryByMonth);
                    }

                    break;
            }

            if (nachzahlung == null)
                return null;

            // Shared fields are set after construction for all four variants; FK_Lohnstatus must
            // have a value for the cast.
            nachzahlung.Date = date;
            nachzahlung.Berechnungen = berechnungenByMonth;
            nachzahlung.Corrections = correctionsList;
            nachzahlung.QstCodeHist = qstCodeHistoryByMonth;
            // A missing Pensum counts as 100.
            nachzahlung.Beschäftigungsgrad = stelle.Stelle_Pensum.GetValueOrDefault(100);
            nachzahlung.SalaryCycleId = latestLL;
            nachzahlung.EmploymentId = stelle.FK_MaStelle;
            nachzahlung.Lohnstatus = (Lohnstatus)stelle.FK_Lohnstatus.Value;
            nachzahlung.WorkingType = (WorkingType)stelle.WorkingType;
            nachzahlung.LeaveDate = stelle.Stelle_Austritt;

            return nachzahlung;
        }

        /// <summary>
        /// Builds a regular yearly or monthly entry from already converted corrections.
        /// </summary>
        private IQstModelEntry CreateEntry(
            IQstModel model,
            DateTime date,
            List<sal_jahr> berechnungen,
            sal_mitarbQstCodeHist history,
            List<IQstCorrection> corrections,
            int latestLL,
            sal_xxmitarbeiterstelle_h stelle)
        {
            // Only a lone QstNichtAbziehen correction takes this path; with any other correction
            // present, the normal entry is built.
            if (corrections.Count == 1 && QSTKorrekturTyp.QstNichtAbziehen == corrections.First().Typ)
            {
                var prevMonth = date.FirstDayOfPrevMonth();
                // Example: for a date of 1 April, the March entry is searched in the model's
                // entries; if none exists, a ManagedException naming month 3 is thrown.
                var prevEntry = model.Data.FirstOrDefault(x => x.Date.SameMonthAndYear(prevMonth));
                if (prevEntry == null)
                    throw new ManagedException(string.Format(Properties.Resources.QstModelBuilder_CreateEntry_Keine_Daten_gefunden_für_Storno_Korrektur_in_Monat__0_, prevMonth.Month));

                // The new entry copies the model type of the previous month and carries only
                // corrections and employment fields. It has no results, QST code or tax days.
                switch (prevEntry.ModelType)
                {
                    case ModelType.Monatsmodell:
                        return new QstMonthlyEntry(model)
                        {
                            Date                  = date,
                            Corrections           = corrections,
                            SalaryCycleId         = latestLL,
                            EmploymentId          = stelle.FK_MaStelle,
                            Beschäftigungsgrad    = stelle.Stelle_Pensum.GetValueOrDefault(100),
                            Lohnstatus            = (Lohnstatus)stelle.FK_Lohnstatus.Value,
                            WorkingType           = (WorkingType)stelle.WorkingType,
                            LeaveDate             = stelle.Stelle_Austritt
                        };
                    case ModelType.Jahresmodell:
                        return new QstYearEntry(model)
                        {
                            Date                  = date,
                            Corrections           = corrections,
                            SalaryCycleId         = latestLL,
                            EmploymentId          = stelle.FK_MaStelle,
                            Beschäftigungsgrad    = stelle.Stelle_Pensum.GetValueOrDefault(100),
                            Lohnstatus            = (Lohnstatus)stelle.FK_Lohnstatus.Value,
                            WorkingType           = (WorkingType)stelle.WorkingType,
                            LeaveDate             = stelle.Stelle_Austritt
                        };
                    default:
                        throw new ArgumentOutOfRangeException();
                }
            }

            // SV days come from the entry and exit dates within this month and year.
            var svTage          = Utils.GetSVTage(stelle.Stelle_Eintritt, stelle.Stelle_Austritt, date.Month, date.Year);
            var qstTageCH       = GetQstTageCH(history, berechnungen);
            var modelType       = GetModelType(date.Year, history);

            IQstModelEntry entry = null;
            // The two cases differ in entry type and in QstTage: 360 for YEAR, 30 for MONTH. Both
            // read the canton short name and the trimmed QST code from the history record.
            switch (modelType)
            {
                case QSTModelType.YEAR:
                    Logger.Debug($"Creating JahresModell for person {Person},year {date.Year} and month: {date.Month}");
                    entry = new QstYearEntry(model)
                    {
                        Date               = date,
                        QstTage            = QST_TAGE_DEFAULT_YEARLY,
                        QstTageCH          = qstTageCH,
                        SvTage             = svTage,
                        QstCode            = history.QstCode.SecureTrim(),
                        Canton             = _cantonService.GetCantonShortName(history.fk_kanton),
                        Berechnungen       = berechnungen,
                        AndereBeschäftigung= Convert.ToBoolean(history.Nebenerwerb),
                        Beschäftigungsgrad = stelle.Stelle_Pensum.GetValueOrDefault(100),
                        Corrections        = corrections,
                        QstCodeHist        = history,
                        SalaryCycleId      = latestLL,
                        EmploymentId       = stelle.FK_MaStelle,
                        Lohnstatus         = (Lohnstatus)stelle.FK_Lohnstatus.Value,
                        WorkingType        = (WorkingType)stelle.WorkingType,
                        LeaveDate          = stelle.Stelle_Austritt,
                    };
                    break;

                case QSTModelType.MONTH:
                    Logger.Debug($"Creating Monatsmodell for person {Person},year {date.Year} and month: {date.Month}");
                    entry = new QstMonthlyEntry(model)
                    {
                        Date               = date,
                        QstTage            = QST_TAGE_DEFAULT_MONTHLY,
                        QstTageCH          = qstTageCH,
                        SvTage             = svTage,
                        QstCode            = history.QstCode.SecureTrim(),
                        Canton             = _cantonService.GetCantonShortName(history.fk_kanton),
                        AndereBeschäftigung= Convert.ToBoolean(history.Nebenerwerb),
                        Beschäftigungsgrad = stelle.Stelle_Pensum.GetValueOrDefault(100),
                        Berechnungen       = berechnungen,
                        Corrections        = corrections,
                        QstCodeHist        = history,
                        SalaryCycleId      = latestLL,
                        EmploymentId       = stelle.FK_MaStelle,
                        Lohnstatus         = (Lohnstatus)stelle.FK_Lohnstatus.Value,
                        WorkingType        = (WorkingType)stelle.WorkingType,
                        LeaveDate          = stelle.Stelle_Austritt,
                    };
                    break;
            }

            return entry;
        }

        /// <summary>
        /// Converts the stored corrections into QstCorrection objects, then delegates to the
        /// overload above.
        /// </summary>
        private IQstModelEntry CreateEntry(
            IQstModel model,
            DateTime date,
            List<sal_jahr> berechnungen,
            sal_mitarbQstCodeHist history,
            List<sal_mitarbQstKorr> correctionsByMonth,
            int latestLL,
            sal_xxmitarbeiterstelle_h stelle)
        {
            var correctionsList = new List<IQstCorrection>();
            if (correctionsByMonth.IsNotNullOrEmpty())
                correctionsList = correctionsByMonth
                    .ConvertAll(corr => (IQstCorrection)new QstCorrection(corr));

            return CreateEntry(model, date, berechnungen, history, correctionsList, latestLL, stelle);
        }

        /// <summary>
        /// Decides whether the stored entry of the billing month must be merged into the current
        /// entry.
        /// </summary>
        private bool HasMultipleLLInMonthAndInFollowingMonth()
        {
            // falls nach dem letzten Lohnlauf noch wieder neue Lohnläufe rein kommen
            // dann gibt es im Storno Modell ein zusätzliches LL und die Berechnungen sind falsch
            var alleLL            = _lohnlaufDao.GetLLInMonat(_llDatum);
            // IndexOf returns -1 when the current run is not in the list, which makes the result
            // false.
            var hasMultipleLLs    = alleLL.Count > 1;
            var currentLLisNotLast    = alleLL.IndexOf(Lohnlauf.AktuellerLL) > 0;
            // Example: with three runs in the month and the current one at index 2, the result is
            // true; at index 0 it is false.
            return hasMultipleLLs && currentLLisNotLast;
        }

        /// <summary>
        /// Maps one salary position to an unsaved result record tied to the firm, employee,
        /// employment, run, period and QST history of the month.
        /// </summary>
        protected sal_jahr ConvertLohnarten(
            LoaStruct loa,
            sal_mitarbeiter mitarbeiter,
            sal_xxmitarbeiterstelle stelle,
            sal_firma firma,
            DateTime abrechnungsDatum,
            sal_firmaLohnlaeufe ll,
            sal_firmaLohnperioden llPeriode,
            sal_mitarbQstCodeHist history)
        {
            // Fixiert is set to '0', and berechnetamEff gets the current time at conversion.
            var betrag = new sal_jahr
            {
                FK_Firma = firma,
                FK_Pers = mitarbeiter,
                FK_PersStelle = stelle,
                FK_Lohnart = loa.Key_Lohnart,
                datum = abrechnungsDatum,
                Einheit = loa.deinheit,
                Ansatz = loa.dansatz,
                Betrag = loa.dbetrag,
                Fixiert = '0',
                FK_LohnLauf = ll,
                FK_LohnPeriode = llPeriode,
                berechnetamEff = DateTime.Now,
                fk_vorerfassung = loa.vorerfkey,
                loblaeinheit = loa.dLoblaEinheit,
                loblaansatz = loa.dLoblaAnsatz,
                fk_qst = history.FK_qst
            };
            // The text labels are trimmed and cut to their first 10 characters.
            if (!string.IsNullOrWhiteSpace(loa.loblaeinheitbezeichnung0))
                betrag.loblaeinheittext = loa.loblaeinheitbezeichnung0.SecureTrim().Left(10);
            if (!string.IsNullOrWhiteSpace(loa.loblaansatzbezeichnung0))
                betrag.loblaansatztext = loa.loblaansatzbezeichnung0.SecureTrim().Left(10);

            // Example: b_abzug 1 gives faktor -1; b_abzug 0 or no value gives faktor 1.
            if (loa.b_abzug.HasValue)
                betrag.faktor = loa.b_abzug.GetValueOrDefault() == 1 ? -1 : 1;
            else
                betrag.faktor = 1;
            return betrag;
        }

        /// <summary>
        /// Returns the Einheit of the first record with wage type 100770, or null when there are no
        /// records, no such record, or a value of 0 or less.
        /// </summary>
        protected double? GetArbeitsTageEffektiv(List<sal_jahr> berechnungen)
        {
            if (berechnungen.IsNullOrEmpty())
                return null;

            // 100770 -> JA Arbeitstage effektiv
            var ansatz = berechnungen.FirstOrDefault(x => 100770 == x.FK_Lohnart)?.Einheit;
            return ansatz > 0 ? ansatz : null;
        }

        /// <summary>
        /// Starts from the history's CHTage, or 20 if that is missing. A valid Vorerfassung value
        /// replaces it, unless that value is exactly 20.
        /// </summary>
        protected int GetQstTageCH(sal_mitarbQstCodeHist history, List<sal_jahr> berechnungen)
        {
            var qstTageCH = history.CHTage ?? QST_TAGE_CH_DEFAULT;

            if (berechnungen.IsNullOrEmpty())
                return qstTageCH;

            var qstTageCHFromVorerfassung = GetQstTageCHFromVorerfassung(berechnungen);
            // Example: CHTage 15 with a Vorerfassung of 20 gives 15; the same CHTage with a
            // Vorerfassung of 10 gives 10.
            if (!qstTageCHFromVorerfassung.HasValue || qstTageCHFromVorerfassung == QST_TAGE_CH_DEFAULT)
                return qstTageCH;

            // die eingetragenen Tage haben Vorrang vor dem QSt Code
            return qstTageCHFromVorerfassung.Value;
        }

        /// <summary>
        /// Reads the tax days in Switzerland from the Vorerfassung linked to the first result whose
        /// wage type is in the QstTageInCH category.
        /// </summary>
        private int? GetQstTageCHFromVorerfassung(List<sal_jahr> berechnungen)
        {
            var qstTageIds       = _lohnartDao.GetLohnartenByTypJahresAuswertung(TypJahresAuswertung.QstTageInCH);
            var qstTageCHBerData = berechnungen.FirstOrDefault(x => qstTageIds.Contains(x.FK_Lohnart));
            if (qstTageCHBerData?.fk_vorerfassung > 0)
            {
                var vorerfassung = Vorerfassung.DataClass(qstTageCHBerData.fk_vorerfassung);
                // Validity is checked against the billing date _llDatum, not against the entry's
                // month; outside that range the result is null.
                if (_llDatum.InRange(vorerfassung.gueltig_von, vorerfassung.gueltig_bis))
                    return Convert.ToInt32(vorerfassung.ansatz);
            }
            return null;
        }

        private string GetCanton(sal_mitarbQstCodeHist history)
        {
            return _cantonService.GetCantonShortName(history.fk_kanton);
        }

        /// <summary>
        /// Returns YEAR only when the year is at least ACTIVATION_YEAR and the history's canton
        /// short name is in the configured list; every other case is MONTH.
        /// </summary>
        protected QSTModelType GetModelType(int jahr, sal_mitarbQstCodeHist history)
        {
            var canton = GetCanton(history);
            return (jahr >= QstModelService.ACTIVATION_YEAR && _jahresModellKantone.Contains(canton))
                ? QSTModelType.YEAR
                : QSTModelType.MONTH;
        }

        /// <summary>
        /// Maps months 1 to 12 to the employment history record in effect for each month of the
        /// year.
        /// </summary>
        protected Dictionary<int, sal_xxmitarbeiterstelle_h> GetMitarbeiterStelleHistory(int jahr)
        {
            Logger.Debug($"Start getting sal_xxmitarbeiterstelle_h for person {Person} and year {jahr}");

            // The employee's latest record is the fallback for months before the first record of
            // the year, and for every month if the year has none.
            var stelleHistory = StelleHistoryDao.GetByEmployee(Person.Key_mitarbeiter, jahr);
            var stelleh       = StelleHistoryDao.GetLatest(Person.Key_mitarbeiter);

            var map = new Dictionary<int, sal_xxmitarbeiterstelle_h>(12);
            if (stelleHistory.IsNullOrEmpty())
            {
                for (var i = 1; i <= 12; i++)
                    map.Add(i, stelleh);

                return map;
            }

            // Sorting descending and then taking First per group keeps the record of the latest
            // run in each month.
            var histDict = stelleHistory
                .OrderByDescending(x => x.fk_lohnlauf.abrechnungsdatum)
                .GroupBy(p => p.fk_lohnlauf.abrechnungsdatum.Month)
                .ToDictionary(g => g.Key, g => g.First());

            // Months without a record carry forward the last one seen. Example: records in March
            // and July give Jan–Feb the latest overall, Mar–Jun March's and Jul–Dec July's.
            for (var i = 1; i <= 12; i++)
            {
                var hist = stelleh;
                if (histDict.TryGetValue(i, out var h))
                {
                    Logger.Debug($"sal_xxmitarbeiterstelle_h found for month {i} =>{h}");
                    hist = h;
                    stelleh = h;
                }

                Logger.Debug($"Adding sal_xxmitarbeiterstelle_h {hist} for month {i} ");
                map.Add(i, hist);
            }

            return map;
        }

        /// <summary>
        /// Maps months 1 to 12 to the QST code history in effect, using the same carry-forward
        /// scheme as GetMitarbeiterStelleHistory.
        /// </summary>
        protected Dictionary<int, sal_mitarbQstCodeHist> GetMitarbeiterQstHistory(int jahr)
        {
            Logger.Debug($"Start getting sal_mitarbQstCodeHist for person {Person} and year {jahr}");

            var history = MitarbQstCodeHistDao.Data(Person.Key_mitarbeiter, jahr, null).ToList();
            // Fallback is the last record across all years, as returned by Data; if none exists,
            // every month maps to null.
            var hist    = MitarbQstCodeHistDao.Data(Person.Key_mitarbeiter, null).LastOrDefault();

            var map = new Dictionary<int, sal_mitarbQstCodeHist>(12);
            if (history.IsNullOrEmpty())
            {
                for (var i = 1; i <= 12; i++)
                    map.Add(i, hist);

                return map;
            }

            var histDict = history
                .OrderByDescending(x => x.fk_lohnlauf.abrechnungsdatum)
                .GroupBy(p => p.fk_lohnlauf.abrechnungsdatum.Month)
                .ToDictionary(g => g.Key, g => g.First());

            for (var i = 1; i <= 12; i++)
            {
                var historyByMonth = hist;
                if (histDict.TryGetValue(i, out var h))
                {
                    Logger.Debug($"sal_mitarbQstCodeHist found for month {i} =>{h}");
                    historyByMonth = h;
                    hist = h;
                }

                Logger.Debug($"Adding sal_mitarbQstCodeHist {historyByMonth} for month {i} ");
                map.Add(i, historyByMonth);
            }

            return map;
        }
    }
}
