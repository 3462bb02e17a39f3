/*
 * Loads every employee and calls MitarbeiterStelle.SetSortingAndHaupStelle with each key and the
 * shared uow. This step saves nothing itself, so saving is left to that call and the unit of work.
 */
using System.Linq;
using DevExpress.Xpo;
using MigrationService.API;
using NLog;

namespace MIVORIO.BIZ.Migration.Suites.Client.Impl
{
    class StelleSortierung : ISqlExecutable
    {
        private static readonly ILogger Logger = LogManager.GetCurrentClassLogger();

        public void Execute(UnitOfWork uow)
        {
            Logger.Debug("Migrating StelleSortierung");

            new XPCollection<sal_mitarbeiter>(uow)
                .ToList()
                .ForEach(x => MitarbeiterStelle.SetSortingAndHaupStelle(uow, x.key_mitarbeiter));

            Logger.Debug("Saving StelleSortierung");
        }
    }
}
