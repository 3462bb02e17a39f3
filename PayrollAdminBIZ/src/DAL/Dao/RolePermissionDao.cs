/*
 * Role-permission link access: inherits the generic operations and adds a query returning every
 * link row whose FKRoleId equals the given role id.
 */
using System.Collections.Generic;
using System.Linq;
using ADM.DAL.Mdo;
using Commons.DAL;
using DevExpress.Data.Filtering;
using DevExpress.Xpo;
using PayrollAdminBIZ.DAL.API;

namespace PayrollAdminBIZ.DAL.Dao
{
    internal class RolePermissionDao : BaseDao<AdmRolePermission>, IRolePermissionDao
    {
        public List<AdmRolePermission> GetByRole(Session session, int role)
        {
            var collection = new XPCollection<AdmRolePermission>(session)
            {
                Criteria = CriteriaOperator.Parse("FKRoleId = ?", role)
            };
            // Enumerating the XPCollection loads it from the session; an unknown role id yields an
            // empty list, not null.
            return collection.ToList();
        }
    }
}
