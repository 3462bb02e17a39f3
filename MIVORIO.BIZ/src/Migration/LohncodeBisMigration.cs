/*
 * Rewrites the Bis dates of wage-code history entries so that each entry ends the day before the
 * next entry for the same employee begins. Execute loads every sal_lohncodeHist through the
 * LohncodeHistory DAO in a new XPO session and groups the entries by employee. Each group with at
 * least two entries goes to SynchronizeBisDate, which edits the objects in place. The full loaded
 * list is then saved through that same session.
 */
namespace MIVORIO.BIZ.Migration
{
    using BIZ.ioc;
    using System;
    using System.Collections.Generic;
    using System.Linq;
    using DevExpress.Xpo;
    using NLog;

    /// <summary>
    /// Migration class for synchronizing LohncodeBis dates.
    /// Uses <see cref="LohncodeHistory"/> to access the entries.
    /// Any erroneous LohncodeBis dates are fixed based on
    /// LohncodeVon of subsequent entries.
    /// </summary>
    public class LohncodeBisMigration
    {
        private static readonly ILogger Logger = LogManager.GetCurrentClassLogger();
        /// <summary>
        /// Resolved from the container once, when the migration object is constructed.
        /// </summary>
        private readonly LohncodeHistory _lohncodeHistoryDao = Bootstrapper.GetInstance<LohncodeHistory>();

        /// <summary>
        /// Initiates the migration.
        /// </summary>
        public void Execute()
        {
            using (var xpoSession = new Session())
            {
                Logger.Debug("Fixing LohncodeBis ");
                List<sal_lohncodeHist> lcHistoryList = _lohncodeHistoryDao.GetList(xpoSession);
                // Entries without an employee are kept out of the groups, so their Bis is never
                // changed, but they are still in the list that is saved.
                Dictionary<sal_mitarbeiter, List<sal_lohncodeHist>> gropuByMaPerson =
                    lcHistoryList
                        .Where(x => x.fk_mitarbeiter != null)
                        .GroupBy(o => o.fk_mitarbeiter)
                        .ToDictionary(g => g.Key, g => g.ToList());
                // A single entry has no successor to derive a Bis from, so those groups are
                // skipped.
                foreach (var item in gropuByMaPerson.Where(item => item.Value != null && item.Value.Count > 1))
                {
                    Logger.Debug(string.Format("Synchronizing LohncodeBis for person {0}", item.Key));
                    SynchronizeBisDate(item.Value);
                }
                xpoSession.Save(lcHistoryList);
                Logger.Debug("LohncodeBis synchronized");
            }
        }

        /// <summary>
        /// Sets the Bis field of each LohncodeHist to the day before the Von field of its successor.
        /// </summary>
        /// <param name="lcHistoryList"></param>
        private void SynchronizeBisDate(IEnumerable<sal_lohncodeHist> lcHistoryList)
        {
            // OrderBy is stable, so entries with the same Von keep their loaded order. Example:
            // Von 2020-01-01, 2020-07-01 and 2021-01-01 give Bis 2020-06-30 and 2020-12-31, and
            // the last entry keeps its existing Bis.
            var ordered = lcHistoryList.OrderBy(a => a.Von).ToList();

            for (int i = 0; i < ordered.Count(); ++i)
            {
                if (i < ordered.Count - 1)
                {
                    var oldBis = ordered[i].Bis;
                    ordered[i].Bis = ordered[i + 1].Von.AddDays(-1);
                    Logger.Debug(string.Format("Setting LcHist[{0}] Bis from {1:dd-MM-yyyy} as: {2:dd-MM-yyy}", ordered[i].key_lohncodeHist, oldBis, ordered[i].Bis));
                }
            }
        }
    }
}
