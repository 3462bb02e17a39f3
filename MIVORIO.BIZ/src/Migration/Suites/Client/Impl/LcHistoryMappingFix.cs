/*
 * Repairs mappings between wage-code history and sal_LohncodeMAHistMapping inside one unit of
 * work. It first deletes mappings without a history reference and then creates mappings for
 * history rows that have none. It then runs the JahrBerechKoord migration on the same unit of
 * work.
 */
using System.Collections.Generic;
using System.Linq;
using DevExpress.Xpo;
using MigrationService.API;
using MIVORIO.BIZ.Service;
using NLog;
using MIVORIO.BIZ.ioc;

namespace MIVORIO.BIZ.Migration.Suites.Client.Impl {
    public class LcHistoryMappingFix : ISqlExecutable
    {
        private static readonly ILogger Logger = LogManager.GetCurrentClassLogger();

        /// <summary>
        /// Both migrators are taken from the Bootstrapper container when this object is created.
        /// </summary>
        private readonly LohncodeMappingMigrator _lohncodeMappingMigrator = Bootstrapper.GetInstance<LohncodeMappingMigrator>();
        private readonly JahrBerechKoordMigrator _jahrBerechKoordMigrator = Bootstrapper.GetInstance<JahrBerechKoordMigrator>();

        public void Execute(DevExpress.Xpo.UnitOfWork uow) {
            Logger.Debug("Start LcHistoryMappingFix..");

            var allMappings = new XPCollection<sal_LohncodeMAHistMapping>(uow).ToList();
            // fk_lchist of 0 or less counts as an empty reference.
            var allMappingsWithEmptyReferences = allMappings.Where(x => x.fk_lchist <= 0).ToList();

            Logger.Debug($"Found {allMappingsWithEmptyReferences.Count} broken mappings");
            if (allMappingsWithEmptyReferences.Any()) {
                Logger.Debug("Deleting broken mappings");
                uow.Delete(allMappingsWithEmptyReferences);
                Logger.Debug("broken mappings deleted");
            }

            // allMappings still contains the deleted rows, but they carry fk_lchist of 0 or less.
            InsertMissingLohncodeMAHistMapping(uow, allMappings);

            _jahrBerechKoordMigrator.Migration(uow);
        }

        private void InsertMissingLohncodeMAHistMapping(Session session, List<sal_LohncodeMAHistMapping> allMappings) {
            var allLcHist = new XPCollection<sal_lohncodeHist>(session).ToList();
            var lcHistInMappings = allMappings.Select(x => x.fk_lchist).Distinct().ToList();

            // For example history keys 5, 6 and 7 with mappings for 5 and 7 leave only 6 to be
            // mapped.
            var missingLcHist = allLcHist.Where(x => !lcHistInMappings.Contains(x.key_lohncodeHist)).ToList();

            Logger.Debug($"Found {missingLcHist.Count()} lohncodeHistory with no mappings: {string.Join(",", missingLcHist.Select(x => x.Id))}");

            _lohncodeMappingMigrator.Migration(session, missingLcHist);

            Logger.Debug("Inserted missing sal_LohncodeMAHistMappings");
        }
    }
}
