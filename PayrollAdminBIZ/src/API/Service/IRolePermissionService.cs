/*
 * Links between roles and permissions, with a lookup of all permissions given to one role.
 */
using System.Collections.Generic;
using Commons.API.Model;
using Commons.API.Service;
using PayrollAdminBIZ.API.Model;

namespace PayrollAdminBIZ.API.Service
{
    public interface IRolePermissionService : IModelService<IRolePermission>
    {
        List<IPermission> Get(IRole role);
    }
}
