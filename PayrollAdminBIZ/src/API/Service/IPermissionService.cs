/*
 * Permission records through the shared model service, with no operations of its own.
 */
using System.Collections.Generic;
using Commons.API.Model;
using Commons.API.Service;
using PayrollAdminBIZ.API.Model;

namespace PayrollAdminBIZ.API.Service
{
    public interface IPermissionService : IModelService<IPermission>
    {
    }
}
