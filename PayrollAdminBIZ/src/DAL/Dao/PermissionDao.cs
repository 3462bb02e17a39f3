/*
 * Binds AdmPermission to IPermissionDao using only BaseDao members.
 */
using ADM.DAL.Mdo;
using Commons.DAL;
using DevExpress.Xpo;
using NLog;
using PayrollAdminBIZ.DAL.API;

namespace PayrollAdminBIZ.DAL.Dao
{
    internal class PermissionDao: BaseDao<AdmPermission>, IPermissionDao
{
}
}
