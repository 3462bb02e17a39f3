/*
 * Builds the authorization context for a user by collecting the reloaded user, the role, that
 * role's permissions, the active clients and the user options. Get always marks the result as
 * authorized, while GetError returns an unauthorized context that carries only the error text.
 */
using Commons.API.Model;
using NLog;
using PayrollAdminBIZ.API.Model;
using PayrollAdminBIZ.API.Service;
using PayrollAdminBIZ.BIZ.Model;
using System.Collections.Generic;
using System.Linq;

namespace PayrollAdminBIZ.BIZ.Service
{
    internal class UserContextService : IUserContextService
    {
        public UserContextService(IUserService userService, IRoleService roleService, IRolePermissionService permissionService, IUserRoleClientService userRoleClientService, IUserOptionsService userOptionsService)
        {
            _userService = userService;
            _roleService = roleService;
            _permissionService = permissionService;
            _userRoleClientService = userRoleClientService;
            _userOptionsService = userOptionsService;
        }

        public IUserAuthContext Get(IUser u)
        {
            // u.Id must have a value or .Value throws. The role is looked up from the passed-in
            // u.Role, not from the reloaded user.
            var user = _userService.Get(u.Id.Value);
            var role = _roleService.Get(u.Role);
            var permissions = _permissionService.Get(role);
            var clients = new List<IClient>();

            // The client service is queried twice when it has entries. Each entry's Key is a
            // client, and deactivated clients are dropped, so the list can be empty even when
            // entries exist.
            if (_userRoleClientService.Get(user).Count > 0)
            {
                clients = _userRoleClientService.Get(user).Select(x => x.Key).Where(x => !x.Deactivated).ToList();
            }

            // Options are looked up by the id of the reloaded user.
            var userOptions = _userOptionsService.GetBy(user.Id.Value);

            return new UserAuthContext { User = user, IsAuthorized = true, Role = role, Permissions = permissions, Clients = clients, UserOptions = userOptions};
        }

        public IUserAuthContext GetError(string error)
        {
            return new UserAuthContext { AuthError = error, IsAuthorized = false };
        }

        private readonly IUserService _userService;
        private readonly IRoleService _roleService;
        private readonly IRolePermissionService _permissionService;
        private readonly IUserRoleClientService _userRoleClientService;
        private readonly IUserOptionsService _userOptionsService;

        private static readonly ILogger Logger = LogManager.GetCurrentClassLogger();
    }
}
