/*
 * Plain data holder for the result of a login: the user, whether access is granted, the role,
 * permissions, clients, options and any error text.
 */
using System.Collections.Generic;
using Commons.API.Model;
using PayrollAdminBIZ.API.Model;

namespace PayrollAdminBIZ.BIZ.Model
{
    public class UserAuthContext : IUserAuthContext
    {
        public IUser User { get; set; }
        public bool IsAuthorized { get; set; }
        public IRole Role { get; set; }
        public List<IPermission> Permissions { get; set; }
        public List<IClient> Clients { get; set; }
        public IUserOptions UserOptions { get; set; }
        public string AuthError { get; set; }
    }
}
