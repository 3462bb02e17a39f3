/*
 * Binds AdmRole to IRoleDao using only BaseDao members.
 */
using ADM.DAL.Mdo;
using Commons.DAL;
using NLog;
using PayrollAdminBIZ.DAL.API;

namespace PayrollAdminBIZ.DAL.Dao
{
    internal class RoleDao : BaseDao<AdmRole>, IRoleDao
    {
    }
}
