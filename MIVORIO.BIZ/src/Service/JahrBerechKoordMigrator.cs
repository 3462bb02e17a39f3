/*
 * Builds coordination data for every payroll run and every employee inside a session supplied by
 * the caller. For each run and employee, it looks for the lohncode history entry whose Von–Bis
 * range covers the run's abrechnungsdatum. When exactly one entry matches, it calls
 * JahrBerKoordDao.Create with that entry's Id and the employee's sal_jahr rows for the run. More
 * than one match throws a ManagedException that lists the overlapping entries and stops the
 * remaining work.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Commons;
using Commons.Exceptions;
using DevExpress.Xpo;
using NLog;
using MIVORIO.BIZ.Dao;
using MIVORIO.BIZ.ioc;
using StructureMap;

namespace MIVORIO.BIZ.Service
{
    [Singleton]
    public class JahrBerechKoordMigrator
    {
        /// <summary>
        /// Both dependencies are resolved from the container when the instance is constructed.
        /// </summary>
        private readonly JahrBerKoordDao _jahrBerKoordDao = Bootstrapper.GetInstance<JahrBerKoordDao>();
        private readonly Lohnlauf _lohnlaufDao = Bootstrapper.GetInstance<Lohnlauf>();
        private static readonly ILogger Logger = LogManager.GetCurrentClassLogger();

        public List<IErrorLog> Migration(Session session)
        {
            var lohncodehist = new XPCollection<sal_lohncodeHist>(session).ToList();
            var fLohnlaeufeList = _lohnlaufDao.Data(session).ToList();
            var maMitarbeiterList = new XPCollection<sal_mitarbeiter>(session).ToList();
            var jobList = new XPCollection<sal_jahrberkoord>(session).ToList();
            var lohnartenList = Lohnart.DataTypJahresAuswertung(session).ToList();
            var lohnartenDict = Lohnart.GetLohnartenMappings(session);

            var jahrList = new XPCollection<sal_jahr>(session);

            foreach (var fLohnlauf in fLohnlaeufeList)
            {
                Logger.Debug($" ===> Iterate on firmaLL {fLohnlauf.abrechnungsdatum}");
                // Narrows the rows to the current run before the employee loop.
                var jahrs = jahrList.Where(x => x.FK_LohnLauf.key_Lohnlauf == fLohnlauf.Id).ToList();

                foreach (var maMitarbeiter in maMitarbeiterList)
                {
                    Logger.Debug($" =====> Iterate on mitarbeiter {maMitarbeiter.key_mitarbeiter}");
                    // Both ends are inclusive and a null Bis is open-ended: an entry from 01.01.
                    // to 31.03. covers a run dated 31.03. but not one dated 01.04.
                    var _lohncodehists = lohncodehist.Where(a => fLohnlauf.abrechnungsdatum >= a.Von && (a.Bis == null || fLohnlauf.abrechnungsdatum <= a.Bis) && a.fk_mitarbeiter != null && a.fk_mitarbeiter.key_mitarbeiter.Equals(maMitarbeiter.key_mitarbeiter)).ToList();
                    // With no covering entry, this employee is skipped for this run.
                    if (!_lohncodehists.IsNullOrEmpty())
                    {
                        // Two or more covering entries count as overlap; the exception message
                        // lists each one as "key: Von -> Bis".
                        if (_lohncodehists.Count() > 1)
                        {
                            var names = new List<string>(_lohncodehists.Count);
                            names.AddRange(_lohncodehists.Select(p => $"{p.key_lohncodeHist}: {p.Von: dd.MM.yyyy} -> {p.Bis: dd.MM.yyyy}"));
                            throw new ManagedException($"Es wurden überlappende Perioden in der LohncodeHistory für Mitarbeiter {maMitarbeiter} gefunden{Environment.NewLine}{string.Join(Environment.NewLine, names)}");
                        }

                        // May be empty, and Create is still called in that case.
                        var jahrlist = jahrs.Where(x => x.FK_Pers.key_mitarbeiter == maMitarbeiter.key_mitarbeiter).ToList();
                        Logger.Debug($"jahrlist Count: {jahrlist.Count}");
                        _jahrBerKoordDao.Create(session, lohnartenDict,
                                                lohnartenList,
                                                _lohncodehists.First().Id,
                                                jahrlist);
                    }
                }
            }

            // Callers receive null; failures surface only through the exception above.
            return null;
        }
    }
}
