/*
 * Access to user-role-client assignments: lists rows filtered by user, client or role id, and
 * bulk-deletes rows by user or by client; deleting by role is not offered.
 */
using System.Collections.Generic;
using System.Threading;
using System.Threading.Tasks;
using ADM.DAL.Mdo;
using Commons.API.DAL;
using DevExpress.Xpo;

namespace PayrollAdminBIZ.DAL.API
{
    public interface IUserRoleClientDao : IDao<AdmUsrRoleClient>
    {
        List<AdmUsrRoleClient> GetByUser(Session session, int user);
        List<AdmUsrRoleClient> GetByClient(Session session, int client);
        List<AdmUsrRoleClient> GetByRole(Session session, int role);
        void DeleteByUser(Session session, int user);
        void DeleteByClient(Session session, int client);
    }
}
