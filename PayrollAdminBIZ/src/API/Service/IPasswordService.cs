/*
 * Checks a password against the compliance rules, saves a user's password and verifies one. Saving
 * can also reset the initial-password flag. Check and save failures come back as error text.
 */
using System.Collections.Generic;
using Commons.API.Model;
using Commons.API.Service;
using PayrollAdminBIZ.API.Model;

namespace PayrollAdminBIZ.API.Service
{
    public interface IPasswordService
    {
        bool CheckPasswordCompliance(string pwd, out string error);
        bool SavePassword(IUser user, string passwd, bool resetInitialPwdFlag, out string error);
        bool VerifyPassword(IUser user, string password);
    }
}
