/*
 * Closes the gaps and overlaps between the lohncode history entries of each employee. It loads all
 * history rows in one session and groups them by `fk_mitarbeiter`. For each employee with more
 * than one entry, every entry but the last is given an end date (`Bis`) of the day before the next
 * entry's start (`Von`). The full list is then saved in the same session.
 */
using System;
using System.Linq;
using System.Collections.Generic;
using DevExpress.Xpo;
using NLog;
using MIVORIO.BIZ.ioc;

namespace MIVORIO.BIZ.Migration
{
    public class LohncodeBisMigration
    {
        private static readonly ILogger Logger  = LogManager.GetCurrentClassLogger();

        private readonly LohncodeHistory _lohncodeHistoryDao = Bootstrapper.GetInstance<LohncodeHistory>();

        public void Execute()
        {
            using (var session = new Session())
            {
                Logger.Debug("Fixing LohncodeBis ");

                // The rows are loaded into this session, so the later `Save` on the same session
                // writes the changed objects.
                var list        = _lohncodeHistoryDao.GetList(session);
                // Rows with no employee are left out. Employees with only one entry are skipped,
                // since there is no following entry to end it.
                var groupedList = list
                    .Where(x => x.fk_mitarbeiter != null)
                    .GroupBy(o => o.fk_mitarbeiter)
                    .ToDictionary(g => g.Key, g => g.ToList())
                    .Where(item => item.Value is {Count: > 1});

                foreach (var item in groupedList)
                {
                    Logger.Debug($"Synchronizing LohncodeBis for person {item.Key}");
                    SynchronizeBisDate(item.Value);
                }

                session.Save(list);

                Logger.Debug("LohncodeBis synchronized");
            }
        }

        /// <summary>
        /// Sorts the entries by `Von`. For example, if the next entry starts on day 10, the earlier
        /// one gets `Bis` day 9. The last entry keeps its `Bis`.
        /// </summary>
        private void SynchronizeBisDate(IEnumerable<sal_lohncodeHist> lcHistoryList)
        {
            var orderedLcList = lcHistoryList.OrderBy(a => a.Von).ToList();
            for (var idx = 0; idx < orderedLcList.Count(); idx++)
            {
                if (idx < orderedLcList.Count - 1)
                {
                    var bis = orderedLcList[idx].Bis;
                    orderedLcList[idx].Bis = orderedLcList[idx + 1].Von.AddDays(-1);
                    Logger.Debug($"Setting LcHist[{orderedLcList[idx].key_lohncodeHist}] Bis from {bis:dd-MM-yyyy} as: {orderedLcList[idx].Bis:dd-MM-yyy}");
                }
            }
        }
    }
}
