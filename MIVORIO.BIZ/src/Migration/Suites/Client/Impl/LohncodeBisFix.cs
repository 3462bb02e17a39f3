/*
 * Closes gaps in wage-code history per employee by setting each entry's Bis to the day before the
 * next entry's Von. Execute loads all history rows and groups them by fk_mitarbeiter. It fixes the
 * groups with two or more rows in memory, then saves every loaded row in one call.
 */
using System.Collections.Generic;
using System.Linq;
using Commons;
using DevExpress.Xpo;
using MIVORIO.BIZ.ioc;
using NLog;

namespace MIVORIO.BIZ.Migration.Suites.Client.Impl
{
    class LohncodeBisFix : global::MigrationService.API.ISqlExecutable
    {
        private static readonly ILogger Logger = LogManager.GetCurrentClassLogger();
        private readonly LohncodeHistory _lohncodeHistoryDao = Bootstrapper.GetInstance<LohncodeHistory>();

        #region Implementation of ISqlExecutable

        public void Execute(UnitOfWork uow)
        {
            Logger.Debug("Fixing LohncodeBis ");
            List<sal_lohncodeHist> tags =
                _lohncodeHistoryDao.GetList(uow, null);

            // Employees with a single entry are skipped, because there is no following period to
            // align with.
            foreach (var item in tags.Where(o => o.fk_mitarbeiter != null).GroupBy(o => o.fk_mitarbeiter)
                .ToDictionary(g => g.Key, g => g.ToList())
                .Where(item => item.Value != null && item.Value.Count > 1))
            {
                Logger.Debug($"Synchronizing LohncodeBis for person {item.Key}");
                SynchronizeBisDate(item.Value);
            }

            uow.Save(tags);

            Logger.Debug("LohncodeBis synchronized");
        }

        private void SynchronizeBisDate(IEnumerable<sal_lohncodeHist> lcHistoryList)
        {
            var orderedListByVon = lcHistoryList.OrderBy(a => a.Von)
                .ToList();

            for (var i = 0; i < orderedListByVon.Count(); i++)
            {
                // The last entry by Von has no successor, so its Bis stays as it was. For Von
                // dates 1.1, 1.4 and 1.7, the first two get Bis 31.3 and 30.6.
                if (i >= orderedListByVon.Count() - 1)
                {
                    continue;
                }

                var originalValue = orderedListByVon[i].Bis;
                orderedListByVon[i].Bis = orderedListByVon[i + 1].Von.AddDays(-1);
                Logger.Debug(
                    $"Setting LcHist[{orderedListByVon[i].key_lohncodeHist}] Bis from {originalValue:dd-MM-yyyy} as: {orderedListByVon[i].Bis:dd-MM-yyy}");
            }
        }

        #endregion
    }
}
