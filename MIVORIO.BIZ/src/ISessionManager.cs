using MIVORIO.BIZ.Model.Xml;
using System.Collections.Generic;
using System.Linq;
using PayrollAdminBIZ.API.Model;
using Commons;
using Commons.API.Model;

namespace MIVORIO.BIZ {
    /// <summary>
    /// Managed Ambient Session Data like Current User and Current Company
    /// </summary>
    public interface IPayrollSession {

        /// <summary>
        /// Returns the Current Credentials
        /// </summary>
        Credentials Credentials {
            // Credentials of the current session.
            get;
        }

        /// <summary>
        /// Returns the temporary/device-based user, i.e. not from a DB.
        /// </summary>
        ISessionUser LoggedInUser {
            // Null-ness is not fixed by this contract; check IsLoggedIn first.
            get;
        }

        /// <summary>
        /// Returns the current client for the session
        /// </summary>
        int Firma { get; }

        /// <summary>
        /// Whether the session has a logged in user or not.
        /// </summary>
        bool IsLoggedIn { get;  }
            
    }


    /// <summary>
    /// The logged-in user, with role, permissions and allowed clients.
    /// </summary>
    public interface ISessionUser {
        IUser User
        {
            get;
        }
        IRole Role {
            get;
        }

        /// <summary>
        /// Whether this user may see what the given permission guards.
        /// </summary>
        bool Viewable(PermissionDefinition permission);
        List<PayrollAdminBIZ.API.Model.IClient> Clients { get; set; }
        int Id { get; }
        bool IsSysAdmin { get;}
        bool IsAdmin { get; }
        bool IsPowerUser { get; }
        string Loginname { get; }
        void UpdateUser();

        Language Language { get; }
        /// <summary>
        /// Replaces the effective role and permissions for this user.
        /// </summary>
        void Override(IRole role, List<IPermission> permissions);
        bool ShowAdminUI { get; }
    }
}
