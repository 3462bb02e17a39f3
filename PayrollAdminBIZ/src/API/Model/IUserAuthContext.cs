using System.Collections.Generic;
using Commons.API.Model;

namespace PayrollAdminBIZ.API.Model
{
    /// <summary>
    /// The outcome of a login: the user with role, permissions, clients and options, or the error.
    /// </summary>
    public interface IUserAuthContext
    {
        IUser User { get; set; }
        bool IsAuthorized { get; set; }
        IRole Role { get; set; }
        List<IPermission> Permissions { get; set; }
        List<IClient> Clients { get; set; }
        IUserOptions UserOptions { get; set; }
        string AuthError { get; set; }
    }
}
