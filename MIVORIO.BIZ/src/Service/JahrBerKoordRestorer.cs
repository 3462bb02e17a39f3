/*
 * Rebuilds the yearly coordination data by calling JahrBerKoordDao.Create for selected sal_jahr
 * rows. Set Year or Lohnlauf, and optionally MitarbeiterKeys and the fluent progress callbacks,
 * before calling Restore. Restore loads every sal_jahr row and filters it by those settings. It
 * groups the rows by employee and then by payroll run, and finds the lohncode history entry valid
 * on the run's abrechnungsdatum. Each group that has such an entry goes to Create in one shared
 * session. Year takes precedence over Lohnlauf, and with neither set Restore returns before
 * anything is created.
 */
using Commons;
using Commons.Exceptions;
using DevExpress.Xpo;
using NLog;
using MIVORIO.BIZ.Dao;
using MIVORIO.BIZ.ioc;
using MIVORIO.BIZ.Properties;
using System;
using System.Collections.Generic;
using System.Linq;

namespace MIVORIO.BIZ.Service
{
    public class JahrBerKoordRestorer
    {
        /// <summary>
        /// Resolved from the container when the restorer is constructed, not on each Restore call.
        /// </summary>
        private readonly JahrBerKoordDao _jahrBerKoordDao = Bootstrapper.GetInstance<JahrBerKoordDao>();
        /// <summary>
        /// Selecting the year branch only needs a non-null value: a Year of 0 still takes that
        /// branch, and because the year condition then passes every row, all years are restored.
        /// </summary>
        public int? Year { get; set; }
        public int? Lohnlauf { get; set; }
        /// <summary>
        /// An empty list means every employee is included.
        /// </summary>
        public List<int> MitarbeiterKeys { get; set; } = new List<int>();

        /// <summary>
        /// Current Count, Overall Count, current employee
        /// </summary>
        private Action<int, int, string> _overallProgressAction;

        /// <summary>
        /// Current Count, Overall Count, current firmallohnlauf
        /// </summary>
        private Action<int, int, string> _progressAction;
        /// <summary>
        /// With year &gt; 0, a row is kept when its run's settlement date falls in that year. A
        /// null or non-positive year keeps every row, because null &gt; 0 is false.
        /// </summary>
        private readonly Func<sal_jahr, int?, bool> _yearConditionJahr = (saljahr, year) => year > 0 ? saljahr.FK_LohnLauf.abrechnungsdatum.Year == year : true;
        /// <summary>
        /// Compares the run key rather than a date: llId 42 keeps only rows of run 42, and null or
        /// non-positive keeps all.
        /// </summary>
        private readonly Func<sal_jahr, int?, bool> _yearConditionLL = (saljahr, llId) => llId > 0 ? saljahr.FK_LohnLauf.key_Lohnlauf == llId : true;
        private readonly Func<sal_jahr, List<int>, bool> _employeeConditionJahr = (saljahr, employees) => employees.IsNullOrEmpty() || employees.Contains(saljahr.FK_Pers.key_mitarbeiter);
        /// <summary>
        /// Builds the label shown in progress messages, in the form "[PersNr] Name Vorname", with
        /// each part passed through SecureTrim.
        /// </summary>
        private readonly Func<sal_mitarbeiter, string> _mitarbeiterRenderer = x => "[" + x.PersNr.SecureTrim() + "] " + x.Name.SecureTrim() + " " + x.Vorname.SecureTrim();

        private static readonly ILogger Logger = LogManager.GetCurrentClassLogger();


        /// <summary>
        /// Returns this so the callback setters can be chained before Restore.
        /// </summary>
        public JahrBerKoordRestorer OverallProgressAction(Action<int, int, string> progressAction)
        {
            _overallProgressAction = progressAction;
            return this;
        }

        public JahrBerKoordRestorer ProgressAction(Action<int, int, string> progressAction)
        {
            _progressAction = progressAction;
            return this;
        }

        public void Restore()
        {
            // Fires as 0 of 0 while data loads, even when Restore then returns without doing any
            // work.
            _overallProgressAction?.Invoke(0, 0, Resources.JahrBerKoordRestorer_Restore_Daten_werden_vorbereitet);
            using (var session = new Session())
            {
                // Lade alle JahrBerechnungs
                var jahrs = new XPCollection<sal_jahr>(session).ToList();

                // Criteria übergeben oder abbrechen
                Dictionary<sal_mitarbeiter, List<sal_jahr>> jahrsByMitarbeiter;
                // Year is checked first, so Lohnlauf is ignored whenever Year is set.
                if (Year is not null)
                {
                    jahrsByMitarbeiter = jahrs.Where(x => _yearConditionJahr(x, Year) && _employeeConditionJahr(x, MitarbeiterKeys))
                                        .GroupBy(x => x.FK_Pers)
                                        .ToDictionary(x => x.Key, y => y.ToList());
                }
                else if (Lohnlauf is not null)
                {
                    jahrsByMitarbeiter = jahrs.Where(x => _yearConditionLL(x, Lohnlauf) && _employeeConditionJahr(x, MitarbeiterKeys))
                                    .GroupBy(x => x.FK_Pers)
                                    .ToDictionary(x => x.Key, y => y.ToList());
                }
                else return;

                // Lohnarten holen + mappen
                var lohnartenDict = Lohnart.GetLohnartenMappings(session);
                // Loaded once and reused for every Create call below.
                var sal_lohnartenList = Lohnart.DataTypJahresAuswertung(session).ToList();

                // Alle Jahre pro Mitarbeiter durchgehen
                var progress = 0;
                // progress is raised only after an employee is finished, so the callback sees 0 to
                // Count-1 and never Count itself.
                foreach (var jahrAnMitarbeiter in jahrsByMitarbeiter)
                {
                    Logger.Debug($" =====> Iterate on mitarbeiter {jahrAnMitarbeiter.Key.key_mitarbeiter}");
                    sal_mitarbeiter mitarbeiter = jahrAnMitarbeiter.Key;
                    _overallProgressAction?.Invoke(progress, jahrsByMitarbeiter.Count, string.Format(Resources.JahrBerKoordRestorer_Restore_Mitarbeiter__0__, _mitarbeiterRenderer(mitarbeiter)));

                    var jahrsByLL = jahrAnMitarbeiter.Value.GroupBy(x => x.FK_LohnLauf)
                                                           .ToDictionary(x => x.Key, y => y.ToList());

                    // Pro Mitarbeiter durch alle LLs durchgehen
                    var llprogress = 0;
                    foreach (var jahrAnLL in jahrsByLL)
                    {

                        Logger.Debug($" =====> Iterate on LL {jahrAnLL.Key.Id}");
                        // llprogress advances only for runs that reach Create, so a run skipped
                        // below leaves the reported count where it was.
                        _progressAction?.Invoke(llprogress, jahrsByLL.Keys.Count, string.Format(Resources.JahrBerKoordRestorer_Restore_Mitarbeiter__0__Lohnlauf__1_dd_MM_yyyy__wird_aktualisiert, _mitarbeiterRenderer(mitarbeiter), jahrAnLL.Key.abrechnungsdatum));

                        var fLohnlauf = jahrAnLL.Key;
                        var jahrList = jahrAnLL.Value;
                        // Looks up the history entry valid for this employee on the run's
                        // settlement date; its Id is what Create receives.
                        var currentLohncodeHist = LohncodeHistory.GetActualData(mitarbeiter.key_mitarbeiter, fLohnlauf.abrechnungsdatum, session);
                        // With no valid entry the run is skipped silently and is not counted.
                        if (currentLohncodeHist is null)
                        {
                            continue;
                        }
                        // All of this employee's rows for this run are passed in a single call.
                        _jahrBerKoordDao.Create(session, lohnartenDict, sal_lohnartenList, currentLohncodeHist.Id, jahrList);
                        ++llprogress;
                    }
                    ++progress;
                }
            }
        }
    }
}
