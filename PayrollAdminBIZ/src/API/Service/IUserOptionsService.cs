/*
 * User option records, plus fetching the options of one user by that user's id.
 */
using System.Collections.Generic;
using Commons.API.Model;
using Commons.API.Service;
using PayrollAdminBIZ.API.Model;

namespace PayrollAdminBIZ.API.Service
{
    public interface IUserOptionsService : IModelService<IUserOptions>
    {
        IUserOptions GetBy(int user);
    }
}
