/*
 * User records, with lookup by login name and recording or resetting a user's failed logins.
 */
using System.Collections.Generic;
using Commons.API.Model;
using Commons.API.Service;
using PayrollAdminBIZ.API.Model;

namespace PayrollAdminBIZ.API.Service
{
    public interface IUserService : IModelService<IUser>
    {
        IUser Search(string userLogin);
        void FailedLogin(IUser user);
        void ResetBadPwdCount(IUser user);
    }
}
