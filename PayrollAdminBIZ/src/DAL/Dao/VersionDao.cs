/*
 * Binds AdmVersion to IVersionDao using only BaseDao members.
 */
using Commons.DAL;
using ADM.DAL.Mdo;
using NLog;
using PayrollAdminBIZ.DAL.API;

namespace PayrollAdminBIZ.DAL.Dao
{
    internal class VersionDao: BaseDao<AdmVersion>, IVersionDao
{
}
}
