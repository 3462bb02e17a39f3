/*
 * User options data access; adds fetching the single AdmUserOpt record for a user id.
 */
using System.Collections.Generic;
using System.Threading;
using System.Threading.Tasks;
using ADM.DAL.Mdo;
using Commons.API.DAL;
using DevExpress.Xpo;

namespace PayrollAdminBIZ.DAL.API
{
    public interface IUserOptionsDao : IDao<AdmUserOpt>
    {
        AdmUserOpt GetByUser(Session session, int user);
    }
}
