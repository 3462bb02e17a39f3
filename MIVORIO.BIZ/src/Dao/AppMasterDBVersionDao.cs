using DevExpress.Xpo;
using MigrationService.API;
using MIVORIO.BIZ.AppDbVersion;

namespace MIVORIO.BIZ.Dao
{
    /// <summary>
    /// Records in sal_app_mdb_version which application version goes with a master database version.
    /// </summary>
    public class AppMasterDBVersionDao
    {
        public void Save(UnitOfWork uow, IAppMasterDbVersion version)
        {
            new sal_app_mdb_version(uow) { AppVersion = version.Application?.ToString(), MdbVersion = version.MasterDB?.ToString() }.Save();
        }
    }
}
