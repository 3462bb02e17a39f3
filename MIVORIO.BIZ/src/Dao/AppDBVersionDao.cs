using DevExpress.Xpo;
using MigrationService.API;
using MIVORIO.BIZ.AppDbVersion;

namespace MIVORIO.BIZ.Dao
{
    /// <summary>
    /// Records in sal_app_db_version which application version goes with a client database version.
    /// </summary>
    public class AppDBVersionDao
    {
        public void Save(UnitOfWork uow, IAppDbVersion version)
        {
            new sal_app_db_version(uow) { AppVersion = version.Application?.ToString(), CdbVersion = version.ClientDB }.Save();
        }
    }
}
