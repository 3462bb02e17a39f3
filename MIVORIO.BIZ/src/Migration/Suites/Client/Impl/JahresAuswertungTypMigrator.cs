/*
 * Calls UpdateTypJahresAuswertung on the Lohnart DAO from Bootstrapper; the call takes no
 * arguments, so uow is not passed on.
 */
using DevExpress.Xpo;
using MigrationService.API;
using MIVORIO.BIZ.ioc;

namespace MIVORIO.BIZ.Migration.Suites.Client.Impl
{
    class JahresAuswertungTypMigrator : ISqlExecutable
    {
        private readonly Lohnart _lohnartDao = Bootstrapper.GetInstance<Lohnart>();

        public void Execute(UnitOfWork uow)
        {
            _lohnartDao.UpdateTypJahresAuswertung();
        }
    }
}
