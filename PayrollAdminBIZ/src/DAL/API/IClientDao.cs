/*
 * Contract for client data access: adds to IDao<AdmClient> two lookups keyed by a company id, one
 * awaitable with cancellation, one blocking.
 */
using System.Collections.Generic;
using System.Threading;
using System.Threading.Tasks;
using ADM.DAL.Mdo;
using Commons.API.DAL;
using DevExpress.Xpo;

namespace PayrollAdminBIZ.DAL.API
{
    public interface IClientDao : IDao<AdmClient>
    {
        Task<List<AdmClient>> GetAllForCompanyAsync(Session session, int companyId, CancellationToken cancellationToken);
        List<AdmClient> GetAllForCompany(Session session, int companyId);
    }
}
